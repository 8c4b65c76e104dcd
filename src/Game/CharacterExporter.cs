using System.IO;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Loads and deletes the characters the player exported, each kept as a file of its summary.
	/// </summary>
	public static class CharacterExporter
	{
		/// <summary>
		/// Builds the exported character from its file as a character of the chosen race, gender
		/// and attributes; null when the file is missing.
		/// </summary>
		public static GameObject LoadCharacter(string absolutePath)
		{
			if (string.IsNullOrEmpty(absolutePath) || !File.Exists(absolutePath))
			{
				return null;
			}
			CharacterExportMetadata metadata = Newtonsoft.Json.JsonConvert.DeserializeObject<CharacterExportMetadata>(File.ReadAllText(absolutePath));
			var character = new GameObject(metadata.Name);
			character.SetActive(false);
			CharacterStatsMutable stats = character.AddComponent<CharacterStatsMutable>();
			character.AddComponent<Equipment>();
			character.AddComponent<AbilityList>();
			Portrait portrait = character.AddComponent<Portrait>();
			portrait.SetTextures(metadata.PortraitSmallPath);
			stats.SetName(metadata.Name);
			stats.SetGender(metadata.Gender);
			if (!DataObject.IsNullOrEmpty(metadata.Subrace))
			{
				stats.SetCharacterRace(metadata.Subrace.Race);
				stats.SetCharacterSubrace(metadata.Subrace);
			}
			stats.SetAttributeValue(AttributeType.Might, metadata.Stats.Might);
			stats.SetAttributeValue(AttributeType.Constitution, metadata.Stats.Constitution);
			stats.SetAttributeValue(AttributeType.Dexterity, metadata.Stats.Dexterity);
			stats.SetAttributeValue(AttributeType.Intellect, metadata.Stats.Intellect);
			stats.SetAttributeValue(AttributeType.Perception, metadata.Stats.Perception);
			stats.SetAttributeValue(AttributeType.Resolve, metadata.Stats.Resolve);
			character.SetActive(true);
			return character;
		}

		public static void Delete(CharacterExportMetadata metadata)
		{
			if (metadata != null && metadata.LoadedStatus == UserGeneratedContentMetadata.Status.Local && File.Exists(metadata.AbsolutePath))
			{
				File.Delete(metadata.AbsolutePath);
			}
		}
	}
}
