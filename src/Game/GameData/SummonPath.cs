using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One creature an attack can summon, named by the file of its prefab.
	/// </summary>
	public class SummonPath : GameDataStructure
	{
		public SummonPath()
		{
		}

		public string Filename { get; private set; } = string.Empty;

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Filename"))
					{
						Filename = jsonReader.ReadAsString() ?? string.Empty;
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
