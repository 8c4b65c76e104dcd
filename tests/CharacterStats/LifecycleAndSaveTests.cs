/*
 * Checks how character stats start up, how NPC progression is reapplied, and how stats persist
 * through a binary stream and through JSON. Every test builds its own StatsScene in a using block,
 * so the difficulty and settings it changes are put back on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Game;
using Game.GameData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class LifecycleAndSaveTests
	{
		[Fact]
		public void StartingTheSceneSetsUpBothCharactersAndAnnouncesEach()
		{
			var started = new List<CharacterStats>();
			EventHandler onStart = (sender, e) => started.Add((CharacterStats)sender);
			// The handler is hooked before the scene is built, because the start event fires while
			// StatsScene is constructed and runs its first frame.
			CharacterStats.OnCharacterStatsStart += onStart;
			try
			{
				using (var log = new ErrorLog())
				using (var s = new StatsScene())
				{
					Assert.Contains(s.Player, started);
					Assert.Contains(s.Wolf, started);
					Assert.True(s.Player.IsPartyMember);
					Assert.False(s.Wolf.IsPartyMember);
					Assert.NotNull(s.Player.GetComponent<AnimationAudioPlayer>());
					// The wolf starts at level 2 with 1000 experience, and the player at level 1
					// with none.
					Assert.Equal((2, 1000), (s.Wolf.Level, s.Wolf.Experience));
					Assert.Equal((1, 0), (s.Player.Level, s.Player.Experience));

					// A character added after start-up must still get its own AbilityList and
					// StatusEffectManager components.
					var recruit = new GameObject("Recruit").AddComponent<CharacterStats>();
					Assert.Same(recruit.AbilityList, recruit.GetComponent<AbilityList>());
					Assert.Same(recruit.StatusEffectManager, recruit.GetComponent<StatusEffectManager>());
					Assert.Empty(log.Errors);
				}
			}
			finally
			{
				// The handler is removed in finally so the static event stops adding to this
				// test's list.
				CharacterStats.OnCharacterStatsStart -= onStart;
			}
		}

		[Fact]
		public void NpcProgressionRunsAgainOnALevelScalingChangeOutOfCombatAndWhenItsEncounterStarts()
		{
			using (var s = new StatsScene())
			{
				s.Wolf.OverrideStartingLevel = 4;
				GameState.InCombat = true;
				GameState.Option.LevelScaling = LevelScalingOption.All;
				// Level scaling changes while in combat, so progression does not rerun and the
				// level stays 2. The change made out of combat applies the override of 4.
				Assert.Equal(2, s.Wolf.Level);
				GameState.InCombat = false;
				GameState.Option.LevelScaling = LevelScalingOption.None;
				Assert.Equal((4, 6000), (s.Wolf.Level, s.Wolf.Experience));

				s.Wolf.OverrideStartingLevel = 6;
				GameState.InCombat = true;
				s.Scene.WolfEncounter.StartEncounter();
				Assert.Equal((6, 15000), (s.Wolf.Level, s.Wolf.Experience));
			}
		}

		[Fact]
		public void SaveAndLoadRoundTripThroughAStream()
		{
			using (var s = new StatsScene())
			{
				// Fresh random IDs match no game data, so on load the talent and both modal groups
				// resolve to the Empty objects.
				var retired = new GenericTalentGameData { ID = Guid.NewGuid() };
				s.Player.AddTalent(retired);
				s.Player.SetModalRecovery(new ModalGroupGameData { ID = Guid.NewGuid() });
				s.Player.SetModalRecovery(new ModalGroupGameData { ID = Guid.NewGuid() });
				s.Player.Level = 5;
				s.Player.AttackerToHitRollOverride = 7;
				var stream = new MemoryStream();
				var writer = new BinaryWriter(stream);
				// The version is written first and read back separately, because Load takes it as
				// an argument.
				PersistentUtils.WriteInt(writer, s.Player.GetSaveVersion());
				s.Player.Save(writer);
				writer.Flush();

				s.Player.Level = 9;
				s.Player.AttackerToHitRollOverride = -1;
				// Writing left the position at the end, so the stream is rewound before reading.
				stream.Position = 0;
				var reader = new BinaryReader(stream);
				s.Player.Load(reader, PersistentUtils.ReadInt(reader));

				Assert.Equal((5, 7), (s.Player.Level, s.Player.AttackerToHitRollOverride));
				Assert.Same(GenericTalentGameData.Empty, Assert.Single(s.Player.Talents));
				Assert.Equal(GlobalGameSettingsGameData.Instance.ModalRecoveryTime, s.Player.GetModalRecovery(ModalGroupGameData.Empty));
				// The reader is already at the end; the test only checks that version 5 is refused
				// with this message.
				Exception e = Assert.Throws<Exception>(() => s.Player.Load(reader, 5));
				Assert.StartsWith("Invalid version number 5", e.Message);
			}
		}

		[Fact]
		public void JsonSaveWritesMembersWithoutBracesAndJsonLoadOnlyRegisters()
		{
			using (var s = new StatsScene())
			{
				var json = new StringBuilder();
				s.Player.SaveJson(json);
				string members = json.ToString();
				Assert.StartsWith("\"m_experience\":0,", members);
				Assert.EndsWith("\"AbilityHistory\":[]", members);
				Assert.Equal(1, (int)JObject.Parse("{" + members + "}")["Level"]);

				s.Player.Level = 3;
				// LoadJson leaves Level at 3 and only registers the player, with version 1, in
				// LoadedObjects.
				s.Player.LoadJson(new JsonTextReader(new StringReader("{" + members + "}")));
				Assert.Equal(3, s.Player.Level);
				SaveLoadManager.LoadedObject loaded = SaveLoadManager.LoadedObjects.Last();
				Assert.Same(s.Player, loaded.Data);
				Assert.Equal(1, loaded.Version);
			}
		}
	}
}
