/*
 * Holds the conditions an attacked target must meet for a status effect to react to the attack.
 * Parse fills these conditions from a JSON object one property at a time, and any property the
 * JSON leaves out keeps its initializer's value. IsEmpty compares the properties against those
 * same starting values to tell whether the filter asks anything at all. GetDisplayString passes
 * only the keywords, their logic and the race to StatusEffectAttackFilter.Describe.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The targets of the attacks a status effect reacts to; every condition that is set must hold.
	/// </summary>
	public class StatusEffectAttackTargetFilter : GameDataStructure
	{
		public StatusEffectAttackTargetFilter()
		{
		}

		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		/// <summary>
		/// Sets how the Keywords combine. It starts at Or, and Parse also passes Or to ReadEnum
		/// along with the reader.
		/// </summary>
		public LogicalOperator KeywordLogic { get; private set; } = LogicalOperator.Or;
		public Race Race { get; private set; } = Race.None;
		public bool IsKith { get; private set; }
		/// <summary>
		/// HealthPercentage and Distance each have their own Operator property. IsEmpty counts
		/// either one as unset at zero or below.
		/// </summary>
		public float HealthPercentage { get; private set; }
		public Operator HealthOperator { get; private set; } = Operator.LessThan;
		public float Distance { get; private set; }
		public Operator DistanceOperator { get; private set; } = Operator.LessThanOrEqualTo;
		public bool HasDOT { get; private set; }
		public bool IsMarked { get; private set; }
		public HostilityType TargetHostility { get; private set; } = HostilityType.All;

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reads token by token and returns at the first EndObject it meets. Every branch must
			// therefore consume its property's whole value, or a nested object's EndObject would
			// end the parse early.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					// string.Equals compares names exactly and case-sensitively, so a name that
					// differs only in case falls through to Skip.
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
					else if (propertyName.Equals("HealthPercentage"))
					{
						HealthPercentage = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else if (propertyName.Equals("HealthOperator"))
					{
						HealthOperator = GameDataStructureReader.ReadEnum<Operator>(jsonReader, Operator.LessThan);
					}
					else if (propertyName.Equals("Distance"))
					{
						Distance = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else if (propertyName.Equals("DistanceOperator"))
					{
						DistanceOperator = GameDataStructureReader.ReadEnum<Operator>(jsonReader, Operator.LessThanOrEqualTo);
					}
					else if (propertyName.Equals("HasDOT"))
					{
						HasDOT = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("IsMarked"))
					{
						IsMarked = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("TargetHostility"))
					{
						TargetHostility = GameDataStructureReader.ReadEnum<HostilityType>(jsonReader, HostilityType.All);
					}
					else
					{
						// Skip on a property name moves past that property's whole value,
						// including nested arrays and objects, which keeps the loop at this
						// object's level.
						jsonReader.Skip();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}

		/// <summary>
		/// True when the filter lets every target through.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// For example, a filter with only Distance set to 5 is not empty, but one with
				// Distance -1 and nothing else is. KeywordLogic, HealthOperator and
				// DistanceOperator are not checked here.
				return Keywords.Count == 0 && Race == Race.None && !IsKith && HealthPercentage <= 0f && Distance <= 0f
					&& !HasDOT && !IsMarked && TargetHostility == HostilityType.All;
			}
		}

		/// <summary>
		/// Names what the filter asks of the target: its keywords and race.
		/// </summary>
		public string GetDisplayString(AttackFilterDisplayStyleGameData style)
		{
			return StatusEffectAttackFilter.Describe(Keywords, KeywordLogic, Race, null);
		}
	}
}
