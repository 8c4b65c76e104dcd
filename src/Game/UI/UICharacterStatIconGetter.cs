/*
 * Maps damage and defense types to sprite names of the form "CS_" plus the enum name. TextTagging
 * turns those names into tinted sprite tags for rich text.
 */
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The icons of the character sheet's stats: a sprite per damage type and per defense.
	/// </summary>
	public static class UICharacterStatIconGetter
	{
		public static string GetDamageTypeSprite(DamageType damageType)
		{
			switch (damageType)
			{
				case DamageType.Slash:
				case DamageType.Crush:
				case DamageType.Pierce:
				case DamageType.Raw:
					// Only these four damage types have their own sprite, e.g. Slash gives
					// "CS_Slash". Every other damage type shares "CS_Damage".
					return "CS_" + damageType;
				default:
					return "CS_Damage";
			}
		}

		public static string GetDamageTypeSpriteTag(DamageType damageType)
		{
			return TextTagging.CreateTintedSpriteTag(GetDamageTypeSprite(damageType));
		}

		public static string GetDefenseTypeSpriteTag(DefenseType defenseType)
		{
			return TextTagging.CreateTintedSpriteTag(GetDefenseTypeSprite(defenseType));
		}

		public static string GetDefenseTypeSprite(DefenseType defenseType)
		{
			switch (defenseType)
			{
				case DefenseType.Deflect:
				case DefenseType.Fortitude:
				case DefenseType.Reflex:
				case DefenseType.Will:
					// Any defense type outside these four falls back to the accuracy sprite.
					return "CS_" + defenseType;
				default:
					return "CS_Accuracy";
			}
		}
	}
}
