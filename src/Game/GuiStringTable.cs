using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Strings of the GUI table, and the names of the game's enums (damage, defense and hit types,
	/// attributes, genders, difficulties) as GUI strings.
	/// </summary>
	public static class GuiStringTable
	{
		private const int CommaID = 9000;
		private const int SecondsID = 9001;
		private const int RightClickForDetailsID = 9004;

		/// <summary>
		/// The order attributes are listed in.
		/// </summary>
		public static readonly AttributeType[] AttributeDisplayOrder = new AttributeType[]
		{
			AttributeType.Might,
			AttributeType.Constitution,
			AttributeType.Dexterity,
			AttributeType.Perception,
			AttributeType.Intellect,
			AttributeType.Resolve,
		};

		// Enum names are keyed by name, so the tables hold whatever the enums declare.
		private static readonly Dictionary<string, int> s_damageTypeIDs = new Dictionary<string, int>
		{
			{ "Slash", 9030 }, { "Crush", 9031 }, { "Pierce", 9032 }, { "Raw", 9033 }, { "All", 9034 },
			{ "Burn", 9036 }, { "Freeze", 9037 }, { "Shock", 9038 }, { "Corrode", 9039 },
		};

		private static readonly Dictionary<string, int> s_defenseTypeIDs = new Dictionary<string, int>
		{
			{ "Deflect", 9040 }, { "Fortitude", 9041 }, { "Reflex", 9042 }, { "Will", 9043 },
		};

		private static readonly Dictionary<string, int> s_hitTypeIDs = new Dictionary<string, int>
		{
			{ "None", 9050 }, { "Miss", 9051 }, { "Graze", 9052 }, { "Hit", 9053 }, { "Crit", 9054 },
		};

		private static readonly Dictionary<string, int> s_attributeTypeIDs = new Dictionary<string, int>
		{
			{ "Might", 9060 }, { "Constitution", 9061 }, { "Dexterity", 9062 }, { "Perception", 9063 }, { "Intellect", 9064 }, { "Resolve", 9065 },
		};

		private static readonly Dictionary<string, int> s_genderIDs = new Dictionary<string, int>
		{
			{ "Male", 9070 }, { "Female", 9071 }, { "Neuter", 9072 },
		};

		private static readonly Dictionary<string, int> s_difficultyIDs = new Dictionary<string, int>
		{
			{ "Easy", 9080 }, { "Normal", 9081 }, { "Hard", 9082 }, { "Expert", 9083 }, { "StoryTime", 9084 },
		};

		public static string GetText(int stringID, Gender gender = Gender.Neuter)
		{
			return StringTableManager.GetText(StringTableType.Gui, stringID, gender);
		}

		public static string GetText(GuiLabel label, Gender gender = Gender.Neuter)
		{
			return GetText((int)label, gender);
		}

		/// <summary>
		/// The string of an ID given as text; no text for an ID that is not a number or is below 0.
		/// </summary>
		public static string GetText(string stringID, Gender gender = Gender.Neuter)
		{
			int id;
			if (!int.TryParse(stringID, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id) || id < 0)
			{
				return string.Empty;
			}
			return GetText(id, gender);
		}

		/// <summary>
		/// The text with its glossary terms turned into links.
		/// </summary>
		public static string GetTextWithLinks(int stringID, Gender gender = Gender.Neuter)
		{
			return Glossary.AddUrlTags(GetText(stringID, gender));
		}

		/// <summary>
		/// An amount of money as the interface shows it, in the money colour with the coin icon.
		/// </summary>
		public static string FormatMoneyColored(int amount)
		{
			return "<color=#FFD700>" + amount.ToString("N0", System.Globalization.CultureInfo.CurrentCulture) + "</color>" + Onyx.TextTagging.CreateSpriteTag("icon_coin");
		}

		public static string Format(int stringID, params object[] args)
		{
			return StringUtility.Format(GetText(stringID), args);
		}

		public static StringBuilder AppendGuiFormat(this StringBuilder builder, int stringID, params object[] args)
		{
			return builder.Append(Format(stringID, args));
		}

		/// <summary>
		/// The list separator, ", " in English.
		/// </summary>
		public static string Comma()
		{
			return GetText(CommaID);
		}

		public static string Seconds(float seconds, string format = "#0.#")
		{
			return Format(SecondsID, seconds.ToString(format, CultureInfo.CurrentCulture));
		}

		public static string RightClickForDetails()
		{
			return GetText(RightClickForDetailsID);
		}

		public static string GetDamageTypeString(DamageType damageType)
		{
			return GetEnumString(s_damageTypeIDs, damageType.ToString(), Gender.Neuter);
		}

		public static string GetDefenseTypeString(DefenseType defenseType)
		{
			return GetEnumString(s_defenseTypeIDs, defenseType.ToString(), Gender.Neuter);
		}

		public static string GetHitTypeString(HitType hitType)
		{
			return GetEnumString(s_hitTypeIDs, hitType.ToString(), Gender.Neuter);
		}

		public static string GetGenderString(Gender gender)
		{
			return GetEnumString(s_genderIDs, gender.ToString(), gender);
		}

		/// <summary>
		/// The GUI string ID of the attribute's name; -1 when it has none.
		/// </summary>
		public static int GetAttributeTypeID(AttributeType attributeType)
		{
			return GetEnumID(s_attributeTypeIDs, attributeType.ToString());
		}

		public static GUIDatabaseString GetDefenseTypeDatabaseString(DefenseType defenseType)
		{
			return new GUIDatabaseString(GetEnumID(s_defenseTypeIDs, defenseType.ToString()));
		}

		public static GUIDatabaseString GetDifficultyDatabaseString(GameDifficulty difficulty)
		{
			return new GUIDatabaseString(GetEnumID(s_difficultyIDs, difficulty.ToString()));
		}

		private static int GetEnumID(Dictionary<string, int> ids, string name)
		{
			int id;
			return ids.TryGetValue(name, out id) ? id : -1;
		}

		/// <summary>
		/// A value without a string of its own is shown by its enum name.
		/// </summary>
		private static string GetEnumString(Dictionary<string, int> ids, string name, Gender gender)
		{
			int id = GetEnumID(ids, name);
			return id >= 0 ? GetText(id, gender) : name;
		}
	}
}
