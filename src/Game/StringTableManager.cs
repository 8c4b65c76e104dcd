using System;
using System.Collections.Generic;
using System.IO;
using Game.GameData;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Looks strings up by table and ID. Each table is a JSON object in data/Strings (in the folder
	/// of the current language under it, once one is set) mapping an ID
	/// to its text, or to {"Text": ..., "FemaleText": ...} when the text has a feminine form. A
	/// table is read on first use. An ID the table lacks gives "*MISSING STRING id*"; a negative ID
	/// gives an empty string.
	/// </summary>
	public static class StringTableManager
	{
		public const string StringsFolderName = "data/Strings";

		private class Entry
		{
			public string Text;
			public string FemaleText;
		}

		private static readonly Dictionary<StringTableType, Dictionary<int, Entry>> s_tables = new Dictionary<StringTableType, Dictionary<int, Entry>>();

		public static event Action<Language> OnLanguageChanged;

		public static string StringsFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, StringsFolderName); }
		}

		/// <summary>
		/// The language the text is read in; null for the tables of the strings folder itself.
		/// </summary>
		public static Language CurrentLanguage { get; private set; }

		/// <summary>
		/// Switches the text to the language, whose tables lie in its folder under the strings
		/// folder, and tells the listeners; tables are read again on next use.
		/// </summary>
		public static void SetLanguage(Language language)
		{
			CurrentLanguage = language;
			s_tables.Clear();
			if (OnLanguageChanged != null)
			{
				OnLanguageChanged(language);
			}
		}

		private static string LanguageFolder
		{
			get { return CurrentLanguage != null ? Path.Combine(StringsFolder, CurrentLanguage.Folder) : StringsFolder; }
		}

		public static string GetText(StringTableType table, int stringID, Gender gender = Gender.Neuter)
		{
			if (stringID < 0)
			{
				return string.Empty;
			}
			Entry entry;
			if (!GetTable(table).TryGetValue(stringID, out entry))
			{
				return "*MISSING STRING " + stringID + "*";
			}
			if (gender == Gender.Female && entry.FemaleText != null)
			{
				return entry.FemaleText;
			}
			return entry.Text;
		}

		public static string GetCharacterName(CharacterStatsGameData data, Gender gender)
		{
			if (data == null)
			{
				return string.Empty;
			}
			return GetText(StringTableType.Characters, data.DisplayName, gender);
		}

		private static Dictionary<int, Entry> GetTable(StringTableType table)
		{
			Dictionary<int, Entry> entries;
			if (!s_tables.TryGetValue(table, out entries))
			{
				entries = new Dictionary<int, Entry>();
				string name = table.ToString().ToLowerInvariant();
				LoadTable(Path.Combine(LanguageFolder, name + ".json"), entries);
				if (Directory.Exists(LanguageFolder))
				{
					string[] parts = Directory.GetFiles(LanguageFolder, name + ".*.json");
					Array.Sort(parts, StringComparer.Ordinal);
					foreach (string part in parts)
					{
						LoadTable(part, entries);
					}
				}
				s_tables[table] = entries;
			}
			return entries;
		}

		/// <summary>
		/// Adds the entries of one file of a table: its main file, or a part named table.part.json.
		/// </summary>
		private static void LoadTable(string path, Dictionary<int, Entry> entries)
		{
			if (!File.Exists(path))
			{
				return;
			}
			JObject root;
			try
			{
				root = JObject.Parse(File.ReadAllText(path));
			}
			catch (Newtonsoft.Json.JsonException e)
			{
				Debug.LogError("String table '" + path + "' could not be read: " + e.Message);
				return;
			}
			foreach (JProperty property in root.Properties())
			{
				int id;
				if (!int.TryParse(property.Name, out id))
				{
					continue;
				}
				Entry entry = new Entry();
				JObject forms = property.Value as JObject;
				if (forms != null)
				{
					entry.Text = (string)forms["Text"] ?? string.Empty;
					entry.FemaleText = (string)forms["FemaleText"];
				}
				else
				{
					entry.Text = (string)property.Value ?? string.Empty;
				}
				entries[id] = entry;
			}
		}
	}
}
