using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Params that say how a move is made, for moves not described by a state data component.
	/// </summary>
	public interface IMoveParams
	{
		MovementType GetMovementType();

		bool GetRequiresLOS();

		bool GetShowDestinationCircle();

		/// <summary>
		/// Whether the owner's OnScriptedMoveComplete script runs when the move arrives.
		/// </summary>
		bool HasScriptCallback();
	}
}
