using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Reads the values of a GameDataStructure's properties in its Parse; the reader stands on the
	/// property name and is left on the value's last token.
	/// </summary>
	public static class GameDataStructureReader
	{
		public static float ReadFloat(JsonTextReader jsonReader, float defaultValue = 0f)
		{
			double? value = jsonReader.ReadAsDouble();
			return value.HasValue ? (float)value.Value : defaultValue;
		}

		public static int ReadInt(JsonTextReader jsonReader, int defaultValue = 0)
		{
			int? value = jsonReader.ReadAsInt32();
			return value.HasValue ? value.Value : defaultValue;
		}

		public static bool ReadBool(JsonTextReader jsonReader, bool defaultValue = false)
		{
			bool? value = jsonReader.ReadAsBoolean();
			return value.HasValue ? value.Value : defaultValue;
		}

		/// <summary>
		/// Accepts the member's name or its number.
		/// </summary>
		public static T ReadEnum<T>(JsonTextReader jsonReader, T defaultValue = default(T)) where T : struct
		{
			jsonReader.Read();
			if (jsonReader.TokenType == JsonToken.Integer)
			{
				return (T)Enum.ToObject(typeof(T), Convert.ToInt32(jsonReader.Value));
			}
			string text = jsonReader.Value as string;
			T result;
			if (!string.IsNullOrEmpty(text) && Enum.TryParse(text, out result))
			{
				return result;
			}
			return defaultValue;
		}

		/// <summary>
		/// Reads a record ID; null when it is empty or names no record of type T.
		/// </summary>
		public static T ReadGameData<T>(JsonTextReader jsonReader) where T : GameDataObject
		{
			string text = jsonReader.ReadAsString();
			Guid id;
			if (string.IsNullOrEmpty(text) || !Guid.TryParse(text, out id) || id == Guid.Empty)
			{
				return null;
			}
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>
		/// Reads an array of record IDs, leaving out the ones that name no record of type T.
		/// </summary>
		public static List<T> ReadGameDataList<T>(JsonTextReader jsonReader) where T : GameDataObject
		{
			List<T> result = new List<T>();
			jsonReader.Read();
			if (jsonReader.TokenType != JsonToken.StartArray)
			{
				return result;
			}
			while (jsonReader.Read() && jsonReader.TokenType != JsonToken.EndArray)
			{
				Guid id;
				string text = jsonReader.Value as string;
				if (!string.IsNullOrEmpty(text) && Guid.TryParse(text, out id))
				{
					T item = ResourceManager.GetGameDataObject<T>(id);
					if (item != null)
					{
						result.Add(item);
					}
				}
			}
			return result;
		}
	}
}
