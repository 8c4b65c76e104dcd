/*
 * Drives UI features through a freshly built MainScene in each test: soulbind prompts, recruiting
 * an exported character, journal timestamps and the inventory search delay. Each test builds the
 * scene and runs one frame so components have started. It then acts on widgets directly or through
 * UICamera.Notify and checks the message boxes, windows or data that result.
 */
using System;
using System.IO;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class MiscTests
	{
		/// <summary>
		/// Class IDs used to look up class data and to check the blade's bound class; the Exported
		/// helper also gives the player eight Fighter levels.
		/// </summary>
		private static readonly Guid FighterID = new Guid("3ab8f1b0-f5c4-5361-bfd6-330108383446");
		private static readonly Guid RogueID = new Guid("05111853-4755-5316-b101-756ad4259f7b");

		/// <summary>
		/// Takes the last message box among the window manager's children as the newest one; LINQ's
		/// Last throws if no box is open.
		/// </summary>
		private static UIMessageBox LastMessage()
		{
			return UIWindowManager.Instance.GetComponentsInChildren<UIMessageBox>().Last();
		}

		[Fact]
		public void SoulbindAsksForTheOnlyClassOrOffersTheChoiceOrNamesTheClassesThatCanBind()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Equippable blade = scene.SoulboundBlade;
			Assert.Contains(blade, scene.PartyInventory.ItemList);

			// A character with none of the blade's classes gets no prompt, only a message naming
			// every class that can bind.
			UISoulbindMessages.TryBind(blade, scene.Hostile);
			Assert.Equal("Only these classes can bind to it: Fighter, Rogue.", LastMessage().Message);

			// With exactly one matching class the player gets a yes/no confirmation, and answering
			// yes binds to that class.
			UISoulbindMessages.TryBind(blade, scene.PlayerCharacter);
			Assert.Equal(UIMessageBox.ButtonStyle.YesNo, LastMessage().Style);
			LastMessage().End(UIMessageBox.Result.Affirmative);
			Assert.Equal((scene.PlayerCharacter, FighterID), (blade.Soulbind.BoundCharacter, blade.Soulbind.BoundClass.ID));

			// Unbinding lets the same blade be bound again; one Rogue level gives the player two
			// qualifying classes, so a two-option selector appears before the confirmation.
			blade.Soulbind.Unbind();
			CharacterClassGameData rogue = ResourceManager.GetGameDataObject<CharacterClassGameData>(RogueID);
			scene.PlayerCharacter.GetComponent<CharacterStats>().SetClassLevel(rogue, 1);
			UISoulbindMessages.TryBind(blade, scene.PlayerCharacter);
			UISelectorWindow selector = scene.UI.Selector;
			Assert.True(selector.WindowActive());
			Assert.Equal(2, selector.Options.Count);
			selector.Select(rogue);
			LastMessage().End(UIMessageBox.Result.Affirmative);
			Assert.Same(rogue, blade.Soulbind.BoundClass);
		}

		/// <summary>
		/// Writes the export metadata to a temp file, gives the player eight Fighter levels and
		/// loads the metadata into the recruit list at a forced level, returning the one element
		/// created. The path is fixed, so each call overwrites the file from the previous call.
		/// </summary>
		private static UIExportedCharacterElement Exported(MainScene scene, int importLevel)
		{
			string path = Path.Combine(Path.GetTempPath(), "uijobs-exported.json");
			var metadata = new CharacterExportMetadata { Name = "Ysolde", CharacterLevel = 9, AbsolutePath = path, InstanceID = Guid.NewGuid() };
			File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(metadata));
			scene.PlayerCharacter.GetComponent<CharacterStats>().SetClassLevel(ResourceManager.GetGameDataObject<CharacterClassGameData>(FighterID), 8);
			UIExportedCharactersPopulator list = scene.UI.Root.Find("Recruit/Exported").GetComponent<UIExportedCharactersPopulator>();
			// UseCustomLevel makes the list take ImportLevel as given, so tests can compare 8 and
			// 7 against the player's level of 8.
			list.UseCustomLevel = true;
			list.ImportLevel = importLevel;
			list.Load(new[] { metadata });
			return list.GetComponentInChildren<UIExportedCharacterElement>();
		}

		private static void Recruit(UIExportedCharacterElement element)
		{
			// Sends the same click a player would make on the element's Recruit button.
			UICamera.Notify(element.transform.Find("Recruit").gameObject, "OnClick", null);
		}

		[Fact]
		public void ExportedCharacterAtThePlayersLevelIsRefusedAndOneBelowOpensTheImportWindow()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// Level 8 equals the player's level and is refused with a "Level too high" box; level
			// 7 is one below and opens the import window for that character.
			Recruit(Exported(scene, 8));
			Assert.Equal("Level too high", LastMessage().Title);
			Assert.False(UIImportAdventurerManager.Instance.WindowActive());

			Recruit(Exported(scene, 7));
			Assert.True(UIImportAdventurerManager.Instance.WindowActive());
			Assert.Equal("Ysolde", UIImportAdventurerManager.Instance.Character.name);
		}

		[Fact]
		public void ExportedCharacterOutsideAListImportsOneLevelBelowThePlayer()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// Reparenting moves the element out of the populator, so the custom level of 8 no
			// longer applies and the character arrives with exactly the experience for level 7,
			// one below the player's 8.
			UIExportedCharacterElement element = Exported(scene, 8);
			element.transform.SetParent(scene.UI.Root, false);
			Recruit(element);
			Assert.True(UIImportAdventurerManager.Instance.WindowActive());
			Assert.Equal(CharacterStatsUtility.ExperienceNeededForLevel(7), UIImportAdventurerManager.Instance.Character.GetComponent<CharacterStats>().Experience);
		}

		[Fact]
		public void JournalStampsTheTimeAfterThreeNewlines()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			var note = new NoteEntry { Text = "Day one" };
			scene.UI.Journal.ShowWindow();
			Transform noteText = scene.UI.Journal.Window.transform.Find("NoteText");
			noteText.GetComponent<UIJournalNoteContentText>().SetNote(note);
			TMPro.TMP_InputField input = noteText.GetComponent<TMPro.TMP_InputField>();
			// Typing the third trailing newline triggers the stamp: it is inserted before that
			// last newline, and the note's text is updated to match the field.
			input.text = "Day one\n\n\n";
			string stamped = "Day one\n\n" + UIJournalNoteContentText.GetTimestampString() + "\n";
			Assert.Equal((stamped, stamped), (input.text, note.Text));
		}

		[Fact]
		public void SearchBoxSearchesHalfASecondAfterTheLastEdit()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			scene.UI.Inventory.ShowWindow();
			Transform search = scene.UI.Inventory.Window.transform.Find("Search");
			int searches = 0;
			search.GetComponent<UISearchBox>().OnSearch.Subscribe(() => searches++);
			TMPro.TMP_InputField input = search.Find("Field").GetComponent<TMPro.TMP_InputField>();
			// The switch from "pe" to "pea" after 10 frames restarts the wait. Fourteen frames
			// later nothing has been searched; ten more frames complete the delay from the last
			// edit, and exactly one search runs, using the final text.
			input.text = "pe";
			scene.Run(10);
			input.text = "pea";
			scene.Run(14);
			Assert.Equal(0, searches);
			scene.Run(10);
			Assert.Equal((1, "pea"), (searches, search.GetComponent<UISearchBox>().SearchText));
		}
	}
}
