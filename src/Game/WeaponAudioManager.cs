using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plays the sounds of weapons: drawing and holstering, swings, hits on the target's armour and
	/// misses. The audio engine plays nothing, so the sounds are asked for and not heard.
	/// </summary>
	public sealed class WeaponAudioManager
	{
		public enum EquipActionType
		{
			Equip,
			Holster
		}

		private static readonly WeaponAudioManager s_instance = new WeaponAudioManager();

		public static WeaponAudioManager Instance
		{
			get { return s_instance; }
		}

		public void PlayEquip(WeaponSet weaponSet, GameObject owner, EquipActionType action)
		{
		}

		public void PlaySwing(Weapon weapon, GameObject owner)
		{
		}

		public void PlayActivate(Weapon weapon, GameObject owner)
		{
		}

		public void PlayStatusEffectActivate(StatusEffectInstance statusEffect, GameObject owner)
		{
		}

		public void PlayMiss(Weapon weapon, GameObject target)
		{
		}

		public void PlayHit(Weapon weapon, GameObject target, CharacterStats targetStats, ArmorComponent armor)
		{
		}

		public void PlayCriticalHit(Weapon weapon, GameObject target, CharacterStats targetStats, ArmorComponent armor)
		{
		}

		public void PlayIneffectiveHit(Weapon weapon, GameObject target, CharacterStats targetStats, ArmorComponent armor)
		{
		}

		public void PlayStatusEffectHit(StatusEffectInstance statusEffect, GameObject target, CharacterStats targetStats, ArmorComponent armor)
		{
		}
	}
}
