/*
 * Holds the conditions an attack must meet: keywords combined by a logical operator, race and kith
 * flag, range, source, class, empowerment, disengagement, stealth, target type, power level
 * compared by an operator, defense, hostility and a chance to apply. Parse fills these from one
 * JSON object. IsEmpty tells whether every condition is still at its pass-all default. Describe
 * turns keywords, race and class into display text. Properties absent from the JSON keep the
 * initial values set below.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The attacks a status effect reacts to; every condition that is set must hold.
	/// </summary>
	public class StatusEffectAttackFilter : GameDataStructure
	{
		public StatusEffectAttackFilter()
		{
		}

		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		public LogicalOperator KeywordLogic { get; private set; } = LogicalOperator.Or;
		public Race Race { get; private set; } = Race.None;
		public bool IsKith { get; private set; }
		public AttackRangeCategory Range { get; private set; } = AttackRangeCategory.None;
		public AttackOriginCategory Source { get; private set; } = AttackOriginCategory.Any;
		public CharacterClassGameData ClassType
		{
			get { return m_classType ?? CharacterClassGameData.Empty; }
			private set { m_classType = value; }
		}
		public bool Empowered { get; private set; }
		public bool Disengagement { get; private set; }
		public bool Stealthed { get; private set; }
		public bool UseStealthLinger { get; private set; }
		public AttackTargetCategory TargetType { get; private set; } = AttackTargetCategory.Any;
		public int PowerLevel { get; private set; }
		public Operator PowerLevelOperator { get; private set; } = Operator.GreaterThanOrEqualTo;
		public DefenseType DefendedBy { get; private set; } = DefenseType.None;
		public HostilityType AttackHostility { get; private set; } = HostilityType.All;
		/// <summary>
		/// Defaults to 1, the same fallback Parse passes to ReadFloat; IsEmpty treats 1 or more as
		/// imposing no condition.
		/// </summary>
		public float ChanceToApply { get; private set; } = 1f;

		/// <summary>
		/// The first Read must land on the filter's StartObject or its first property; either
		/// works, because tokens other than property names and EndObject are passed over. Name
		/// matching is case-sensitive, and each recognised name hands the reader to the matching
		/// GameDataStructureReader call.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Keywords"))
					{
						Keywords = GameDataStructureReader.ReadGameDataList<KeywordGameData>(jsonReader);
					}
					else if (propertyName.Equals("KeywordLogic"))
					{
						KeywordLogic = GameDataStructureReader.ReadEnum<LogicalOperator>(jsonReader, LogicalOperator.Or);
					}
					else if (propertyName.Equals("Race"))
					{
						Race = GameDataStructureReader.ReadEnum<Race>(jsonReader, Race.None);
					}
					else if (propertyName.Equals("IsKith"))
					{
						IsKith = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("Range"))
					{
						Range = GameDataStructureReader.ReadEnum<AttackRangeCategory>(jsonReader, AttackRangeCategory.None);
					}
					else if (propertyName.Equals("Source"))
					{
						Source = GameDataStructureReader.ReadEnum<AttackOriginCategory>(jsonReader, AttackOriginCategory.Any);
					}
					else if (propertyName.Equals("ClassType"))
					{
						ClassType = GameDataStructureReader.ReadGameData<CharacterClassGameData>(jsonReader);
					}
					else if (propertyName.Equals("Empowered"))
					{
						Empowered = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("Disengagement"))
					{
						Disengagement = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("Stealthed"))
					{
						Stealthed = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("UseStealthLinger"))
					{
						UseStealthLinger = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("TargetType"))
					{
						TargetType = GameDataStructureReader.ReadEnum<AttackTargetCategory>(jsonReader, AttackTargetCategory.Any);
					}
					else if (propertyName.Equals("PowerLevel"))
					{
						PowerLevel = GameDataStructureReader.ReadInt(jsonReader);
					}
					else if (propertyName.Equals("PowerLevelOperator"))
					{
						PowerLevelOperator = GameDataStructureReader.ReadEnum<Operator>(jsonReader, Operator.GreaterThanOrEqualTo);
					}
					else if (propertyName.Equals("DefendedBy"))
					{
						DefendedBy = GameDataStructureReader.ReadEnum<DefenseType>(jsonReader, DefenseType.None);
					}
					else if (propertyName.Equals("AttackHostility"))
					{
						AttackHostility = GameDataStructureReader.ReadEnum<HostilityType>(jsonReader, HostilityType.All);
					}
					else if (propertyName.Equals("ChanceToApply"))
					{
						ChanceToApply = GameDataStructureReader.ReadFloat(jsonReader, 1f);
					}
					else
					{
						// Unknown names are skipped with JsonReader.Skip, which steps over the
						// whole value including nested objects, so their closing tokens never
						// reach this loop.
						jsonReader.Skip();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Ends at the filter's closing brace; if the stream runs out first, the loop
					// simply ends with whatever was read.
					return;
				}
			}
		}

		/// <summary>
		/// True when the filter lets every attack through.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// ClassType is checked with DataObject.IsNullOrEmpty because its getter
				// substitutes CharacterClassGameData.Empty for null. PowerLevel counts as unset at
				// 0 or below, and ChanceToApply at 1 or above, so a parsed chance of 0.5 makes the
				// filter non-empty. KeywordLogic, UseStealthLinger and PowerLevelOperator do not
				// take part.
				return Keywords.Count == 0 && Race == Race.None && !IsKith && Range == AttackRangeCategory.None
					&& Source == AttackOriginCategory.Any && DataObject.IsNullOrEmpty(ClassType) && !Empowered
					&& !Disengagement && !Stealthed && TargetType == AttackTargetCategory.Any && PowerLevel <= 0
					&& DefendedBy == DefenseType.None && AttackHostility == HostilityType.All && ChanceToApply >= 1f;
			}
		}

		/// <summary>
		/// Names what the filter asks for: its keywords, race and class.
		/// </summary>
		public string GetDisplayString(AttackFilterDisplayStyleGameData style)
		{
			// Passes this filter's keywords, keyword logic, race and class to Describe; the other
			// conditions never appear in the text.
			return Describe(Keywords, KeywordLogic, Race, ClassType);
		}

		/// <summary>
		/// Keyword names joined by the keyword logic, then the race and class names, comma separated.
		/// </summary>
		internal static string Describe(List<KeywordGameData> keywords, LogicalOperator keywordLogic, Race race, CharacterClassGameData classType)
		{
			// Example: keywords Fire and Frost give "Fire / Frost" with Or, "Fire + Frost" with
			// And, and "!Fire / Frost" with Not, where "!" prefixes the whole list once. A race
			// and a class name then follow, all joined by GuiStringTable.Comma(). With none of the
			// three, the result is an empty string.
			List<string> parts = new List<string>();
			if (keywords.Count > 0)
			{
				List<string> names = new List<string>();
				for (int i = 0; i < keywords.Count; i++)
				{
					names.Add(keywords[i].GetDisplayName());
				}
				string joined = string.Join(keywordLogic == LogicalOperator.And ? " + " : " / ", names);
				parts.Add(keywordLogic == LogicalOperator.Not ? "!" + joined : joined);
			}
			if (race != Race.None)
			{
				// The Race value is turned into its game data record through
				// CustomGameDataLookup.GetRace to get its display name.
				parts.Add(CustomGameDataLookup.GetRace(race).GetDisplayName());
			}
			// Both null and the Empty placeholder count as no class.
			if (!DataObject.IsNullOrEmpty(classType))
			{
				parts.Add(classType.GetDisplayName());
			}
			return string.Join(GuiStringTable.Comma(), parts);
		}

		/// <summary>
		/// Backing field for ClassType; it stays null until parsed and is read through the getter
		/// as CharacterClassGameData.Empty.
		/// </summary>
		private CharacterClassGameData m_classType;
	}
}
