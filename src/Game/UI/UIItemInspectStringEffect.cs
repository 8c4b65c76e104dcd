using System.Collections.Generic;
using System.Text;

namespace Game.UI
{
	/// <summary>
	/// Writes the effects an attack has on one target as a line of the inspect window.
	/// </summary>
	public static class UIItemInspectStringEffect
	{
		/// <summary>
		/// The effects' texts in order, joined by commas; empty texts are left out.
		/// </summary>
		public static string GetEffectsString(CharacterStats casterStats, AttackBase attack, List<StringEffect> effects, StatusEffectContext context)
		{
			StringBuilder result = new StringBuilder();
			if (effects != null)
			{
				for (int i = 0; i < effects.Count; ++i)
				{
					if (effects[i] == null || string.IsNullOrEmpty(effects[i].Effect))
					{
						continue;
					}
					if (result.Length > 0)
					{
						result.Append(", ");
					}
					result.Append(effects[i].Effect);
				}
			}
			return result.ToString();
		}
	}
}
