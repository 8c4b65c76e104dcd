/*
 * Tests StatusEffectManager itself. The cases cover adding effects, merging and stacking them by
 * their data rules, clearing them and querying them. Further cases cover expiry by frames and time
 * jumps, relays of character events, a save/load round trip, the weighted random pick and the
 * debug text. Each test builds its own MainScene and works on the player's or the wolf's manager,
 * with effect data looked up by EffectsData key. Counters subscribed to the manager's events check
 * how often each event fires.
 */
using System;
using System.IO;
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.StatusEffects
{
	public class ManagerTests
	{
		[Fact]
		public void AddingAnEffectListsAndBundlesItAndRaisesEachEventOnce()
		{
			// ErrorLog gathers the errors logged inside the block so the test can assert at the
			// end that there were none.
			using (var log = new ErrorLog())
			{
				MainScene scene = MainScene.Build();
				StatusEffectManager manager = scene.PlayerStatusEffects;
				int added = 0, changed = 0;
				manager.OnAddStatusEffect.Subscribe((m, e) => added++);
				manager.OnStatusEffectsChanged.Subscribe(m => changed++);

				StatusEffectAddResult result = manager.AddNewEffect(Effect(Might), scene.PlayerAttack);

				Assert.Equal(StatusEffectAddResultType.Success, result.ResultType);
				Assert.Single(manager.StatusEffects);
				Assert.Single(manager.StatusEffectBundles);
				// One successful add raises OnAddStatusEffect and OnStatusEffectsChanged exactly
				// once each.
				Assert.Equal((1, 1), (added, changed));
				Assert.Equal(2f, manager.CalculateValueForStat(StatusEffectType.Might));
				// Empty effect data is rejected as Invalid and adds nothing.
				Assert.Equal(StatusEffectAddResultType.Invalid, manager.AddNewEffect(StatusEffectGameData.Empty, scene.PlayerAttack).ResultType);
				manager.AddNewEffect(Effect(PoisonWard), scene.PlayerAttack);
				// With PoisonWard held, Poisoned fails its requirement; OtherString names the
				// refused effect, and the count stays at two (Might and PoisonWard).
				StatusEffectAddResult refused = manager.AddNewEffect(Effect(Poisoned), scene.HostileAttack);
				Assert.Equal(StatusEffectAddResultType.FailedRequirement, refused.ResultType);
				Assert.Contains("Poisoned", refused.OtherString);
				Assert.Equal(2, manager.StatusEffects.Count);
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void ReApplyingMergesByTheDataRule()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			AttackBase attack = scene.PlayerAttack;

			StatusEffectInstance longer = manager.AddNewEffect(Effect(MightLonger), attack, 4f).StatusEffect;
			// A shorter reapply of MightLonger merges without shortening it: 4 stays 4. The
			// default-duration reapply then raises it to 10.
			Assert.Equal(StatusEffectAddResultType.Merged, manager.AddNewEffect(Effect(MightLonger), attack, 3f).ResultType);
			Assert.Equal(4f, longer.DurationLeft);
			manager.AddNewEffect(Effect(MightLonger), attack);
			Assert.Equal(10f, longer.DurationLeft);

			StatusEffectInstance added = manager.AddNewEffect(Effect(MightAddDuration), attack, 4f).StatusEffect;
			manager.AddNewEffect(Effect(MightAddDuration), attack);
			// MightAddDuration adds the default 10 to the 4 left: 4 + 10 = 14.
			Assert.Equal(14f, added.DurationLeft);

			StatusEffectAddResultType[] stacking = new StatusEffectAddResultType[4];
			for (int i = 0; i < 4; i++)
			{
				stacking[i] = manager.AddNewEffect(Effect(MightStack), attack).ResultType;
			}
			// The fourth MightStack is refused as StackTooHigh after one add and two stacks.
			Assert.Equal(new[] { StatusEffectAddResultType.Success, StatusEffectAddResultType.Stacked, StatusEffectAddResultType.Stacked, StatusEffectAddResultType.StackTooHigh }, stacking);
			// The list holds one entry per stack head: MightLonger, MightAddDuration and the
			// MightStack head. CountStatusEffects counts all three MightStack members, while
			// GetStacksOfSimilarEffect reports 1.
			Assert.Equal(3, manager.StatusEffects.Count);
			Assert.Equal(3, manager.CountStatusEffects(Effect(MightStack)));
			Assert.Equal(1, manager.GetStacksOfSimilarEffect(Effect(MightStack)));

			StatusEffectManager wolf = scene.HostileStatusEffects;
			StatusEffectInstance first = wolf.AddNewEffect(Effect(MightStack), attack).StatusEffect;
			StatusEffectInstance longest = wolf.AddNewEffect(Effect(MightStack), attack, 15f).StatusEffect;
			// On the wolf the 15-second add becomes the head and the earlier instance moves into
			// its StackedEffects.
			Assert.Same(longest, Assert.Single(wolf.StatusEffects));
			Assert.Same(first, Assert.Single(longest.StackedEffects));
		}

		[Fact]
		public void AddDurationHonoursAnOverriddenDuration()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			StatusEffectInstance existing = manager.AddNewEffect(Effect(MightAddDuration), scene.PlayerAttack, 4f).StatusEffect;

			manager.AddNewEffect(Effect(MightAddDuration), scene.PlayerAttack, 20f);

			// The added time is the overridden 20, not the default: 4 + 20 = 24.
			Assert.Equal(24f, existing.DurationLeft);
		}

		[Fact]
		public void ClearingTheHeadOfAStackPromotesTheNextAndClearingAllRaisesOneEvent()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			int cleared = 0;
			manager.OnClearStatusEffect.Subscribe((m, e) => cleared++);
			Assert.True(manager.ClearStatusEffectsByType(StatusEffectType.Might));
			for (int i = 0; i < 3; i++)
			{
				manager.AddNewEffect(Effect(MightStack), scene.PlayerAttack);
			}
			StatusEffectInstance head = manager.StatusEffects[0];
			StatusEffectInstance next = head.StackedEffects[0];

			// Clearing only the head promotes the first stacked effect, which keeps the remaining
			// two, and raises no OnClearStatusEffect.
			manager.ClearStatusEffect(head);

			Assert.Same(next, Assert.Single(manager.StatusEffects));
			Assert.Equal(2, next.StackCount);
			Assert.Equal(0, cleared);
			// No effect here came from the wolf's attack, so clearing by that origin reports
			// false.
			Assert.False(manager.ClearStatusEffectsByOrigin(scene.HostileAttack));
			// With these flags the whole remaining stack goes at once, the bundle list empties and
			// the clear event fires exactly once.
			manager.ClearStatusEffect(next, false, true);
			Assert.Empty(manager.StatusEffects);
			Assert.Empty(manager.StatusEffectBundles);
			Assert.Equal(1, cleared);
		}

		[Fact]
		public void AStrongerAfflictionReplacesAWeakerOneOfItsType()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			StatusEffectInstance weak = manager.AddNewEffect(Effect(Weak1), scene.HostileAttack).StatusEffect;

			StatusEffectInstance stronger = manager.AddNewEffect(Effect(Weak2), scene.HostileAttack).StatusEffect;
			manager.AddNewEffect(Effect(Weak2), scene.HostileAttack);

			// The first Weak2 destroys Weak1, and the second Weak2 is added beside it, so the two
			// Weak2 instances alone make up the Might total of -6.
			Assert.True(weak.Destroyed);
			Assert.Equal(2, manager.StatusEffects.Count);
			Assert.Contains(stronger, manager.StatusEffects);
			Assert.Equal(-6f, manager.CalculateValueForStat(StatusEffectType.Might));
		}

		[Fact]
		public void QueriesCountStacksAndSkipEffectsNotYetApplied()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			for (int i = 0; i < 3; i++)
			{
				manager.AddNewEffect(Effect(MightStack), scene.PlayerAttack);
			}
			StatusEffectInstance pending = manager.AddNewEffect(Effect(MightAtEnd), scene.PlayerAttack).StatusEffect;

			// The pending MightAtEnd instance is left out of the count and of HasStatusEffect.
			// FindStatusEffect still reaches it by its unique ID.
			Assert.Equal(3, manager.CountStatusEffects(StatusEffectType.Might));
			Assert.True(manager.HasStatusEffectByType(StatusEffectType.Might));
			Assert.False(manager.HasStatusEffect(Effect(MightAtEnd)));
			Assert.Same(manager.StatusEffects[0], manager.FindFirstStatusEffectByType(StatusEffectType.Might));
			Assert.Same(pending, manager.FindStatusEffect(pending.GetUniqueID()));
		}

		[Fact]
		public void FramesRunAnEffectOutAndATimeJumpDoesTheSame()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			int cleared = 0;
			manager.OnClearStatusEffect.Subscribe((m, e) => cleared++);
			manager.AddNewEffect(Effect(Might), scene.PlayerAttack);

			// 285 frames leave Might in place and 30 more run it out, which raises the clear event
			// once.
			scene.Run(285);
			Assert.Single(manager.StatusEffects);
			scene.Run(30);
			Assert.Empty(manager.StatusEffects);
			Assert.Equal(1, cleared);

			manager.AddNewEffect(Effect(Might), scene.PlayerAttack);
			// A travel time jump of 240 ends the effect just as frames do.
			WorldTime.Instance.AdvanceTime(new GameTimeInterval(240), WorldTimeJumpType.Travel);
			Assert.Empty(manager.StatusEffects);
		}

		[Fact]
		public void CharacterEventsReachTheEffects()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager manager = scene.PlayerStatusEffects;
			manager.AddNewEffect(Effect(CombatOnly), scene.PlayerAttack);
			manager.AddNewEffect(Effect(Bleed), scene.HostileAttack);
			StatusEffectInstance lasting = manager.AddNewEffect(Effect(Lasting), scene.PlayerAttack).StatusEffect;

			GameState.InCombat = true;
			// Starting and ending combat clears CombatOnly and Bleed, and only Lasting survives.
			GameState.InCombat = false;
			Assert.Same(lasting, Assert.Single(manager.StatusEffects));

			StatusEffectManager wolf = scene.HostileStatusEffects;
			StatusEffectInstance wolfLasting = wolf.AddNewEffect(Effect(Lasting), scene.PlayerAttack).StatusEffect;
			wolf.AddNewEffect(Effect(Bleed), scene.PlayerAttack);
			wolf.AddNewEffect(Effect(Might), scene.PlayerAttack);
			// The wolf's death clears Bleed and Might and again leaves only Lasting.
			scene.Hostile.GetComponent<Health>().Kill(scene.PlayerCharacter);
			Assert.Same(wolfLasting, Assert.Single(wolf.StatusEffects));
		}

		[Fact]
		public void TheWolfsCombatOnlyStrikeWaitsForCombatAndItsEffectEndsWithIt()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GenericAbility taunt = scene.Hostile.GetComponent<CharacterStats>().FindAbilityInstance(Get<GenericAbilityGameData>(TauntingStrike));
			Assert.False(taunt.Ready);
			// The strike is not Ready outside combat; this position, together with combat
			// starting, makes it Ready.
			scene.Hostile.transform.position = new Vector3(0.4f, 0f, 0f);
			GameState.InCombat = true;
			Assert.True(taunt.Ready);
			taunt.Attack.Enter(scene.PlayerCharacter);
			// Enter then HitFrame runs the attack to its hit, which puts the taunt effect on the
			// player with an origin chain leading back to the ability.
			taunt.Attack.HitFrame();
			StatusEffectInstance taunted = Assert.Single(scene.PlayerStatusEffects.StatusEffects);
			Assert.Same(taunt, taunted.Origin.GetOriginOfType<GenericAbility>());
			GameState.InCombat = false;
			// Ending combat removes the taunt effect with it.
			Assert.Empty(scene.PlayerStatusEffects.StatusEffects);
		}

		[Fact]
		public void DestroyingTheManagerStopsTheRelay()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager manager = scene.PlayerStatusEffects;
			manager.AddNewEffect(Effect(CombatOnly), scene.PlayerAttack);

			UnityEngine.Object.Destroy(manager);
			// Unity's Destroy takes effect at the end of a frame, so one frame is run before
			// combat is toggled.
			scene.Run(1);
			GameState.InCombat = true;
			GameState.InCombat = false;

			// The destroyed manager no longer hears combat ending, so the CombatOnly effect stays.
			Assert.Single(manager.StatusEffects);
		}

		[Fact]
		public void SaveWritesHeadsThenStacksAndLoadRebuildsThem()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			manager.AddNewEffect(Effect(MightStack), scene.PlayerAttack);
			manager.AddNewEffect(Effect(MightStack), scene.PlayerAttack);
			var stream = new MemoryStream();
			// PreSave is called before Save, as the game does.
			manager.PreSave();
			manager.Save(new BinaryWriter(stream));

			StatusEffectManager loaded = scene.HostileStatusEffects;
			stream.Position = 0;
			// The player's save is loaded into the wolf's manager; the stream must be read to its
			// end.
			loaded.Load(new BinaryReader(stream), StatusEffectManager.SaveVersion);
			Assert.Equal(stream.Length, stream.Position);
			foreach (StatusEffectInstance effect in loaded.StatusEffects)
			{
				// Each effect's PostLoad runs before the manager's, which then rebuilds the one
				// stack of two and its bundle.
				effect.PostLoad();
			}
			loaded.PostLoad();

			StatusEffectInstance head = Assert.Single(loaded.StatusEffects);
			Assert.Equal(2, head.StackCount);
			Assert.Single(loaded.StatusEffectBundles);
			stream.Position = 0;
			// Loading with version 3 throws, and the message names the version.
			Exception error = Assert.Throws<Exception>(() => loaded.Load(new BinaryReader(stream), 3));
			Assert.Equal("Invalid version number 3 passed into StatusEffectManager.", error.Message);
		}

		[Fact]
		public void TheWeightedPickFollowsTheRoll()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			StatusEffectInstance[] effects = new StatusEffectInstance[3];
			float[] values = { 2f, 3f, 5f };
			for (int i = 0; i < 3; i++)
			{
				effects[i] = manager.AddNewEffectWithValueOverride(Effect(Might), scene.PlayerAttack, values[i]).StatusEffect;
			}

			// The values total 2 + 3 + 5 = 10. A 0.6 roll lands near 6, past the first two (5),
			// and picks the third. A 0.15 roll lands near 1.5, inside the first 2, and picks the
			// first.
			Assert.Same(effects[2], PickWithRoll(manager, 0.6f));
			Assert.Same(effects[0], PickWithRoll(manager, 0.15f));
			// No effect modifies Dexterity, so the pick returns null.
			Assert.Null(manager.GetRandomEffectWithStatMod(StatusEffectType.Dexterity, null));
		}

		/// <summary>
		/// Seeds the engine's generator so that the pick's roll over the total of 10 lands just
		/// above roll * 10.
		/// </summary>
		private static StatusEffectInstance PickWithRoll(StatusEffectManager manager, float roll)
		{
			for (int seed = 0; ; seed++)
			{
				// The seed is found as in HitWithRoll and then reset so the pick's own draw gets
				// that value.
				UnityEngine.Random.InitState(seed);
				float value = UnityEngine.Random.value;
				if (value >= roll && value < roll + 0.05f)
				{
					UnityEngine.Random.InitState(seed);
					return manager.GetRandomEffectWithStatMod(StatusEffectType.Might, null);
				}
			}
		}

		[Fact]
		public void DebugTextShowsChildrenUnderTheirParentAndGuidsFindTargetAndOrigin()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager manager = scene.PlayerStatusEffects;
			StatusEffectInstance parent = manager.AddNewEffect(Effect(Parent), scene.PlayerAttack).StatusEffect;

			string text = manager.DebugDisplay();

			// Adding Parent also adds a child effect, so two instances are listed.
			Assert.Equal(2, manager.StatusEffects.Count);
			// The debug text ends each of its two lines with a newline, so splitting gives one
			// extra empty piece.
			Assert.Equal(2, text.Split('\n').Length - 1);
			Assert.EndsWith("     .", text);
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			// Both GUID lookups resolve through the static registry to the same objects that
			// issued the IDs.
			Assert.Same(stats, StatusEffectManager.GetEffectTargetByGuid(stats.GetUniqueID()));
			Assert.Same(parent, StatusEffectManager.GetEffectOriginByGuid(parent.GetUniqueID()));
		}
	}
}
