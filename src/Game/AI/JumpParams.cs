using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// A jump across a gap in the navigation mesh, from StartPosition to EndPosition.
	/// </summary>
	public class JumpParams : Onyx.AIParams
	{
		public Vector3 StartPosition;

		public Vector3 EndPosition;

		public int AnimationVariation;

		/// <summary>
		/// Set once the jump has landed, so params reused by a restarted state do not jump again.
		/// </summary>
		public bool IsComplete;

		public override void Reset()
		{
			base.Reset();
			StartPosition = Vector3.zero;
			EndPosition = Vector3.zero;
			AnimationVariation = 0;
			IsComplete = false;
		}

		public override Vector3 GetPosition()
		{
			return EndPosition;
		}

		public override string GetDebugText()
		{
			return "Jump - " + Onyx.Math.ToVector2(StartPosition).ToString() + " to " + Onyx.Math.ToVector2(EndPosition).ToString();
		}
	}
}
