/*
 * Reads character stat records without a live character, the bestiary's accuracy figure, the base
 * defense of a live character across its classes, and bestiary entries that reveal stats by kill
 * count and fill tree lists. Records come from Records by ID after the main scene is built. Kills
 * are recorded through BestiaryManager by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using UnityEngine;
using Xunit;
using static Tests.GameData.Records;

namespace Tests.GameData
{
	public class CharacterRecordTests
	{
		[Fact]
		public void ARecordGivesHealthAttributesDefensesAndTotalsWithoutACharacter()
		{
			MainScene.Build();
			CharacterStatsGameData boar = Get<CharacterStatsGameData>(Boar);
			// The boar's base maximum health at level 5 is 80.
			Assert.Equal(80f, boar.GetBaseMaxHealth(5, true));
			Assert.Equal(1, boar.CalculateBaseAttribute(AttributeType.Might));
			Assert.Equal(0, boar.GetTotalAttributePoints());
			// Base 30, 15, 15, 15; level 5 adds 12; Might 1 and Constitution 18 move Fortitude by -18 and +16;
			// Perception 10 + 2 from the race moves Reflex by 4.
			Assert.Equal(new[] { 42, 25, 31, 27 }, new[] { DefenseType.Deflect, DefenseType.Fortitude, DefenseType.Reflex, DefenseType.Will }.Select(d => boar.CalculateBaseDefense(d, null)).ToArray());
			// ArmorRating comes back as a boxed int, while PrimaryDamage throws instead of
			// returning.
			Assert.Equal(0, Assert.IsType<int>(boar.GetPropertyByIndex(IndexableStat.ArmorRating)));
			Assert.Throws<NotImplementedException>(() => boar.GetPropertyByIndex(IndexableStat.PrimaryDamage));
		}

		[Fact]
		public void TheBestiaryAccuracyCountsTheRacesPerception()
		{
			MainScene.Build();
			// Level 5 gives 12, Perception 10 + 2 from the race gives 2, the better base bonus is 25.
			Assert.Equal(39, Get<CharacterStatsGameData>(Boar).GetPropertyByIndex(IndexableStat.Accuracy));
		}

		[Fact]
		public void ALiveCharactersBaseDefenseAveragesTheClassesItHas()
		{
			MainScene scene = MainScene.Build();
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			CharacterStatsGameData data = stats.CharacterStatsData.Data;
			stats.SetClassLevel(Get<CharacterClassGameData>(Guardian), 1);
			// With Guardian at level 1 added to the default class, the Deflect base is 27.
			Assert.Equal(27, data.CalculateBaseStatsBaseDefense(DefenseType.Deflect, stats));
			stats.SetClassLevel(stats.ProgressionTable.DefaultClass, 0);
			stats.SetClassLevel(CharacterClassGameData.Empty, 1);
			// With the default class cleared and only the Empty class at level 1, the Deflect base
			// is 30.
			Assert.Equal(30, data.CalculateBaseStatsBaseDefense(DefenseType.Deflect, stats));
		}

		[Fact]
		public void BestiaryEntriesRevealStatsByKillsAndListTheirVisibleChildren()
		{
			using (var log = new ErrorLog())
			{
				MainScene.Build();
				BestiaryEntryGameData wolf = Get<BestiaryEntryGameData>(WolfEntry), boar = Get<BestiaryEntryGameData>(BoarEntry);
				BestiaryEntryGameData beasts = Get<BestiaryEntryGameData>(BeastsEntry), unseen = Get<BestiaryEntryGameData>(UnseenEntry);
				Assert.False(beasts.IsVisible());
				// A kill is recorded as Health records it when a character with the entry dies.
				BestiaryManager.Instance.RecordKill(wolf);
				BestiaryManager.Instance.RecordKill(boar);
				// After a single kill the wolf's level is still hidden as "???".
				Assert.Equal("???", wolf.GetStatByIndex(IndexableStat.Level));
				// The entry acts as the format provider, and spaces around a format name are
				// ignored.
				Assert.Equal("Wolf", string.Format(wolf, "{0: name }", wolf));
				BestiaryManager.Instance.RecordKill(wolf);
				Assert.Equal("Level 2", string.Format(wolf, "Level {0: level }", wolf));
				// An unknown format name gives an empty string and logs exactly one error.
				Assert.Equal("", string.Format(wolf, "{0:bogus}", wolf));
				Assert.Single(log.Errors);
				// Formatting an argument that is not an entry throws.
				Assert.Throws<InvalidOperationException>(() => string.Format(wolf, "{0:level}", 5));

				Assert.Equal("None", wolf.GetStatByIndex(IndexableStat.PrimaryDamage));
				// Stats are returned as link markup strings.
				Assert.StartsWith("<link=\"neutralvalue://3, +0% Bounce\">3</link>-", (string)wolf.GetStatByIndex(IndexableStat.SecondaryDamage));
				Assert.Equal("<link=\"gamedata://07778e6b-2081-4f4f-a62d-c0257593e50d\">Taunting Strike</link>", wolf.GetStatByIndex(IndexableStat.Abilities));
				Assert.Equal(new[] { ExtraRicochets }, boar.GetEntryAbilities(false, IndexableStat.Abilities).Select(a => a.ID));
				// The two wolf kills have added up to 10 experience.
				Assert.Equal(10, wolf.TotalExperienceGained);

				// The parent entry becomes visible once a child entry has kills, while an entry
				// without any stays hidden.
				Assert.True(beasts.IsVisible());
				Assert.False(unseen.IsVisible());
				UITreeListItem tree = new GameObject("Bestiary").AddComponent<UITreeListItem>();
				beasts.LoadTreeListChildren(tree);
				// The children list is private, so it is read by reflection from the m_children
				// field.
				var children = (List<ITreeListContent>)typeof(UITreeListItem).GetField("m_children", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree);
				Assert.Equal(new ITreeListContent[] { boar, wolf }, children);
			}
		}
	}
}
