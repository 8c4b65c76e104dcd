namespace Onyx
{
  /// <summary>
  /// One part of a game data record; a record is made of a list of them.
  /// </summary>
  public abstract class GameDataComponent
  {
  }
}
