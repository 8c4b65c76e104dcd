/*
 * Checks how status effect records become display text, using the records from InstanceData. It
 * covers value format specifiers, and duration formatting in the default and inspect-window modes.
 * It also covers chance effects with sub-effects, lists that share one duration, and stat-block
 * entries that are split by target and by hostility. Expected strings are built with the same
 * GuiStringTable and TextUtils helpers, so the tests check structure rather than fixed wording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using Xunit;
using static Tests.StatusEffectInstances.InstanceData;

namespace Tests.StatusEffectInstances
{
	public class StatusEffectTextTests
	{
		/// <summary>
		/// One default-mode provider is shared by every test. It has no per-test state to reset.
		/// </summary>
		private static readonly StatusEffectListFormatProvider DefaultList = new StatusEffectListFormatProvider(StatusEffectFormatMode.Default, null);

		public StatusEffectTextTests()
		{
			// The scene is built for its side effects only, so that the records and string tables
			// are ready before the tests run.
			MainScene.Build();
		}

		[Fact]
		public void ValueSpecifiersFormatTheValueAndUnknownOnesThrow()
		{
			// "bonuspercentbonus" shows 0.25 as the multiplier 1.25, and a leading "-" turns it
			// into 0.75.
			Assert.Equal(TextUtils.MultiplierAsPercentBonus(1.25f), StatusEffectFormatProvider.FormatValueHelper(0.25f, "bonuspercentbonus"));
			Assert.Equal(TextUtils.MultiplierAsPercentBonus(0.75f), StatusEffectFormatProvider.FormatValueHelper(0.25f, "-bonuspercentbonus"));
			// "straight" rounds to one decimal, so 3.46 becomes 3.5.
			Assert.Equal("3.5", StatusEffectFormatProvider.FormatValueHelper(3.46f, "straight"));
			// "invertpercentbonus" uses the reciprocal, so 2 becomes 0.5.
			Assert.Equal(TextUtils.MultiplierAsPercentBonus(0.5f), StatusEffectFormatProvider.FormatValueHelper(2f, "invertpercentbonus"));
			// An unknown specifier throws NotImplementedException instead of falling back to a
			// default.
			Assert.Throws<NotImplementedException>(() => StatusEffectFormatProvider.FormatValueHelper(1f, "bogus"));
			IFormatProvider provider = StatusEffectFormatProvider.Default;
			// A plain float with a standard numeric format passes through unchanged.
			Assert.Equal("x 1.5", string.Format(provider, "x {0:0.0}", 1.5f));
			Assert.Throws<NotImplementedException>(() => string.Format(provider, "{0:bogus}", Effect(TextA)));
		}

		[Fact]
		public void OnlyTheInspectWindowShowsTheAppliedDurationBesideTheAdjustedOne()
		{
			var inspect = new StatusEffectListFormatProvider(StatusEffectFormatMode.InspectWindow, null);
			string adjusted = GuiStringTable.Seconds(15f);
			// Only the inspect window shows the applied 10 s next to the adjusted 15 s, with a
			// link between them. The default mode shows 15 s alone.
			Assert.Equal(StatBlockUtils.FormatBase(adjusted, GuiStringTable.Seconds(10f), StatBlockUtils.GetAdjustedValueLinkProtocol(10f, 15f)), inspect.FormatDuration(10f, 15f));
			Assert.Equal(adjusted, DefaultList.FormatDuration(10f, 15f));
		}

		[Fact]
		public void AChanceEffectShowsItsClampedChanceAndItsSubEffects()
		{
			string subEffects = GuiStringTable.Format(1665, "B", GuiStringTable.Seconds(10f));
			// The chance is clamped, so the text shows 100%.
			Assert.Equal(GuiStringTable.Format(2126, "100%", subEffects), StatusEffectTextUtility.GetDisplayString(StatusEffectFormatProvider.Default, Effect(ChanceOnHit)));
		}

		[Fact]
		public void AListSharesOneDurationOnlyWhenAllBaseDurationsAreEqual()
		{
			// A and B both last 10 s, so they share one line, with their names joined by a comma.
			Assert.Equal(GuiStringTable.Format(1665, "A" + GuiStringTable.Comma() + "B", GuiStringTable.Seconds(10f)), StatusEffectTextUtility.ListToString(DefaultList, new[] { Effect(TextA), Effect(TextB) }));
			string a = GuiStringTable.Format(1665, "A", GuiStringTable.Seconds(10f));
			string c = GuiStringTable.Format(1665, "C", GuiStringTable.Seconds(15f));
			// A lasts 10 s and C lasts 15 s, so each gets its own line.
			Assert.Equal(a + GuiStringTable.Comma() + c, StatusEffectTextUtility.ListToString(DefaultList, new[] { Effect(TextA), Effect(TextC) }));
			// An empty list gives an empty string, not an exception.
			Assert.Equal(string.Empty, StatusEffectTextUtility.ListToString(DefaultList, new StatusEffectGameData[0]));
		}

		[Fact]
		public void StatBlockEntriesListEachEffectOnceAndKeepBuffsApartFromDebuffs()
		{
			var stringEffects = new StringEffects();
			StatusEffectGameData[] effects = { Effect(TextA), Effect(TextDebuff), Effect(ChanceOnHit), Effect(ChanceOnHit) };
			StatusEffectTextUtility.ListToStringEffects(DefaultList, effects, null, new FormattableTarget(3391), null, TargetType.All, stringEffects);
			// Each expected entry is a formatted line plus its hostile flag. ChanceOnHit appears
			// twice in the input but gives only one B entry, and the debuff D is the only entry
			// marked hostile.
			IEnumerable<(string, bool)> expected = new[] { ("B", false), ("A", false), ("D", true) }.Select(e => (GuiStringTable.Format(1665, e.Item1, GuiStringTable.Seconds(10f)), e.Item2));
			// Order matters: entries are compared in sequence across all target lists.
			Assert.Equal(expected, stringEffects.Effects.Values.SelectMany(list => list).Select(e => (e.Effect, e.Hostile)));
		}
	}
}
