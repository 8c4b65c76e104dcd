/*
 * Checks the text that attack records produce for item stat blocks: ranges, push and pull
 * distances, bounce counts, beam duration, reload time and damage links. Each check renders a
 * record through the Tooltip helper. The helper returns the main stat-block text and flattens the
 * separately collected effect lines into one string that tests search with Contains.
 */
using System;
using System.Linq;
using System.Text;
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using static Tests.GameData.Records;

namespace Tests.GameData
{
	public class TooltipTests
	{
		/// <summary>
		/// The stat block of an attack record as an item shows it, and the effects it lists.
		/// </summary>
		private static string Tooltip(Guid attack, GameObject owner, out string effects, bool isWeapon = false)
		{
			// A fresh collector is used for each call, so effects from an earlier tooltip never
			// leak into the next one.
			var stringEffects = new StringEffects();
			string text = Get<AttackBaseGameData>(attack).GetString(null, null, isWeapon, owner, stringEffects, null, StatBlockUtils.StringKeyColors.Default);
			// Flattens the per-target lists into entries of the form "[Target] text", joined by "
			// | ". For example, a pull against enemies becomes "[Enemy] Pull 2 m".
			effects = string.Join(" | ", stringEffects.Effects.SelectMany(e => e.Value.Select(v => "[" + e.Key + "] " + v.Effect)));
			return text;
		}

		[Fact]
		public void StatBlocksWordPushBouncesRangeAndEachAttackKind()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			string effects;

			Tooltip(Pull, player, out effects);
			Assert.Contains("[Enemy] Pull 2 m", effects);
			string pushShot = Tooltip(PushShot, player, out effects);
			Assert.Contains("Push 2 m", effects);
			Assert.Contains("Range[-]: 5 m", pushShot);
			// A short-reach attack prints no Range line at all, rather than printing a zero range.
			Assert.DoesNotContain("Range", Tooltip(ShortReach, player, out effects));
			// The bounce wording follows the count: 2 gives "bounces", 1 gives "bounce", and
			// seeking ricochets add "to enemies".
			Assert.Contains("Area:[-] Targets Hostile + 2 bounces", Tooltip(Ricochet, player, out effects));
			Assert.Contains("Area:[-] Targets Hostile + 1 bounce to enemies", Tooltip(SeekingRicochet, player, out effects));
			Assert.Contains("Beam duration[-] 4 sec", Tooltip(SearingBeam, player, out effects));
			Assert.Contains("[Targets in the beam]", effects);
			string pistol = Tooltip(PistolShot, player, out effects);
			// A reloading attack shows a Reload line in place of Recovery.
			Assert.Contains("Reload[-]: ", pistol);
			Assert.DoesNotContain("Recovery", pistol);

			// Damage renders as a linked value followed by a linked damage-type sprite, and the
			// link text carries the bounce percentage even when it is +0%.
			Assert.Equal("<link=\"neutralvalue://7, +0% Bounce\">7</link><link=\"neutralvalue://Pierce\"><sprite name=\"CS_Pierce\" tint=1></link>", Get<AttackBaseGameData>(PushShot).DamageData.GetString(null));
			Assert.StartsWith("<link=\"neutralvalue://10, +0% Bounce\">10</link>-<link=\"neutralvalue://20, +0% Bounce\">20</link>", Get<AttackBaseGameData>(PiercingThrust).DamageData.GetString(null));

			var stringEffects = new StringEffects();
			Get<AttackLowestDefenseAbilityGameData>(FindTheGap).GetAdditionalEffects(new StringBuilder(), null, player, stringEffects, StatusEffectFormatMode.Tooltip);
			Assert.Equal("Targets the lower of Deflection and Reflex", stringEffects.Effects["Self"].Single().Effect);
		}

		[Fact]
		public void AWeaponStatBlockShowsOnlyTheFirstEffectOfItsTarget()
		{
			MainScene scene = MainScene.Build();
			string effects;
			string pushShot = Tooltip(PushShot, scene.PlayerCharacter, out effects, true);
			// Single fails when there are zero Effect lines or several, so this also checks that
			// the weapon layout writes exactly one.
			string effectLine = pushShot.Split('\n').Single(line => line.StartsWith("[C8B68F]Effect[-]: "));
			Assert.EndsWith("<sprite name=\"CS_Pierce\" tint=1></link>", effectLine.TrimEnd());
			// In the weapon layout, Push is kept out of the Effect line but still shows in the
			// collected effects.
			Assert.DoesNotContain("Push", effectLine);
			Assert.Contains("[Enemy] Push 2 m", effects);
		}
	}
}
