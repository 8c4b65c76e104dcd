using System;
using System.Text;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The lines the character creation window shows for a choice: the attribute and skill
	/// bonuses it gives, one per line.
	/// </summary>
	public static class CharacterOptionText
	{
		/// <summary>
		/// "+1 Might" and the like, in the order attributes are shown; attributes without a bonus
		/// are left out.
		/// </summary>
		public static string AttributeBonuses(Func<AttributeType, int> getBonus)
		{
			StringBuilder text = new StringBuilder();
			foreach (AttributeType attribute in GuiStringTable.AttributeDisplayOrder)
			{
				int bonus = getBonus(attribute);
				if (bonus != 0)
				{
					AppendLine(text, TextUtils.NumberBonus(bonus) + " " + GuiStringTable.GetText(GuiStringTable.GetAttributeTypeID(attribute)));
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// "+2 Athletics" and the like, one line per bonus.
		/// </summary>
		public static string SkillBonuses(SkillValue[] bonuses)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < bonuses.Length; i++)
			{
				if (bonuses[i] != null && bonuses[i].Value != 0)
				{
					AppendLine(text, TextUtils.NumberBonus(bonuses[i].Value) + " " + bonuses[i].Skill.GetDisplayName());
				}
			}
			return text.ToString();
		}

		private static void AppendLine(StringBuilder text, string line)
		{
			if (text.Length > 0)
			{
				text.Append('\n');
			}
			text.Append(line);
		}
	}
}
