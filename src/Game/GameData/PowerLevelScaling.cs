/*
 * Reads one JSON object of power-level scaling settings and exposes them through
 * ILevelScalingData. Missing properties keep their defaults: scaling Never, base and max level 0,
 * increment 1, and bounce adjustment 0. IsEmpty is true exactly when the scaling type is Never.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How an ability grows with its power level: one step every LevelIncrement levels above
	/// BaseLevel, up to MaxLevel (0 for no cap).
	/// </summary>
	public class PowerLevelScaling : GameDataStructure, ILevelScalingData
	{
		public PowerLevelScaling()
		{
		}

		public ScalingType ScalingType { get; private set; } = ScalingType.Never;
		public int BaseLevel { get; private set; }
		public int LevelIncrement { get; private set; } = 1;
		public int MaxLevel { get; private set; }
		public float BounceCountAdjustment { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// The loop ends at the first EndObject. Unknown properties are skipped whole, so their
			// nested objects do not end it early.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ScalingType"))
					{
						ScalingType = GameDataStructureReader.ReadEnum<ScalingType>(jsonReader, ScalingType.Never);
					}
					else if (propertyName.Equals("BaseLevel"))
					{
						BaseLevel = GameDataStructureReader.ReadInt(jsonReader);
					}
					else if (propertyName.Equals("LevelIncrement"))
					{
						// The second argument matches the property's own default of 1.
						LevelIncrement = GameDataStructureReader.ReadInt(jsonReader, 1);
					}
					else if (propertyName.Equals("MaxLevel"))
					{
						MaxLevel = GameDataStructureReader.ReadInt(jsonReader);
					}
					else if (propertyName.Equals("BounceCountAdjustment"))
					{
						BounceCountAdjustment = GameDataStructureReader.ReadFloat(jsonReader);
					}
					else
					{
						jsonReader.Skip();
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}

		public bool IsEmpty
		{
			// Scaling data with any type other than Never counts as present, even when every level
			// field is 0.
			get { return ScalingType == ScalingType.Never; }
		}
	}
}
