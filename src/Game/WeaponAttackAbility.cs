using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An ability used through the owner's weapon attack (both weapons for a full attack). The
	/// weapon attack carries it as its triggering ability and fires its effects.
	/// </summary>
	[Serializable]
	public class WeaponAttackAbility : GenericAbility
	{
		public WeaponAttackAbilityGameData WeaponAttackAbilityData
		{
			get { return GenericAbilityData as WeaponAttackAbilityGameData; }
		}

		public override bool UsePrimaryOrFullAttack
		{
			get { return true; }
		}

		/// <summary>
		/// With a full attack, the owner's off-hand weapon attack.
		/// </summary>
		public override AttackBase SecondaryAttack
		{
			get
			{
				WeaponAttackAbilityGameData data = WeaponAttackAbilityData;
				if (data == null || !data.FullAttack || Owner == null)
				{
					return null;
				}
				Equipment equipment = Owner.GetComponent<Equipment>();
				return equipment != null ? equipment.SecondaryAttack : null;
			}
		}

		/// <summary>
		/// The ability's own effect on the caster at this point of the attack. The ability has no
		/// visuals beyond the attack's, which the attack fires from WeaponAttackAbilityData.
		/// </summary>
		public void FireCasterVisualEffect(AbilityVisualEffectEvent effectEvent)
		{
		}

		/// <summary>
		/// The ability's own effect on the target; as FireCasterVisualEffect.
		/// </summary>
		public void FireTargetVisualEffect(AbilityVisualEffectEvent effectEvent, GameObject target)
		{
		}

		/// <summary>
		/// The weapon attack carrying the ability ended: a non-modal ability ends with it.
		/// </summary>
		public void CleanupAttacks()
		{
			if (ShouldAutoDeactivate)
			{
				Deactivate(false);
			}
		}
	}
}
