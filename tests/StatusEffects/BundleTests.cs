/*
 * Checks how StatusEffectManager groups effects into StatusEffectBundles, and how a bundle reports
 * its name, its duration and its tooltip. Effects share a bundle when they have the same origin
 * and the same BundleId. The tests read the manager's bundle list, which follows the order of
 * adding, and compare the exact strings a bundle builds from its effects.
 */
using System.Linq;
using Game;
using Game.GameData;
using Host;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.StatusEffects
{
	public class BundleTests
	{
		/// <summary>
		/// BundleId is set between CreateNewStatusEffect and AddEffect, so it is already in place
		/// when the manager files the instance into a bundle.
		/// </summary>
		private static StatusEffectInstance AddWithBundleId(StatusEffectManager manager, StatusEffectGameData data, IStatusEffectOrigin origin, int bundleId)
		{
			StatusEffectInstance instance = manager.CreateNewStatusEffect(data);
			instance.BundleId = bundleId;
			manager.AddEffect(instance, origin);
			return instance;
		}

		[Fact]
		public void EffectsOfOneOriginShareABundleUnlessTheirBundleIdsDiffer()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;

			// Might and Lasting share an origin and id 1, so they form one bundle. Concentration
			// with id 2, and Might from the hostile's attack with id 1, each open a new bundle,
			// giving 3.
			StatusEffectInstance first = AddWithBundleId(manager, Effect(Might), scene.PlayerAttack, 1);
			AddWithBundleId(manager, Effect(Lasting), scene.PlayerAttack, 1);
			Assert.Single(manager.StatusEffectBundles);
			AddWithBundleId(manager, Effect(Concentration), scene.PlayerAttack, 2);
			AddWithBundleId(manager, Effect(Might), scene.HostileAttack, 1);
			Assert.Equal(3, manager.StatusEffectBundles.Count);
			Assert.Same(manager.StatusEffectBundles[0], first.Bundle);

			// Clearing first leaves its bundle in place because Lasting is still in it. Clearing
			// everything from the hostile's attack drops that bundle, leaving 2.
			manager.ClearStatusEffect(first);
			Assert.Equal(3, manager.StatusEffectBundles.Count);
			manager.ClearStatusEffectsByOrigin(scene.HostileAttack);
			Assert.Equal(2, manager.StatusEffectBundles.Count);
		}

		[Fact]
		public void ABundleFromAnItemIsNamedAfterTheItem()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			// DrillBlade is held as a string by another test scene and is turned into a Guid here.
			System.Guid[] items = { SpiritBlade, ParryingDagger, FieldRation, new System.Guid(Tests.CharacterStatsJobs.StatsScene.DrillBlade), Buckler };
			foreach (System.Guid item in items)
			{
				manager.AddNewEffect(Effect(Concentration), ItemManager.Allocate(Get<ItemGameData>(item)));
			}
			string[] names = { "Spirit Blade", "Parrying Dagger", "Field Ration", "Drill Blade", "Buckler" };
			// Each bundle takes its item's display name plus " (Concentrating)", in the order the
			// items were added.
			Assert.Equal(names.Select(name => name + " (Concentrating)"), manager.StatusEffectBundles.Select(bundle => bundle.GetName(Gender.Neuter, false)));
		}

		[Fact]
		public void ABundlesListNamesTheStatsAndEventsOfItsEffects()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			manager.AddNewEffect(Effect(Might), scene.PlayerAttack);
			manager.AddNewEffect(Effect(LuckyCharm), scene.PlayerAttack);
			string list = Assert.Single(manager.StatusEffectBundles).GetTooltipContent(scene.PlayerCharacter, false);
			// The tooltip joins the effects' texts with ", " and puts each effect's duration in
			// parentheses.
			Assert.Equal("+2 Might (10 sec), 25% chance: When damaged: +2 Might for 10 sec (60 sec)", list);
		}

		[Fact]
		public void ABundleNamesItsStackAndConcentrationAndTimesOnlySupplementalMembers()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			AttackBase strike = scene.PlayerCharacter.GetComponent<CharacterStats>().AddAbility(Get<GenericAbilityGameData>(RallyingStrike), AbilitySource.Ability).Attack;
			AttackBase bite = scene.Hostile.GetComponent<CharacterStats>().AddAbility(Get<GenericAbilityGameData>(VenomBite), AbilitySource.Ability).Attack;
			for (int i = 0; i < 3; i++)
			{
				manager.AddNewEffect(Effect(MightStack), strike);
			}
			StatusEffectBundle stack = Assert.Single(manager.StatusEffectBundles);
			// Three MightStack adds from one ability share a single bundle whose name carries the
			// count ×3, and its maximum duration left reads 0.
			Assert.Equal("Rallying Strike (×3)", stack.GetName(Gender.Neuter, false));
			Assert.Equal(0f, stack.GetMaxDurationLeft(StatusEffectFormatMode.Default, false));

			manager.AddNewEffect(Effect(BuildUpParent), bite);
			manager.AddNewEffect(Effect(Concentration), bite);
			StatusEffectBundle parent = manager.StatusEffectBundles[1];
			Assert.Equal(2, manager.StatusEffectBundles.Count);
			Assert.Equal("Venom Bite (Concentrating)", parent.GetName(Gender.Neuter, false));
			// BuildUpParent and Concentration from the bite form a second bundle, whose maximum
			// duration left reads 12.
			Assert.Equal(12f, parent.GetMaxDurationLeft(StatusEffectFormatMode.Default, false));

			// A bundle with no effects gives an empty name and returns "Empty" from ToString.
			var empty = new StatusEffectBundle();
			Assert.Equal(string.Empty, empty.GetName(Gender.Neuter));
			Assert.Equal("Empty", empty.ToString());
		}
	}
}
