namespace Onyx
{
  /// <summary>
  /// The framework's name for an AI state, for states written against the framework rather than
  /// the game; it runs on the same behavior stack as every other state.
  /// </summary>
  public abstract class AIState : Game.AI.AIState
  {
  }
}
