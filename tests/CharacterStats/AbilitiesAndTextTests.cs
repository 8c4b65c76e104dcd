/*
 * Tests abilities granted by progression, weapons and talents, the ability use history, copied
 * core data, text formatting, gendered names, tooltip and debug text, and level scaling maths.
 * Every test but the last builds a StatsScene in a using block, so the scene is disposed even when
 * an assertion throws. Game data is looked up through StatsScene.Data with the fixture's IDs. The
 * last test needs only loaded game data, so it loads the data itself if that has not happened yet.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class AbilitiesAndTextTests
	{
		[Fact]
		public void ScriptsUseHeldAbilitiesAndTalentsApplyToEveryAbilityTheyAffect()
		{
			using (var s = new StatsScene())
			{
				var a = StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityA);
				s.Player.AddAbility(a, AbilitySource.Progression);
				s.Player.AddAbility(StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityB), AbilitySource.Progression);
				// The player holds a, so the script use succeeds; the wolf never got a, so it
				// cannot use it.
				Assert.True(s.Player.UseAbilityForScript(a));
				Assert.False(s.Wolf.CanUseAbilityForScript(a));
				var talent = StatsScene.Data<GenericTalentGameData>(StatsScene.Talent);
				var focus = StatsScene.Data<StatusEffectGameData>(StatsScene.TalentFocus);
				// With two abilities held, the talent's focus effect is expected once per affected
				// ability, a count of 2. Removing the talent clears both, and a second removal
				// returns false because nothing is left.
				s.Player.AddTalent(talent);
				Assert.Equal(2, s.Player.StatusEffectManager.CountStatusEffects(focus));
				Assert.True(s.Player.RemoveTalent(talent));
				Assert.Equal(0, s.Player.StatusEffectManager.CountStatusEffects(focus));
				Assert.False(s.Player.RemoveTalent(talent));
			}
		}

		[Fact]
		public void ProficiencyAbilitiesFollowTheWeaponsAndAnActiveOneComesBackActive()
		{
			using (var s = new StatsScene())
			{
				Equipment equipment = s.Scene.PlayerCharacter.GetComponent<Equipment>();
				var drill = StatsScene.Data<GenericAbilityGameData>(StatsScene.BladeDrill);
				var bladeData = StatsScene.Data<WeaponGameData>(StatsScene.DrillBlade);
				Equippable blade = ItemManager.Allocate(bladeData) as Equippable;
				// Two copies of the weapon fill both weapon slots. After the primary one is
				// removed, the activated drill must stay active, because the secondary weapon is
				// still worn.
				equipment.Equip(blade);
				equipment.Equip(ItemManager.Allocate(bladeData) as Equippable);
				s.Player.FindAbilityInstance(drill).Activate(s.Scene.PlayerCharacter);
				equipment.UnEquip(EquipmentSlot.PrimaryWeapon);
				Assert.True(s.Player.FindAbilityInstance(drill).IsActive);
				equipment.UnEquip(EquipmentSlot.SecondaryWeapon);
				Assert.Null(s.Player.FindAbilityInstance(drill));

				// Re-equipping the first item and running the scene for a tenth of a second brings
				// the drill back, and it is expected to be active as it was before.
				equipment.Equip(blade);
				s.Run(0.1f);
				Assert.True(s.Player.FindAbilityInstance(drill).IsActive);
			}
		}

		[Fact]
		public void RefreshingProgressionRegrantsTheClassTableAndKeepsLevelOnePicksOnlyOnRespec()
		{
			using (var s = new StatsScene())
			{
				var ward = StatsScene.Data<GenericAbilityGameData>(StatsScene.SpellWard);
				var bolt = StatsScene.Data<GenericAbilityGameData>(StatsScene.ArcaneBolt);
				var a = StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityA);
				// A level 1 wizard, an extra level-1 pick, one ability from an Ability source and
				// one from a Racial source give the refresh a mix to sort.
				s.Player.SetClassLevel(StatsScene.Data<CharacterClassGameData>(StatsScene.Wizard), 1);
				s.Player.AbilityList.AbilitiesLevel1.Add(bolt);
				s.Player.AddAbility(a, AbilitySource.Ability);
				s.Player.AddAbility(StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityB), AbilitySource.Racial);

				// With true, the list is rebuilt as a, ward, then the level-1 pick bolt, and the
				// racial ability is not in it. With false, bolt is left out.
				s.Player.RefreshProgressionAbilities(true);
				Assert.Equal(new[] { a, ward, bolt }, s.Player.AbilityList.Abilities.Select(ability => ability.GenericAbilityData));
				s.Player.RefreshProgressionAbilities(false);
				Assert.Equal(new[] { a, ward }, s.Player.AbilityList.Abilities.Select(ability => ability.GenericAbilityData));

				// Clearing with true empties the abilities but keeps the level-1 picks; false
				// clears those too.
				s.Player.ClearAllAbilities(true);
				Assert.Empty(s.Player.AbilityList.Abilities);
				Assert.Equal(new[] { bolt }, s.Player.AbilityList.AbilitiesLevel1);
				s.Player.ClearAllAbilities(false);
				Assert.Empty(s.Player.AbilityList.AbilitiesLevel1);
			}
		}

		[Fact]
		public void AbilityHistoryRanksByUseAndKeepsTheLatestFifty()
		{
			using (var s = new StatsScene())
			{
				GenericAbility a = s.Player.AddAbility(StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityA), AbilitySource.Progression);
				GenericAbility b = s.Player.AddAbility(StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityB), AbilitySource.Progression);
				// After a, b, a the counts are 2 and 1, so a ranks first and is also the last
				// used.
				s.Player.RecordAbilityUsed(a);
				s.Player.RecordAbilityUsed(b);
				s.Player.RecordAbilityUsed(a);
				Assert.Equal(new[] { a.GetUniqueID(), b.GetUniqueID() }, s.Player.GetFrequentlyUsedAbilities());
				Assert.Equal(a.GetUniqueID(), s.Player.GetLastUsedAbility());
				// Fifty more uses of b make 53 entries. Keeping the latest 50 drops entries 1 to
				// 3, which hold both uses of a, so only b is left. Keeping 51 would retain entry
				// 3, which is an a.
				for (int i = 0; i < 50; i++)
				{
					s.Player.RecordAbilityUsed(b);
				}
				Assert.Equal(new[] { b.GetUniqueID() }, s.Player.GetFrequentlyUsedAbilities());
			}
		}

		[Fact]
		public void CoreDataRemovesASkillByIDAndCopiesIntoItsOwnLists()
		{
			using (var s = new StatsScene())
			{
				var a = StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityA);
				var b = StatsScene.Data<GenericAbilityGameData>(StatsScene.AbilityB);
				s.Player.AddAbility(a, AbilitySource.Progression);
				s.Player.AddAbility(b, AbilitySource.Progression);
				CharacterStats.CoreData core = s.Player.GetCopyOfCoreData();
				Assert.Equal(new GameDataObject[] { a, b }, core.KnownUnlockables);
				core.KnownUnlockables.Add(new GenericAbilityGameData { ID = a.ID });

				CharacterStats.CoreData copy = core.Copy();
				// A second data object with a's ID was added before the copy, so the copy has 3
				// entries. The removal matches by ID and drops both entries for a, leaving b,
				// while the copy keeps its own list.
				core.RemoveKnownSkill(new UnlockableAbility { AddAbility = a });
				Assert.Equal(new GameDataObject[] { b }, core.KnownUnlockables);
				Assert.Equal(3, copy.KnownUnlockables.Count);
			}
		}

		[Fact]
		public void CharacterFormatsNameGenderAndLevelAndLeavesOtherArgumentsPlain()
		{
			using (var s = new StatsScene())
			{
				CharacterStatsGameData wolfData = s.Wolf.CharacterStatsData.Data;
				IFormatProvider provider = CharacterFormatProvider.Instance;
				// The provider turns a gender format into an icon tag and CharacterLevel into the
				// level, throws on an unknown format, and leaves a non-character argument, here 5,
				// as plain text.
				Assert.Equal(TextTagging.CreateTintedSpriteTag("Gender_Male_L"), string.Format(provider, "{0:gender:ICON}", s.Player.CharacterStatsData.Data));
				Assert.Equal("2", string.Format(provider, "{0:CharacterLevel}", wolfData));
				Assert.Throws<NotImplementedException>(() => string.Format(provider, "{0:foo}", wolfData));
				Assert.Equal("Player 5", string.Format(provider, "{0:Name} {1}", s.Player, 5));
			}
		}

		[Fact]
		public void NamesTakeTheFormOfTheGenderAskedFor()
		{
			using (var s = new StatsScene())
			{
				GameObject wanderer = s.Scene.BuildCharacter("Wanderer", StatsScene.WandererID, MainScene.PartyTeamID, new Vector3(0f, 0f, 3f), false);
				CharacterStats stats = wanderer.GetComponent<CharacterStats>();
				Assert.Equal(("Wanderess", "Wanderer"), (stats.GetName(Gender.Female), stats.GetName(Gender.Male)));
				// The override is expected to give the player the same female and male forms as
				// the wanderer built above.
				s.Player.OverrideStartingDisplayName = new DatabaseString(StringTableType.Characters, 5104);
				Assert.Equal(("Wanderess", "Wanderer"), (s.Player.GetName(Gender.Female), s.Player.GetName(Gender.Male)));
			}
		}

		[Fact]
		public void TooltipAndDebugTextListTheStatsTheFlagsAsk()
		{
			using (var s = new StatsScene())
			{
				Assert.Contains("Might: 13", s.Player.GetTooltipContent(s.Scene.PlayerCharacter, false));
				Assert.Contains("<b>Character Level: </b>1", s.Player.GetCharacterStatsDebugOutput());
				Assert.Equal(111, (int)CharacterStats.ActiveDebugFlags);
				// Turning DebugSticky off changes the reported flags. The PlayerPrefs key is
				// deleted in the finally block, so it is cleared even if the assertion throws.
				CharacterStats.DebugSticky = false;
				try
				{
					Assert.Equal(47, (int)CharacterStats.ActiveDebugFlags);
				}
				finally
				{
					PlayerPrefs.DeleteKey("DEBUG_CStatsDebugFlags");
				}
			}
		}

		[Fact]
		public void LevelScalingCountsWholeStepsAndPenetrationRatiosCompareToArmor()
		{
			if (!ResourceManager.IsGameDataLoaded)
			{
				ResourceManager.LoadGameData();
			}
			var chainStrike = StatsScene.Data<GenericAbilityGameData>(StatsScene.ChainStrike);
			// With factor 1 at level 6 the value stays 10. With factor 1.5, level 2 still gives 10
			// while level 3 gives 15.
			Assert.Equal(10f, (float)chainStrike.AdjustBounceCount(0, 6, null));
			Assert.Equal(10f, (float)LevelScaling.AdjustPercentValue(chainStrike.PowerLevelScaling, 10f, 1f, 6, null));
			Assert.Equal(10f, (float)LevelScaling.AdjustPercentValue(chainStrike.PowerLevelScaling, 10f, 1.5f, 2, null));
			Assert.Equal(15f, (float)LevelScaling.AdjustPercentValue(chainStrike.PowerLevelScaling, 10f, 1.5f, 3, null));

			// The ratio is the first argument over the second, so 10 over 5 gives 2. 0 over 0 is
			// taken as 1, and a positive value over 0 is infinity.
			Assert.Equal(2f, CombatMath.CalculatePenetrationRatio(10f, 5f));
			Assert.Equal(1f, CombatMath.CalculatePenetrationRatio(5f, 5f));
			Assert.Equal(1f, CombatMath.CalculatePenetrationRatio(0f, 0f));
			Assert.Equal(float.PositiveInfinity, CombatMath.CalculatePenetrationRatio(3f, 0f));

			Assert.Equal("Armor rating", StatBreakdownUtility.AllocateArmorBreakdown().GetName());
			Assert.Equal("Penetration", StatBreakdownUtility.AllocatePenetrationBreakdown().GetName());
			Assert.Equal("Damage roll", StatBreakdownUtility.AllocateDamageRollBreakdown().GetName());
		}
	}
}
