/*
 * Checks what status effects do to a character when they are applied and what they undo when they
 * are cleared. Every test builds its own MainScene and adds effects through the player's or the
 * hostile's StatusEffectManager, with an attack, item or consumable as origin. It then reads the
 * character's Health, CharacterStats, Equipment, inventories, Mover, Animator or AI state. Where a
 * clear is tested, the StatusEffectInstance is taken from the add result and handed back to
 * ClearStatusEffect, and the assertions compare against values read before the add. Most tests run
 * one frame with scene.Run(1) before the first effect; the two duration tests add effects to a
 * scene that has not run.
 */
using System.Linq;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using Onyx;
using Tests.AI;
using UnityEngine;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.StatusEffects
{
	public class ApplyClearTests
	{
		[Fact]
		public void ATriggerReAppliesOnlyTheDifferenceOfTypesThatAskForIt()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			float max = health.MaxHealth;
			// Fixing current health at 20 makes the apply show as an exact jump to 30.
			health.SetCurrentHealth(20f);
			scene.PlayerStatusEffects.AddNewEffect(Effect(ToughnessSurge), scene.PlayerAttack);
			Assert.Equal(30f, health.CurrentHealth);

			// The player hits itself, so the trigger fires on the character that carries the
			// effect. The expected 34, and a maximum 15 above the starting one, show that the
			// trigger changed the health values again.
			EventTests.Hit(scene.PlayerCharacter, scene.PlayerCharacter, 1f);

			Assert.Equal(34f, health.CurrentHealth);
			Assert.Equal(max + 15f, health.MaxHealth);
			// Healing by 100 stops at the raised maximum, so the trigger's extra MaxHealth is
			// really in place and not only visible in current health.
			health.AddHealth((AdjustedValue)100f);
			Assert.Equal(max + 15f, health.CurrentHealth);
			// These static checks sort types by when they are re-applied: MaxHealth on triggers
			// but not on load, and Invisible on load but not on triggers.
			Assert.True(StatusEffectApplyClear.ShouldReApplyOnTriggers(StatusEffectType.MaxHealth));
			Assert.False(StatusEffectApplyClear.ShouldReApplyOnTriggers(StatusEffectType.Invisible));
			Assert.True(StatusEffectApplyClear.ShouldReApplyOnLoad(StatusEffectType.Invisible));
			Assert.False(StatusEffectApplyClear.ShouldReApplyOnLoad(StatusEffectType.MaxHealth));
		}

		[Fact]
		public void ClearingAHealthMultiplierOrConstitutionUndoesItsApply()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			float max = health.MaxHealth;
			// Starting at 80% leaves room below the maximum, so Vigor's gain in current health can
			// be seen and then measured on removal.
			health.SetCurrentHealth(max * 0.8f);

			StatusEffectInstance vigor = scene.PlayerStatusEffects.AddNewEffect(Effect(Vigor), scene.PlayerAttack).StatusEffect;
			Assert.True(health.CurrentHealth > max * 0.8f);
			scene.PlayerStatusEffects.ClearStatusEffect(vigor);
			// The last argument compares to three decimal places, since the float products of max
			// and 0.8 need not match exactly after an add and a remove.
			Assert.Equal(max * 0.8f, health.CurrentHealth, 3);

			StatusEffectInstance hardy = scene.PlayerStatusEffects.AddNewEffect(Effect(Hardy), scene.PlayerAttack).StatusEffect;
			// Hardy raises MaxHealth and keeps current health at 80% of the new maximum rather
			// than of the old one.
			Assert.Equal(health.MaxHealth * 0.8f, health.CurrentHealth, 3);
			Assert.True(health.MaxHealth > max);
			scene.PlayerStatusEffects.ClearStatusEffect(hardy);
			// After the clear, both the maximum and the 80% ratio are back. With a maximum of 100,
			// the test expects 80 before Hardy, 80% of the raised maximum while Hardy holds, and
			// 80 again afterwards.
			Assert.Equal(max, health.MaxHealth);
			Assert.Equal(max * 0.8f, health.CurrentHealth, 3);
		}

		[Fact]
		public void HealthEffectsHealCapReviveAndDestroy()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager player = scene.PlayerStatusEffects;
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			float max = health.MaxHealth;

			// Toughness raises the maximum, so current health can be set to max + 10 while it
			// holds. Clearing it caps current health back at the old maximum.
			StatusEffectInstance toughness = player.AddNewEffect(Effect(Toughness), scene.PlayerAttack).StatusEffect;
			health.SetCurrentHealth(max + 10f);
			player.ClearStatusEffect(toughness);
			Assert.Equal(max, health.CurrentHealth);
			toughness = player.AddNewEffect(Effect(Toughness), scene.PlayerAttack).StatusEffect;
			// When current health is already below the old maximum, clearing Toughness leaves it
			// where it was instead of taking the bonus away again.
			health.SetCurrentHealth(max - 10f);
			player.ClearStatusEffect(toughness);
			Assert.Equal(max - 10f, health.CurrentHealth);

			// A value override of 0 makes Mend heal nothing, while the data's own value heals 5,
			// taking max - 10 to max - 5.
			player.AddNewEffectWithValueOverride(Effect(Mend), scene.PlayerAttack, 0f);
			Assert.Equal(max - 10f, health.CurrentHealth);
			player.AddNewEffect(Effect(Mend), scene.PlayerAttack);
			Assert.Equal(max - 5f, health.CurrentHealth);

			// After a knock-out, SecondWind brings the player back to consciousness at exactly 11
			// health.
			health.KnockOut(scene.Hostile, null);
			Assert.True(health.IsUnconscious);
			player.AddNewEffect(Effect(SecondWind), scene.PlayerAttack);
			Assert.False(health.IsUnconscious);
			Assert.Equal(11f, health.CurrentHealth);

			Health wolf = scene.Hostile.GetComponent<Health>();
			int destroyed = 0;
			// The handler counts every OnCharacterDestroyed event raised from here on, so
			// destroyed shows which of the following effects actually removed the wolf.
			CharacterObjectManager.Instance.OnCharacterDestroyed.Subscribe(c => destroyed++);
			// With NeverGib set, the first Obliterate only kills the wolf. Neither it nor Shatter
			// raises the destroyed event; only the Obliterate added after Shatter raises it, once.
			wolf.NeverGib = true;
			scene.HostileStatusEffects.AddNewEffect(Effect(Obliterate), scene.PlayerAttack);
			Assert.True(wolf.IsDead);
			Assert.Equal(0, destroyed);
			scene.HostileStatusEffects.AddNewEffect(Effect(Shatter), scene.PlayerAttack);
			Assert.Equal(0, destroyed);
			scene.HostileStatusEffects.AddNewEffect(Effect(Obliterate), scene.PlayerAttack);
			Assert.Equal(1, destroyed);
		}

		/// <summary>
		/// No frame is run before the effects are added. In the next test Poisoned shows 10 seconds
		/// left without this adjustment, so VenomHaste adds 5 to Poisoned. It leaves Weak1, also
		/// from the hostile attack, and the player's Might at 10.
		/// </summary>
		[Fact]
		public void ADurationAdjustmentLengthensOnlyTheEffectsItsKeywordNames()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager player = scene.PlayerStatusEffects;
			StatusEffectInstance poisoned = player.AddNewEffect(Effect(Poisoned), scene.HostileAttack).StatusEffect;
			StatusEffectInstance weak = player.AddNewEffect(Effect(Weak1), scene.HostileAttack).StatusEffect;
			StatusEffectInstance might = player.AddNewEffect(Effect(Might), scene.PlayerAttack).StatusEffect;

			player.AddNewEffect(Effect(VenomHaste), scene.HostileAttack);

			Assert.Equal(15f, poisoned.DurationLeft);
			Assert.Equal(10f, weak.DurationLeft);
			Assert.Equal(10f, might.DurationLeft);
		}

		[Fact]
		public void DurationsStretchAndSuspendedEffectsWaitForTheirSuspender()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager player = scene.PlayerStatusEffects;
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			int dexterity = stats.Dexterity;
			StatusEffectInstance poisoned = player.AddNewEffect(Effect(Poisoned), scene.HostileAttack).StatusEffect;
			StatusEffectInstance might = player.AddNewEffect(Effect(Might), scene.PlayerAttack).StatusEffect;

			// LingeringBoon is added before StretchMight and is cleared right after the check, so
			// the Stasis steps run without it.
			StatusEffectInstance boon = player.AddNewEffect(Effect(LingeringBoon), scene.PlayerAttack).StatusEffect;
			player.AddNewEffect(Effect(StretchMight), scene.PlayerAttack);
			// StretchMight overrides only Might's duration: Might's total goes from its 10 seconds
			// to 22.5, while Poisoned keeps 10 seconds left.
			Assert.True(might.IsDurationOverridden);
			Assert.Equal((22.5f, 10f), (might.TotalDuration, poisoned.DurationLeft));
			player.ClearStatusEffect(boon);

			// Stasis suspends Poisoned but not Might. The suspended effect is not applied, so
			// Dexterity stays at the value read at the start.
			StatusEffectInstance stasis = player.AddNewEffect(Effect(Stasis), scene.PlayerAttack).StatusEffect;
			Assert.True(poisoned.IsSuspended && !poisoned.IsApplied);
			Assert.False(might.IsSuspended);
			Assert.Equal(dexterity, stats.Dexterity);
			// Sixty frames pass while Poisoned is suspended, and its TimeActive stays at 0, so
			// suspension also holds its clock.
			scene.Run(60);
			Assert.Equal(0f, poisoned.TimeActive);
			// Clearing Stasis applies Poisoned again, and only then does its 1-point Dexterity
			// loss appear.
			player.ClearStatusEffect(stasis);
			Assert.True(poisoned.IsApplied && !poisoned.IsSuspended);
			Assert.Equal(dexterity - 1, stats.Dexterity);
		}

		[Fact]
		public void SummonsAndSlotLimitsChangeWhatTheCharacterCarries()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager player = scene.PlayerStatusEffects;
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();
			QuickbarInventory quickbar = scene.PlayerCharacter.GetComponent<QuickbarInventory>();

			// A second SummonBlade replaces the first. The earlier instance is destroyed, and the
			// summoned SpiritBlade sits in the primary slot.
			StatusEffectInstance blade = player.AddNewEffect(Effect(SummonBlade), scene.PlayerAttack).StatusEffect;
			StatusEffectInstance second = player.AddNewEffect(Effect(SummonBlade), scene.PlayerAttack).StatusEffect;
			Assert.True(blade.Destroyed);
			Assert.Same(Get<WeaponGameData>(SpiritBlade), equipment.CurrentItems.PrimaryWeapon.ItemData);
			// The weapon belongs to the instance that is still active, so clearing that instance
			// empties the primary slot.
			player.ClearStatusEffect(second);
			Assert.Null(equipment.CurrentItems.PrimaryWeapon);

			// ConjureRations puts two items on the quickbar, and they are removed again when the
			// effect clears.
			StatusEffectInstance rations = player.AddNewEffect(Effect(ConjureRations), scene.PlayerAttack).StatusEffect;
			Assert.Equal(2, quickbar.ItemList.Count);
			player.ClearStatusEffect(rations);
			Assert.Empty(quickbar.ItemList);

			// With DeepPockets active, ConjureFullRations can place 6 items on the quickbar.
			StatusEffectInstance pockets = player.AddNewEffect(Effect(DeepPockets), scene.PlayerAttack).StatusEffect;
			player.AddNewEffect(Effect(ConjureFullRations), scene.PlayerAttack);
			Assert.Equal(6, quickbar.ItemList.Count);
			// Each item gets its list index as UiSlot, so every item has a distinct slot when the
			// limit shrinks.
			for (int i = 0; i < quickbar.ItemList.Count; i++)
			{
				quickbar.ItemList[i].UiSlot = i;
			}
			// Removing DeepPockets cuts the quickbar to 4 items, and the party inventory then
			// holds 3.
			player.ClearStatusEffect(pockets);
			Assert.Equal(4, quickbar.ItemList.Count);
			Assert.Equal(3, scene.PartyInventory.ItemList.Count);

			StatusEffectInstance hands = player.AddNewEffect(Effect(ExtraHands), scene.PlayerAttack).StatusEffect;
			// Weapon set 3 is selected only for the Equip call, and set 0 is selected again before
			// ExtraHands is cleared.
			equipment.CurrentItems.SelectedWeaponSet = 3;
			equipment.Equip(ItemManager.Allocate(Get<WeaponGameData>(SpiritBlade)) as Equippable);
			equipment.CurrentItems.SelectedWeaponSet = 0;
			// Clearing ExtraHands empties weapon set 3, and the party inventory grows from 3 to 4.
			player.ClearStatusEffect(hands);
			Assert.Null(equipment.CurrentItems.GetItemInSlot(EquipmentSlot.PrimaryWeapon, 3));
			Assert.Equal(4, scene.PartyInventory.ItemList.Count);

			equipment.Equip(ItemManager.Allocate(Get<WeaponGameData>(SpiritBlade)) as Equippable);
			equipment.Equip(ItemManager.Allocate(Get<WeaponGameData>(ParryingDagger)) as Equippable);
			// Clumsy empties the secondary slot but keeps the primary weapon, and the party
			// inventory reaches 5.
			player.AddNewEffect(Effect(Clumsy), scene.HostileAttack);
			Assert.Null(equipment.CurrentItems.SecondaryWeapon);
			Assert.NotNull(equipment.CurrentItems.PrimaryWeapon);
			Assert.Equal(5, scene.PartyInventory.ItemList.Count);
		}

		[Fact]
		public void ShieldFoodAndProficiencyEffectsTakeAwayOnlyWhatTheyName()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager player = scene.PlayerStatusEffects;
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();

			// ShieldBreaker removes the equipped Buckler from the secondary slot, and the party
			// inventory then holds 2 items.
			equipment.Equip(ItemManager.Allocate(Get<EquippableGameData>(Buckler)) as Equippable);
			player.AddNewEffect(Effect(ShieldBreaker), scene.HostileAttack);
			Assert.Null(equipment.CurrentItems.SecondaryWeapon);
			Assert.Equal(2, scene.PartyInventory.ItemList.Count);

			// The proficiency ability comes from the global references, and UnarmedTraining grants
			// it only while the effect lasts.
			GenericAbilityGameData unarmed = GlobalReferencesGameData.Instance.UnarmedProficiencyAbility;
			StatusEffectInstance training = player.AddNewEffect(Effect(UnarmedTraining), scene.PlayerAttack).StatusEffect;
			Assert.True(stats.HasAbility(unarmed));
			player.ClearStatusEffect(training);
			Assert.False(stats.HasAbility(unarmed));

			// The two Might instances differ only in origin: one comes from a food Consumable and
			// the other from an attack. Nausea destroys the food one and keeps the other.
			var meal = new Consumable { ItemData = Get<ItemGameData>(FieldRation), ConsumableType = ConsumableType.Food };
			StatusEffectInstance fed = player.AddNewEffect(Effect(Might), meal).StatusEffect;
			StatusEffectInstance might = player.AddNewEffect(Effect(Might), scene.PlayerAttack).StatusEffect;
			player.AddNewEffect(Effect(Nausea), scene.HostileAttack);
			Assert.True(fed.Destroyed);
			Assert.False(might.Destroyed);
		}

		[Fact]
		public void ControlAndMovementEffectsAreUndoneWhenTheyClear()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager player = scene.PlayerStatusEffects;
			Faction faction = scene.PlayerCharacter.GetComponent<Faction>();
			// The team is saved before Dominate, so after the clears Assert.Same can compare
			// against the very same object.
			TeamGameData team = faction.CurrentTeam;
			Mover mover = scene.PlayerCharacter.GetComponent<Mover>();
			Animator animator = scene.PlayerCharacter.GetComponent<Animator>();

			// All five effects are added first, and then every change is checked at once. The
			// character leaves player control, joins the hostile's team, turns invisible, has its
			// Mover frozen and forced to walk, and shows the fear status in the Animator.
			StatusEffectInstance dominate = player.AddNewEffect(Effect(Dominate), scene.HostileAttack).StatusEffect;
			StatusEffectInstance vanish = player.AddNewEffect(Effect(Vanish), scene.PlayerAttack).StatusEffect;
			StatusEffectInstance rooted = player.AddNewEffect(Effect(Rooted), scene.HostileAttack).StatusEffect;
			StatusEffectInstance hobbled = player.AddNewEffect(Effect(Hobbled), scene.HostileAttack).StatusEffect;
			StatusEffectInstance dread = player.AddNewEffect(Effect(Dread), scene.HostileAttack).StatusEffect;
			Assert.Equal(PartyMemberStatus.ActiveNotControllable, PartyManager.Instance.GetPartyMemberStatus(scene.PlayerCharacter));
			Assert.Same(scene.Hostile.GetComponent<Faction>().CurrentTeam, faction.CurrentTeam);
			Assert.True(scene.PlayerCharacter.GetComponent<CharacterStats>().IsInvisible());
			Assert.True(mover.Frozen && mover.ForceWalk);
			Assert.Equal((int)StatusEffectAnimType.Fear, animator.GetInteger(Animator.StringToHash("Status")));

			// Clearing each effect in the order it was added must bring back Active party status,
			// the saved team, visibility, an unfrozen Mover and the None animation state.
			foreach (StatusEffectInstance effect in new[] { dominate, vanish, rooted, hobbled, dread })
			{
				player.ClearStatusEffect(effect);
			}

			Assert.Equal(PartyMemberStatus.Active, PartyManager.Instance.GetPartyMemberStatus(scene.PlayerCharacter));
			Assert.Same(team, faction.CurrentTeam);
			Assert.False(scene.PlayerCharacter.GetComponent<CharacterStats>().IsInvisible());
			Assert.False(mover.Frozen || mover.ForceWalk);
			Assert.Equal((int)StatusEffectAnimType.None, animator.GetInteger(Animator.StringToHash("Status")));
		}

		[Fact]
		public void EngagementPushAndSpellcastingEffectsActWhenTheyStart()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			AIController ai = player.GetComponent<AIController>();
			AIController wolf = scene.Hostile.GetComponent<AIController>();
			// The wolf stands one unit along x, and the sword is equipped before the first frame.
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			AITest.Equip(player, AITest.SwordID);
			scene.Run(1);
			// Shove from the hostile's attack moves the player over 30 frames to x = -2, within
			// three decimal places.
			scene.PlayerStatusEffects.AddNewEffect(Effect(Shove), scene.HostileAttack);
			scene.Run(30);
			Assert.Equal(-2f, player.transform.position.x, 3);

			// The player is told to prepare an action against the hostile's faction, and frames
			// run until the wolf records being engaged. Scatter then empties both of the wolf's
			// EngagedBy and ThreatenedBy lists without a further frame.
			ai.BehaviorStack.PushBehavior(AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(scene.Hostile.GetComponent<Faction>(), false));
			Assert.True(AITest.RunUntil(scene, () => wolf.EngagedBy.Count > 0));
			scene.PlayerStatusEffects.AddNewEffect(Effect(Scatter), scene.HostileAttack);
			Assert.Empty(wolf.EngagedBy);
			Assert.Empty(wolf.ThreatenedBy);

			// The wolf is given Firebolt and a cast at the player. Two frames bring it into the
			// cast intro, and Silence on the wolf ends the intro at once.
			ActionParams castParams = AITest.Params<ActionParams>();
			CastAction cast = AITest.NewAction<CastAction>();
			cast.Init(scene.Hostile, player);
			cast.SetAbility(AITest.AddAbility(scene.Hostile, Firebolt));
			castParams.CurrentAction = cast;
			AITest.Push(scene.Hostile, AIBehaviorType.Cast, castParams);
			scene.Run(2);
			Assert.True(wolf.InCastIntro);
			scene.HostileStatusEffects.AddNewEffect(Effect(Silence), scene.PlayerAttack);
			Assert.False(wolf.InCastIntro);
		}

		[Fact]
		public void ResourceEffectsFillTheTraitsAndPoolsOfTheCharacter()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager player = scene.PlayerStatusEffects;
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			// The three abilities are cast to their trait types so that their counts and pools can
			// be read directly.
			var wounds = (WoundsTrait)stats.AddAbility(Get<GenericAbilityGameData>(Wounds), AbilitySource.Ability);
			var focus = (FocusTrait)stats.AddAbility(Get<GenericAbilityGameData>(Focus), AbilitySource.Ability);
			var chant = (ChanterTrait)stats.AddAbility(Get<GenericAbilityGameData>(Chanting), AbilitySource.Ability);
			float max = health.MaxHealth;

			// Bloodletting takes current health to 80% of the maximum and sets the wound count to
			// 2.
			player.AddNewEffect(Effect(Bloodletting), scene.PlayerAttack);
			Assert.Equal(max * 0.8f, health.CurrentHealth, 3);
			Assert.Equal(2, wounds.WoundCount);
			player.AddNewEffect(Effect(Wound), scene.PlayerAttack);
			// A default Wound followed by one with a value override of -2.7 leaves the count at 2.
			player.AddNewEffectWithValueOverride(Effect(Wound), scene.PlayerAttack, -2.7f);
			Assert.Equal(2, wounds.WoundCount);

			// The NarrowMind instance with a 50 override is kept so it can be cleared on its own.
			// With Insight, focus reads 150; the hostile's NarrowMind takes it to 70; clearing the
			// override instance removes exactly its 50, leaving 20.
			StatusEffectInstance widen = player.AddNewEffectWithValueOverride(Effect(NarrowMind), scene.PlayerAttack, 50f).StatusEffect;
			player.AddNewEffect(Effect(Insight), scene.PlayerAttack);
			Assert.Equal(150f, focus.Focus);
			player.AddNewEffect(Effect(NarrowMind), scene.HostileAttack);
			Assert.Equal(70f, focus.Focus);
			player.ClearStatusEffect(widen);
			Assert.Equal(20f, focus.Focus);

			player.AddNewEffect(Effect(Verse), scene.PlayerAttack);
			Assert.Equal(2, chant.PhraseCount);
			CharacterClassGameData fighter = stats.ProgressionTable.DefaultClass;
			// Two points are spent from the default class pool, and after SecondBreath 1 point is
			// available.
			stats.ConsumeClassAbilityPoolPoints(fighter, 2);
			player.AddNewEffect(Effect(SecondBreath), scene.PlayerAttack);
			Assert.Equal((OnyxInt)1, stats.GetClassPowerPoolPointsAvailable(fighter));

			player.AddNewEffect(Effect(DeepReserves), scene.PlayerAttack);
			// EmpowerPoints is set to 0 after DeepReserves, so the final 2 counts only what
			// Empower restores.
			stats.EmpowerPoints = 0;
			player.AddNewEffect(Effect(Empower), scene.PlayerAttack);
			Assert.Equal(2, (int)stats.EmpowerPoints);
		}

		[Fact]
		public void ImmunitiesRemoveWhatTheyGuardAgainstAndResistanceWeakensAfflictions()
		{
			MainScene scene = MainScene.Build();
			StatusEffectManager player = scene.PlayerStatusEffects;
			StatusEffectManager wolf = scene.HostileStatusEffects;

			StatusEffectInstance poisoned = player.AddNewEffect(Effect(Poisoned), scene.HostileAttack).StatusEffect;
			StatusEffectInstance might = player.AddNewEffect(Effect(Might), scene.PlayerAttack).StatusEffect;
			// PoisonWard destroys the Poisoned instance already present and leaves Might alone.
			player.AddNewEffect(Effect(PoisonWard), scene.PlayerAttack);
			Assert.True(poisoned.Destroyed);
			Assert.False(might.Destroyed);
			// At this point, Purity fails its requirement on the player and is not added.
			Assert.Equal(StatusEffectAddResultType.FailedRequirement, player.AddNewEffect(Effect(Purity), scene.PlayerAttack).ResultType);

			poisoned = wolf.AddNewEffect(Effect(Poisoned), scene.PlayerAttack).StatusEffect;
			might = wolf.AddNewEffect(Effect(Might), scene.HostileAttack).StatusEffect;
			// On the wolf, Purity goes in and destroys the wolf's own Might, so the list holds
			// just Poisoned and Purity, in that order.
			StatusEffectInstance purity = wolf.AddNewEffect(Effect(Purity), scene.HostileAttack).StatusEffect;
			Assert.True(might.Destroyed);
			Assert.Equal(new[] { poisoned, purity }, wolf.StatusEffects);
			wolf.ClearAllStatusEffects();

			// IronWill destroys the Weak1 already present and makes a later Weak0 fail its
			// requirement.
			StatusEffectInstance weak = wolf.AddNewEffect(Effect(Weak1), scene.PlayerAttack).StatusEffect;
			StatusEffectInstance ironWill = wolf.AddNewEffect(Effect(IronWill), scene.PlayerAttack).StatusEffect;
			Assert.True(weak.Destroyed);
			Assert.Equal(StatusEffectAddResultType.FailedRequirement, wolf.AddNewEffect(Effect(Weak0), scene.PlayerAttack).ResultType);
			wolf.ClearStatusEffect(ironWill);

			// Steady25 lowers Weak4's affliction strength to 2. The weakness afflictions and
			// resistance effects are cleared in between, so Steady35 meets a fresh Weak4 and
			// brings it to 0.
			wolf.AddNewEffect(Effect(Weak4), scene.PlayerAttack);
			wolf.AddNewEffect(Effect(Steady25), scene.PlayerAttack);
			Assert.Equal(2, wolf.FindFirstStatusEffect(e => e.IsAffliction).GetAfflictionStrength());
			wolf.ClearStatusEffectsByAfflictionType(Get<AfflictionTypeGameData>(WeaknessType), false);
			wolf.ClearStatusEffectsByType(StatusEffectType.AfflictionResistance);
			wolf.AddNewEffect(Effect(Weak4), scene.PlayerAttack);
			wolf.AddNewEffect(Effect(Steady35), scene.PlayerAttack);
			Assert.Equal(0, wolf.FindFirstStatusEffect(e => e.IsAffliction).GetAfflictionStrength());

			// Maim leaves the wolf with a BrokenArm effect.
			wolf.AddNewEffect(Effect(Maim), scene.PlayerAttack);
			Assert.True(wolf.HasStatusEffect(Effect(BrokenArm)));
		}

		[Fact]
		public void BearFormSwitchesFromThePlayersLooksToTheBearModelLoadedWithTheLevel()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// BearForm keeps its state in CustomData as ChangeFormData. That state holds the old
			// NPCAppearance, the old skeleton (now inactive), and a Bear_Model under a
			// ModelVisuals child of the player.
			StatusEffectInstance bear = scene.PlayerStatusEffects.AddNewEffect(Effect(BearForm), scene.PlayerAttack).StatusEffect;
			var form = (ChangeFormData)bear.CustomData;
			Assert.Same(scene.PlayerCharacter.GetComponent<NPCAppearance>(), form.OldAppearance);
			Assert.False(form.OldSkeleton.activeSelf);
			Assert.Equal(("Bear_Model", "ModelVisuals"), (form.Model.name, form.Model.transform.parent.name));
			Assert.Same(scene.PlayerCharacter.transform, form.Model.transform.parent.parent);
			// Clearing the effect reactivates the old skeleton and sets the stored model to null.
			scene.PlayerStatusEffects.ClearStatusEffect(bear);
			Assert.True(form.OldSkeleton.activeSelf);
			Assert.Null(form.Model);
		}

		[Fact]
		public void BearFormAppliedAndClearedInOneFrameLeavesTheWolfItsModelAndSkeleton()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			// The effect is added and cleared in one statement, with no frame in between.
			scene.HostileStatusEffects.ClearStatusEffect(scene.HostileStatusEffects.AddNewEffect(Effect(BearForm), scene.PlayerAttack).StatusEffect);
			// After 30 frames the wolf must still have exactly one ModelVisuals child and an
			// active skeleton.
			scene.Run(30);
			Assert.Single(wolf.transform.Cast<Transform>(), child => child.name == "ModelVisuals");
			Assert.True(GameUtilities.FindSkeleton(wolf).activeSelf);
		}

		[Fact]
		public void AFormChangeSpellTheftAndGrowthEndWithTheirEffect()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			CharacterStats player = scene.PlayerCharacter.GetComponent<CharacterStats>();
			CharacterStats wolf = scene.Hostile.GetComponent<CharacterStats>();
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();

			// While BearForm holds, the player has a change-form effect, the Maul ability and a
			// SpiritBlade in the primary slot. The clear removes all three.
			StatusEffectInstance bear = scene.PlayerStatusEffects.AddNewEffect(Effect(BearForm), scene.PlayerAttack).StatusEffect;
			Assert.True(player.HasChangeFormEffect);
			Assert.NotNull(player.FindAbilityInstance(Get<GenericAbilityGameData>(Maul)));
			Assert.Same(Get<WeaponGameData>(SpiritBlade), equipment.CurrentItems.PrimaryWeapon.ItemData);
			scene.PlayerStatusEffects.ClearStatusEffect(bear);
			Assert.False(player.HasChangeFormEffect);
			Assert.Null(player.FindAbilityInstance(Get<GenericAbilityGameData>(Maul)));
			Assert.Null(equipment.CurrentItems.PrimaryWeapon);

			foreach (System.Guid spell in new[] { Spark, Frost, Gust })
			{
				player.AddAbility(Get<GenericAbilityGameData>(spell), AbilitySource.Ability);
			}
			// The wolf's ability count is read before SpellSteal, so the added abilities appear
			// from index known onward.
			int known = wolf.AbilityList.Abilities.Count;
			// SpellSteal gives the wolf two more abilities, the first of them a free spell, and
			// clearing it takes them away again.
			StatusEffectInstance steal = scene.PlayerStatusEffects.AddNewEffect(Effect(SpellSteal), scene.HostileAttack).StatusEffect;
			Assert.Equal(known + 2, wolf.AbilityList.Abilities.Count);
			Assert.True(wolf.AbilityList.Abilities[known].IsFree && wolf.AbilityList.Abilities[known].IsSpell);
			scene.PlayerStatusEffects.ClearStatusEffect(steal);
			Assert.Equal(known, wolf.AbilityList.Abilities.Count);

			// Grow doubles the wolf's x scale, and clearing it returns the scale to 1.
			StatusEffectInstance grow = scene.HostileStatusEffects.AddNewEffect(Effect(Grow), scene.PlayerAttack).StatusEffect;
			Assert.Equal(2f, scene.Hostile.transform.localScale.x);
			scene.HostileStatusEffects.ClearStatusEffect(grow);
			Assert.Equal(1f, scene.Hostile.transform.localScale.x);
		}

		[Fact]
		public void ScriptedEffectsSignalTheTargetAndFeedTheSoulbindOfTheirItem()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// The global variable is read first, so the check counts only Signal's increment of 1.
			int signalled = GlobalVariables.Instance.GetVariable(MainScene.WolfSignalledVariable);
			scene.HostileStatusEffects.AddNewEffect(Effect(Signal), scene.PlayerAttack);
			Assert.Equal(signalled + 1, GlobalVariables.Instance.GetVariable(MainScene.WolfSignalledVariable));
			scene.HostileStatusEffects.AddNewEffect(Effect(Awaken), scene.PlayerAttack);
			// Awaken sets the Awake bool on the Animator found in the wolf's children.
			Assert.True(scene.Hostile.GetComponentInChildren<Animator>().GetBool(Animator.StringToHash("Awake")));

			Equippable blade = scene.SoulboundBlade;
			scene.PlayerCharacter.GetComponent<Equipment>().Equip(blade);
			// Attune takes the equipped soulbound blade as its origin and leaves unlock progress
			// at 0 for index 0 and at 3 for index 1.
			scene.PlayerStatusEffects.AddNewEffect(Effect(Attune), blade);
			Assert.Equal((0f, 3f), (blade.Soulbind.GetUnlockProgress(0), blade.Soulbind.GetUnlockProgress(1)));
		}
	}
}
