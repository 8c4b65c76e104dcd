using UnityEngine;

namespace Game
{
	/// <summary>
	/// Something status effects can be applied to: it owns the manager that holds them and the
	/// game object they act on.
	/// </summary>
	public interface IStatusEffectTarget : Onyx.IUniqueID
	{
		StatusEffectManager StatusEffectManager { get; }

		GameObject GetStatusEffectTargetGameObject();
	}
}
