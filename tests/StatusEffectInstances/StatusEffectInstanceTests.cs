/*
 * Exercises StatusEffectInstance on the player's StatusEffectManager in a freshly built scene. The
 * tests cover interval ticks, durations from triggers, hits and parents, values from triggers and
 * shields, and stacking and its limits. They also cover triggers from character events,
 * suspension, affliction strength, binary and JSON save and load, recovery from missing data,
 * icons and names, attacks, and looping visual effects. The Add helper puts a record's effect on
 * the player, optionally with an origin, and returns the live instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;
using static Tests.StatusEffectInstances.InstanceData;

namespace Tests.StatusEffectInstances
{
	public class StatusEffectInstanceTests
	{
		private readonly MainScene m_scene;
		private readonly StatusEffectManager m_effects;

		/// <summary>
		/// xUnit creates a new class instance for each test, so every test gets its own scene. One
		/// frame is run before the manager is read so that the scene has started.
		/// </summary>
		public StatusEffectInstanceTests()
		{
			m_scene = MainScene.Build();
			m_scene.Run(1);
			m_effects = m_scene.PlayerStatusEffects;
		}

		private StatusEffectInstance Add(string id, IStatusEffectOrigin origin = null)
		{
			// AddNewEffect returns a result wrapper, and this helper keeps only the instance it
			// created or stacked into.
			return m_effects.AddNewEffect(Effect(id), origin).StatusEffect;
		}

		[Fact]
		public void IntervalTicksApplyOnFirstUpdateThenPerIntervalAndAPartialFinalTick()
		{
			Health health = m_scene.PlayerCharacter.GetComponent<Health>();
			// Health starts at 10, so each change below can be read directly.
			health.SetCurrentHealth(10f);
			StatusEffectInstance regeneration = Add(Regeneration);
			// Even a 0.1 s update applies the first tick, taking health from 10 to 12.
			regeneration.OnUpdate(0.1f);
			Assert.Equal((1, 12f), (regeneration.IntervalTicks, health.CurrentHealth));
			// A further 5 s brings the tick count to 3, adding 2 health per tick for a total of
			// 16.
			regeneration.OnUpdate(5f);
			Assert.Equal((3, 16f), (regeneration.IntervalTicks, health.CurrentHealth));
			// A final 6 s adds 7 health. That is not a multiple of 2, so the last tick is a
			// partial one. The effect then ends and leaves the manager.
			regeneration.OnUpdate(6f);
			Assert.Equal(23f, health.CurrentHealth);
			Assert.True(regeneration.Destroyed);
			Assert.DoesNotContain(regeneration, m_effects.StatusEffects);
		}

		[Fact]
		public void AnEffectWithoutAnIntervalRecordNeverTicks()
		{
			StatusEffectInstance might = Add(MightSurge);
			StatusEffectInstance regeneration = Add(Regeneration);
			m_scene.Run(66);
			// After 66 frames, the effect without an interval still has 0 ticks, while
			// regeneration has reached 2.
			Assert.Equal((0, 2), (might.IntervalTicks, regeneration.IntervalTicks));
		}

		[Fact]
		public void DurationAddsTriggersAndBonusAndAChildIsCappedByItsParent()
		{
			StatusEffectInstance surge = Add(MightSurge);
			surge.OnTrigger();
			surge.OnTrigger();
			surge.AddBonusDuration(2f);
			// Two triggers and 2 s of bonus give a total of 18 s.
			Assert.Equal(18f, surge.TotalDuration);
			StatusEffectInstance child = Add(Parent12s).ChildEffects.Single();
			// The child's own duration is capped to its parent's 12 s, both at the base and in the
			// time left.
			Assert.Equal((12f, 12f), (child.BaseDuration, child.DurationLeft));
		}

		[Fact]
		public void CriticalAndGrazeHitsScaleTheDurationOfTheEffectTheyAdd()
		{
			// Both hit types add the same record, and its duration is scaled by the hit type: 15
			// is 1.5 times 10 for a critical hit, and 5 is 0.5 times 10 for a graze.
			foreach ((HitType hit, float duration) in new[] { (HitType.Crit, 15f), (HitType.Graze, 5f) })
			{
				var damage = new DamageInfo(m_scene.PlayerCharacter, 3f) { Attacker = m_scene.Hostile, HitType = hit };
				StatusEffectInstance surge = m_effects.CreateNewStatusEffect(Effect(MightSurge));
				// The damage info is applied before AddEffect, so the scale is already in place
				// when the effect is added.
				StatusEffectUtility.SetupStatusEffectWithDamageInfo(surge, damage);
				m_effects.AddEffect(surge, damage);
				Assert.Equal(duration, surge.TotalDuration);
			}
		}

		[Fact]
		public void ValueAddsTriggerBonusesAndShieldCapacityIsReducedByWhatItAbsorbed()
		{
			StatusEffectInstance surge = Add(MightSurge);
			for (int i = 0; i < 3; i++)
			{
				surge.OnTrigger();
			}
			// After three triggers the value is 25.
			Assert.Equal(25f, surge.Value);
			StatusEffectInstance shield = Add(DamageShield);
			// The shield has absorbed 20, so its value of 30 means the remaining capacity after
			// that absorption, which puts the capacity at 50.
			shield.GeneralTracker = 20f;
			Assert.Equal(30f, shield.Value);
			StatusEffectInstance focus = Add(FocusGain);
			focus.OnTrigger();
			focus.OnTrigger();
			// Triggers multiply rather than add: 1.5 times 1.2 times 1.2 gives 1.5 times 1.44.
			Assert.Equal(1.5f * 1.44f, focus.Value, 4);
		}

		[Fact]
		public void AMultiplicativeStackCountsTheHeadsTriggerBonusOnce()
		{
			StatusEffectInstance head = Add(FocusGain);
			// A second copy stacks onto the head instead of being added separately.
			Assert.Equal(StatusEffectAddResultType.Stacked, m_effects.AddNewEffect(Effect(FocusGain)).ResultType);
			head.OnTrigger();
			// One trigger on a stack of two gives 2 times 1.2, so the trigger bonus counts once
			// for the whole stack, not once per member.
			Assert.Equal(2f * 1.2f, head.Value, 4);
		}

		[Fact]
		public void TheCharactersEventsTriggerEffectsUpToTheirMaximum()
		{
			Health health = m_scene.PlayerCharacter.GetComponent<Health>();
			StatusEffectInstance ward = Add(FragileWard);
			StatusEffectInstance lastStand = Add(LastStand);
			health.OnDamaged.Trigger(m_scene.PlayerCharacter, new CombatEventArgs(m_scene.Hostile, m_scene.PlayerCharacter));
			Assert.False(ward.Destroyed);
			// The second damage event reaches the ward's trigger limit and destroys it.
			health.OnDamaged.Trigger(m_scene.PlayerCharacter, new CombatEventArgs(m_scene.Hostile, m_scene.PlayerCharacter));
			Assert.True(ward.Destroyed);
			Assert.Equal(0f, lastStand.Value);
			// Damage that takes health from 60% to 40% sets LastStand's value to 1. Healing back
			// up to 45% does not clear it.
			HealthChange(0.6f, 0.4f, health.OnDamaged);
			Assert.Equal(1f, lastStand.Value);
			HealthChange(0.4f, 0.45f, health.OnHealed);
			Assert.Equal(1f, lastStand.Value);
		}

		private void HealthChange(float from, float to, OnyxEvent<GameObject, CombatEventArgs> healthEvent)
		{
			Health health = m_scene.PlayerCharacter.GetComponent<Health>();
			// TargetOriginalHealth carries the health before the change, and the current health is
			// then set to the value after it. Handlers can compare the two fractions.
			var damage = new DamageInfo(m_scene.PlayerCharacter, 0f) { TargetOriginalHealth = from * health.MaxHealth };
			health.SetCurrentHealth(to * health.MaxHealth);
			healthEvent.Trigger(m_scene.PlayerCharacter, new CombatEventArgs(m_scene.Hostile, m_scene.PlayerCharacter) { Damage = damage });
		}

		[Fact]
		public void SuspensionNestsClearsTheEffectAndFreezesItsTime()
		{
			StatusEffectInstance surge = Add(MightSurge);
			surge.OnUpdate(1f);
			surge.Suspend();
			// Suspension nests: two Suspend calls and one Unsuspend leave the effect still
			// suspended and not applied.
			surge.Suspend();
			surge.Unsuspend();
			surge.OnUpdate(3f);
			// The 3 s update while suspended does not advance TimeActive, which stays at 1.
			Assert.Equal((true, false, 1f), (surge.IsSuspended, surge.IsApplied, surge.TimeActive));
			surge.Unsuspend();
			Assert.Equal((false, true), (surge.IsSuspended, surge.IsApplied));
		}

		[Fact]
		public void StackingStopsAtTheMaximumQuantity()
		{
			StatusEffectInstance head = Add(StackingBleed);
			Assert.Equal(StatusEffectAddResultType.Stacked, m_effects.AddNewEffect(Effect(StackingBleed)).ResultType);
			Assert.Equal(StatusEffectAddResultType.Stacked, m_effects.AddNewEffect(Effect(StackingBleed)).ResultType);
			// After three instances the stack is full, so StackEffect refuses a fourth and returns
			// false.
			Assert.False(head.StackEffect(m_effects.CreateNewStatusEffect(Effect(StackingBleed))));
			Assert.Equal(3, head.StackCount);
			Assert.True(head.ShouldStack);
		}

		[Fact]
		public void AnEntryTakenOverByANewStackHeadCanStillBeRemoved()
		{
			StatusEffectInstance first = Add(StackingBleed);
			StatusEffectInstance second = Add(StackingBleed);
			// An instance with the longer 20 s duration becomes the head and takes over the two
			// earlier entries as its stacked effects.
			StatusEffectInstance longer = m_effects.AddNewEffect(Effect(StackingBleed), null, 20f).StatusEffect;
			Assert.Equal(new[] { first, second }, longer.StackedEffects);
			// An entry that has been taken over still removes itself from the new head's list.
			second.Remove();
			Assert.Equal(new[] { first }, longer.StackedEffects);
		}

		[Fact]
		public void AfflictionStrengthChangesReplaceTheInstanceWithinTheLevels()
		{
			StatusEffectInstance poison = Add(Poison1);
			Assert.Equal(1, poison.GetAfflictionStrength());
			// Lowering strength from 1 to 0 destroys this instance and puts the weakest affliction
			// level in its place.
			Assert.Equal(0, poison.AdjustAfflictionStrength(-1));
			Assert.True(poison.Destroyed);
			StatusEffectInstance weakest = m_effects.StatusEffects.Single(e => e.IsAffliction);
			// The weakest level stays at 0 when lowered, and it leaves the manager.
			Assert.Equal((0, 0), (weakest.GetAfflictionStrength(), weakest.AdjustAfflictionStrength(-1)));
			Assert.DoesNotContain(m_effects.StatusEffects, e => e.IsAffliction);
			// Raising by 5 stops at level 2, the highest level.
			Assert.Equal(2, Add(Poison1).AdjustAfflictionStrength(5));
		}

		[Fact]
		public void SaveAndLoadKeepTheFieldsOfEachVersion()
		{
			StatusEffectInstance surge = Add(MightSurge);
			surge.OnTrigger();
			surge.AddBonusDuration(2f);
			StatusEffectInstance stacked = Add(StackingBleed);
			Add(StackingBleed);
			byte[] surgeBytes = Save(surge);
			StatusEffectInstance loaded = Load(surgeBytes, StatusEffectInstance.SaveVersion);
			Assert.Equal(Json(surge), Json(loaded));
			loaded.PostLoad();
			Assert.Equal((surge.TotalDuration, surge.Value), (loaded.TotalDuration, loaded.Value));
			byte[] stackedBytes = Save(stacked.StackedEffects[0]);
			// Loading the data as version 1 leaves StackedParentID empty. The current version
			// restores the head's unique id.
			Assert.Equal((stacked.GetUniqueID(), Guid.Empty), (Load(stackedBytes, StatusEffectInstance.SaveVersion).StackedParentID, Load(stackedBytes, 1).StackedParentID));
			Exception error = Assert.ThrowsAny<Exception>(() => Load(surgeBytes, 5));
			// A version number that is not handled throws, with this exact message.
			Assert.Equal("Invalid version number 5 passed into StatusEffectInstance.", error.Message);
		}

		private static byte[] Save(StatusEffectInstance instance)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			// PreSave runs before Save, and the writer is flushed so that every byte is in the
			// stream before ToArray.
			instance.PreSave();
			instance.Save(writer);
			writer.Flush();
			return stream.ToArray();
		}

		private static StatusEffectInstance Load(byte[] bytes, int version)
		{
			var instance = new StatusEffectInstance();
			instance.Load(new BinaryReader(new MemoryStream(bytes)), version);
			return instance;
		}

		private static string Json(StatusEffectInstance instance)
		{
			var json = new StringBuilder();
			instance.SaveJson(json);
			return json.ToString();
		}

		[Fact]
		public void AnInstanceWhoseDataDidNotLoadLeavesItsManagerQuietly()
		{
			StatusEffectInstance surge = Add(MightSurge);
			surge.PreSave();
			int clears = 0;
			m_effects.OnClearStatusEffect.Subscribe((manager, effect) => clears++);
			using (var log = new ErrorLog())
			{
				// The data is replaced after PreSave, so PostLoad finds no usable record.
				surge.GameData = StatusEffectGameData.Empty;
				surge.PostLoad();
				Assert.Empty(log.Errors);
			}
			Assert.DoesNotContain(surge, m_effects.StatusEffects);
			// The instance leaves the manager without logging an error and without raising the
			// clear event.
			Assert.Equal(0, clears);
		}

		[Fact]
		public void IconNameAndVisibilityComeFromTheTypeAndTheOrigin()
		{
			StatusEffectInstance concentration = Add(Concentration);
			Assert.Equal("ICO_status_concentration", concentration.GetSpriteIcon().SpriteName);
			// A record with no name text returns the placeholder name rather than an empty string.
			Assert.Equal("*StatusEffectNameError*", concentration.GetName(Gender.Neuter));
			var circlet = new Equippable { ItemData = Get<EquippableGameData>(Circlet) };
			m_scene.PlayerCharacter.GetComponent<Equipment>().Equip(circlet);
			StatusEffectInstance fromCirclet = Add(MightBonus, circlet);
			// An effect that comes from equipped gear is hidden in the default UI and takes the
			// item's name.
			Assert.False(fromCirclet.GetShowInUI(StatusEffectFormatMode.Default, false));
			Assert.Equal("Circlet", fromCirclet.GetName(Gender.Neuter));
		}

		[Fact]
		public void AFireAttackEffectResolvesItsAttackOnTheTarget()
		{
			GenericAbility ability = m_scene.PlayerCharacter.GetComponent<AbilityList>().AddAbility(Get<GenericAbilityGameData>(ActiveAbility), AbilitySource.Ability);
			// The hostile is placed 0.8 m from the player so that the attack can reach it.
			m_scene.Hostile.transform.position = new Vector3(0.8f, 0f, 0f);
			DamageInfo attacked = null;
			m_scene.Hostile.GetComponent<Health>().OnAttacked.Subscribe((wolf, args) => attacked = args.Damage);
			StatusEffectInstance retaliation = Add(Retaliation, ability);
			retaliation.PerformAttack(m_scene.Hostile);
			// The resolved attack names the retaliation instance as its origin and the player as
			// the attacker.
			Assert.Same(retaliation, attacked.Attack.Origin);
			Assert.Same(m_scene.PlayerCharacter, attacked.Attacker);
		}

		[Fact]
		public void LoopingVisualEffectsFollowTheEffect()
		{
			StatusEffectInstance glow = Add(Glow);
			glow.RestartVisualEffects();
			// A frame is run before the visual effect child appears under the player, and another
			// frame after Remove before it is gone.
			m_scene.Run(1);
			Assert.Equal(1, Children("fx_instance_glow"));
			glow.Remove();
			m_scene.Run(1);
			Assert.Equal(0, Children("fx_instance_glow"));
		}

		private int Children(string name)
		{
			Transform player = m_scene.PlayerCharacter.transform;
			// Only direct children whose name matches exactly are counted.
			return Enumerable.Range(0, player.childCount).Count(i => player.GetChild(i).name == name);
		}
	}
}
