/*
 * Reads one JSON object that describes a level-difference icon band, filling the difference, icon
 * name and icon count from named properties.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The icons shown beside a character whose level is at least MinLevelDifference above the
	/// player's.
	/// </summary>
	public class LevelDifficultyIcons : GameDataStructure
	{
		public LevelDifficultyIcons()
		{
		}

		public int MinLevelDifference { get; private set; }
		public string IconName { get; private set; } = string.Empty;
		public int NumIcons { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reading stops at the first EndObject. Unknown properties are skipped whole, so
			// objects nested inside them never reach that check.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("MinLevelDifference"))
					{
						// A null value reads as 0 here, and a null icon name below reads as an
						// empty string.
						MinLevelDifference = jsonReader.ReadAsInt32() ?? 0;
					}
					else if (propertyName.Equals("IconName"))
					{
						IconName = jsonReader.ReadAsString() ?? string.Empty;
					}
					else if (propertyName.Equals("NumIcons"))
					{
						NumIcons = jsonReader.ReadAsInt32() ?? 0;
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
	}
}
