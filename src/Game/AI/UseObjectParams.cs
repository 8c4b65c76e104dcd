using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// Params of a character using a usable object.
	/// </summary>
	public class UseObjectParams : Onyx.AIParams
	{
		public Usable Usable;

		public override void Reset()
		{
			base.Reset();
			Usable = null;
		}

		public override GameObject GetTargetObject()
		{
			return Usable != null ? Usable.gameObject : null;
		}

		public override float GetRadius()
		{
			return Usable != null ? Usable.UsableRadius : 0.0f;
		}
	}
}
