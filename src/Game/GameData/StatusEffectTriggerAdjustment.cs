/*
 * Holds how a status effect's trigger adjusts it, read from a JSON object by Parse. Parse walks
 * the object's tokens and assigns each known property through GameDataStructureReader. It skips
 * unknown properties whole and stops at the object's EndObject. Properties the JSON leaves out
 * keep their initial values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How an effect grows each time its trigger event happens, and when it stops or resets.
	/// </summary>
	public class StatusEffectTriggerAdjustment : GameDataStructure
	{
		public StatusEffectTriggerAdjustment()
		{
		}

		public StatusEffectEventType TriggerOnEvent { get; private set; } = StatusEffectEventType.None;
		public StatusEffectEventType TriggerOffEvent { get; private set; } = StatusEffectEventType.None;
		public float ValueAdjustment { get; private set; }
		public float DurationAdjustment { get; private set; }
		public int MaxTriggerCount { get; private set; }
		public bool IgnoreMaxTriggerCount { get; private set; }
		/// <summary>
		/// The only property that does not start at its type's default. It starts at 1, and Parse
		/// passes the same 1 to ReadFloat.
		/// </summary>
		public float ChanceToTrigger { get; private set; } = 1f;
		public bool RemoveEffectAtMax { get; private set; }
		public bool ResetTriggerOnEffectTimeout { get; private set; }
		public float ParamValue { get; private set; }
		public bool ValidateWithAttackFilter { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// Returns at the first EndObject, so each branch must consume its entire value for the
			// loop to stay at this object's level.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TriggerOnEvent"))
					{
						TriggerOnEvent = GameDataStructureReader.ReadEnum<StatusEffectEventType>(jsonReader, StatusEffectEventType.None);
					}
					else if (propertyName.Equals("TriggerOffEvent"))
					{
						TriggerOffEvent = GameDataStructureReader.ReadEnum<StatusEffectEventType>(jsonReader, StatusEffectEventType.None);
					}
					else if (propertyName.Equals("ValueAdjustment"))
					{
						ValueAdjustment = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else if (propertyName.Equals("DurationAdjustment"))
					{
						DurationAdjustment = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else if (propertyName.Equals("MaxTriggerCount"))
					{
						// Read as an int. IgnoreMaxTriggerCount is a separate flag, so a count can
						// be set and still be ignored.
						MaxTriggerCount = GameDataStructureReader.ReadInt(jsonReader);
					}
					else if (propertyName.Equals("IgnoreMaxTriggerCount"))
					{
						IgnoreMaxTriggerCount = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("ChanceToTrigger"))
					{
						// ChanceToTrigger is the only read here that passes a value other than the
						// reader alone.
						ChanceToTrigger = GameDataStructureReader.ReadFloat(jsonReader, 1f);
					}
					else if (propertyName.Equals("RemoveEffectAtMax"))
					{
						RemoveEffectAtMax = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("ResetTriggerOnEffectTimeout"))
					{
						ResetTriggerOnEffectTimeout = GameDataStructureReader.ReadBool(jsonReader);
					}
					else if (propertyName.Equals("ParamValue"))
					{
						ParamValue = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else if (propertyName.Equals("ValidateWithAttackFilter"))
					{
						ValidateWithAttackFilter = GameDataStructureReader.ReadBool(jsonReader);
					}
					else
					{
						// Skip on a property name passes over its whole value, including nested
						// objects, so an unknown property never ends the parse early.
						jsonReader.Skip();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
