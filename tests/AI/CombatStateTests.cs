/*
 * Exercises combat AI states in a built MainScene, where the player character and a hostile wolf
 * are stepped frame by frame with scene.Run. Each test pushes behaviors onto a character's stack
 * through AIBehaviorManager or AITest and steps frames until a state or condition appears, mostly
 * with AITest.RunUntil. It then raises animation events such as AnimEventHit by hand with
 * AITest.Raise and asserts on states, timers, health, positions and logged errors. The tests cover
 * the attack intro, follow-through and recovery, shoves, chasing, casts, item use, grapples, form
 * changes and retreats.
 */
using System.Linq;
using Game;
using Game.AI;
using Game.GameData;
using Game.UI;
using Host;
using UnityEngine;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.AI
{
	public class CombatStateTests
	{
		/// <summary>
		/// Equips the sword on the player and puts the wolf one unit along x. It turns the player
		/// toward the wolf and runs one frame, so the setup is in place before a test pushes
		/// behaviors. The sword attack is handed back through the out parameter.
		/// </summary>
		private static MainScene BuildFacingEachOther(out AttackBase sword)
		{
			MainScene scene = MainScene.Build();
			sword = AITest.Equip(scene.PlayerCharacter, AITest.SwordID);
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			scene.PlayerCharacter.GetComponent<AIController>().FaceTarget(scene.Hostile);
			scene.Run(1);
			return scene;
		}

		/// <summary>
		/// Sets the wolf's AI on the player, as a hostile that is attacked or sees the party is.
		/// </summary>
		private static void SetOnThePlayer(MainScene scene)
		{
			AITest.Stack(scene.Hostile).PushBehavior(AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(scene.PlayerCharacter.GetComponent<Faction>(), true));
		}

		[Fact]
		public void AttackWaitsForItsHitFrameThenFollowsThroughToIdle()
		{
			MainScene scene = BuildFacingEachOther(out AttackBase sword);
			GameObject player = scene.PlayerCharacter;
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			var intro = (AttackIntroState)attack.CurrentState;
			// Waits until the intro timer reaches 0.5. With the sword's hit time at 1, normalized
			// progress and remaining time are both expected near 0.5, within 0.02 either way.
			Assert.True(AITest.RunUntil(scene, () => intro.AnimationTimer >= 0.5f));
			Assert.Equal(1f, sword.GetAnimationHitTime(), 3);
			Assert.Equal((0.5f, 0.5f), (intro.GetNormalizedProgress(), intro.GetRemainingTime()), new FloatPairComparer(0.02f));

			// Raising the hit event ends the intro at once, finishes the action and starts a
			// recovery timer. One more frame moves the behavior to follow-through, and within 60
			// frames the player is back in Idle.
			AITest.Raise(player, "AnimEventHit");
			Assert.True(intro.IsFinished);
			Assert.True(((ActionParams)attack.AIParams).CurrentAction.IsActionFinished);
			Assert.True(player.GetComponent<CharacterStats>().RecoveryTimer > 0f);
			scene.Run(1);
			Assert.IsType<AttackFollowThroughState>(attack.CurrentState);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.Idle, 60));
		}

		[Fact]
		public void AnUnarmedAttackHasNoAnimationYetTimesItsHitOnceStarted()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			player.GetComponent<AIController>().FaceTarget(scene.Hostile);
			scene.Run(1);
			// Nothing is equipped here, yet the intro timer still advances and the attack uses
			// variation index 0.
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			var intro = (AttackIntroState)attack.CurrentState;
			Assert.True(AITest.RunUntil(scene, () => intro.AnimationTimer >= 0.2f, 30));
			Assert.Equal(0, ((ActionParams)attack.AIParams).CurrentAttack.AttackVariation.Index);

			// A raised hit event still finishes the unarmed intro.
			AITest.Raise(player, "AnimEventHit");
			Assert.True(intro.IsFinished);
		}

		[Fact]
		public void TheWolfsAIClosesInAndBitesThePlayer()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			// Still recovering when it arrives, it waits where it stopped.
			wolf.GetComponent<CharacterStats>().RecoveryTimer = 3f;
			// The loop raises the bite's hit event once the wolf's attack intro has started. It
			// ends when the player has lost any health.
			SetOnThePlayer(scene);
			Assert.True(AITest.RunUntil(scene, () =>
			{
				if (AITest.State(wolf) is AttackIntroState intro && intro.AnimationTimer > 0f)
				{
					// It stops within its bite's reach, short of the player's body.
					float distance = Vector3.Distance(wolf.transform.position, scene.PlayerCharacter.transform.position);
					Assert.InRange(distance, 1f, 1.5f);
					AITest.Raise(wolf, "AnimEventHit");
				}
				return health.CurrentHealth < health.MaxHealth;
			}));
		}

		[Fact]
		public void AShoveMovesTheWolfStandingInMeleeByItsGrazeOrCritDistance()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			CharacterStats stats = wolf.GetComponent<CharacterStats>();
			// A long recovery timer keeps the wolf in CombatWaitState between the two shoves. The
			// wolf starts 1.2 units from the player.
			stats.RecoveryTimer = 30f;
			wolf.transform.position = scene.PlayerCharacter.transform.position + new Vector3(1.2f, 0f, 0f);
			SetOnThePlayer(scene);
			// Each pair fixes the wolf's to-hit roll override and the expected shove distance:
			// roll 20 expects 1 unit, and roll 100 expects 2 times CritMultiplier.
			foreach ((int roll, float distance) in new[] { (20, 1f), (100, 2f * CharacterStats.CritMultiplier) })
			{
				Assert.True(AITest.RunUntil(scene, () => AITest.State(wolf) is CombatWaitState));
				Vector3 before = wolf.transform.position;
				stats.AttackerToHitRollOverride = roll;
				Tests.Combat.Fight.Strike(Tests.Combat.Fight.Attack<AttackBase>(scene, "Combat Shove"), wolf);
				// Takes the farthest distance from the start over ten frames, so the check does
				// not depend on the frame the shove lands.
				float farthest = 0f;
				for (int frame = 0; frame < 10; frame++)
				{
					scene.Run(1);
					farthest = Mathf.Max(farthest, Vector3.Distance(before, wolf.transform.position));
				}
				Assert.Equal(distance, farthest, 3);
			}
		}

		[Fact]
		public void TheWolfChasesAPlayerWhoRunsAwayAtItsFullPace()
		{
			MainScene scene = MainScene.Build();
			GameObject wolf = scene.Hostile;
			scene.Run(1);
			// The wolf starts 3 units away while the player runs off toward x = -100.
			wolf.transform.position = scene.PlayerCharacter.transform.position + new Vector3(3f, 0f, 0f);
			scene.PlayerCharacter.GetComponent<Mover>().PathTo(new Vector3(-100f, 0f, 0f), 0.1f, MovementType.Run);
			SetOnThePlayer(scene);
			scene.Run(1);
			Vector3 start = wolf.transform.position;
			// The assertion expects three times the wolf's RunSpeed over these 90 frames, give or
			// take runSpeed/30.
			scene.Run(90);
			float runSpeed = wolf.GetComponent<Mover>().RunSpeed;
			Assert.Equal(runSpeed * 3f, Vector3.Distance(start, wolf.transform.position), runSpeed / 30f);
		}

		[Fact]
		public void ASwordHitOnTheFrameTheWolfPushesItsBiteWoundsItAndTheSwingEnds()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = BuildFacingEachOther(out _);
				GameObject player = scene.PlayerCharacter;
				Health wolf = scene.Hostile.GetComponent<Health>();
				// The wolf is set at 1.4 units and turned on the player. The hit is raised only
				// once the wolf's own behavior has become Attack, so both attacks are under way
				// together.
				scene.Hostile.transform.position = new Vector3(1.4f, 0f, 0f);
				Tests.Combat.Fight.SureAim(scene);
				SetOnThePlayer(scene);
				AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
				AITest.Stack(player).PushBehavior(attack);
				var intro = (AttackIntroState)attack.CurrentState;
				Assert.True(AITest.RunUntil(scene, () => AITest.Stack(scene.Hostile).CurrentBehavior.BehaviorType == AIBehaviorType.Attack, 40));
				AITest.Raise(player, "AnimEventHit");
				// The hit wounds the wolf and ends the intro. The log stays empty through the
				// player's return to Idle.
				Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
				Assert.True(intro.IsFinished);
				Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.Idle, 60));
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void ASwordHitFromTheAttackStateWoundsTheWolf()
		{
			MainScene scene = BuildFacingEachOther(out _);
			GameObject player = scene.PlayerCharacter;
			Health wolf = scene.Hostile.GetComponent<Health>();
			Tests.Combat.Fight.SureAim(scene);
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			var intro = (AttackIntroState)attack.CurrentState;
			// Here the hit is raised only after the intro timer reaches 1.
			Assert.True(AITest.RunUntil(scene, () => intro.AnimationTimer >= 1f));
			AITest.Raise(player, "AnimEventHit");
			Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
		}

		[Fact]
		public void AttackIntroTurnsToItsTargetFirstAndStopsWhenItsAttackIsTaken()
		{
			MainScene scene = BuildFacingEachOther(out AttackBase sword);
			GameObject player = scene.PlayerCharacter;
			AnimationController anim = player.GetComponent<AnimationController>();
			// The wolf is moved behind the player along -z, so the intro has to turn first. For
			// two frames no animation is pending, and by then the player faces the wolf.
			scene.Hostile.transform.position = new Vector3(0f, 0f, -1f);
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			scene.Run(1);
			Assert.False(anim.IsAnimationPending());
			scene.Run(1);
			Assert.False(anim.IsAnimationPending());
			Assert.True(player.GetComponent<AIController>().IsFacingTarget(scene.Hostile.transform.position));

			// Handing the sword to the wolf takes the attack away from the player. On the next
			// frame the intro gives way to follow-through, with the action finished and no
			// animation pending or playing.
			sword.Owner = scene.Hostile;
			scene.Run(1);
			Assert.IsType<AttackFollowThroughState>(attack.CurrentState);
			Assert.True(((ActionParams)attack.AIParams).CurrentAction.IsActionFinished);
			Assert.False(anim.IsAnimationPending());
			Assert.Equal(AnimationType.None, anim.CurrentAnimationType);
		}

		[Fact]
		public void FullAttackRecoversOnTheLongerHalfAndACancelledCastFizzles()
		{
			MainScene scene = BuildFacingEachOther(out _);
			GameObject player = scene.PlayerCharacter;
			// A dagger is equipped beside the sword, and the full-attack ability is cast through a
			// CastAction whose secondary attack is that dagger.
			AttackBase dagger = AITest.Equip(player, AITest.DaggerID);
			GenericAbility fullAttack = AITest.AddAbility(player, AITest.FullAttackID);
			ActionParams actionParams = AITest.Params<ActionParams>();
			CastAction cast = AITest.NewAction<CastAction>();
			cast.Init(player, scene.Hostile);
			cast.SetAbility(fullAttack);
			actionParams.CurrentAction = cast;
			Assert.Same(dagger, cast.SecondaryAttack);
			AIBehavior behavior = AITest.Push(player, AIBehaviorType.FullAttack, actionParams);

			// The first hit leaves no recovery. The second hit comes in the secondary-attack phase
			// and sets recovery to the cast attack's recovery duration, which is asserted to be
			// longer than the dagger's.
			scene.Run(3);
			AITest.Raise(player, "AnimEventHit");
			Assert.Equal(0f, player.GetComponent<CharacterStats>().RecoveryTimer);
			scene.Run(3);
			Assert.True(((AICastIntroComponent)behavior.CurrentState.AIStateData.Component).IsSecondaryAttack);
			AITest.Raise(player, "AnimEventHit");
			Assert.Equal(cast.Attack.GetRecoveryDuration(), player.GetComponent<CharacterStats>().RecoveryTimer, 3);
			Assert.True(cast.Attack.GetRecoveryDuration() > dagger.GetRecoveryDuration());

			// The message count is taken before the spell. Clearing the stack during the cast
			// intro ends the intro and adds exactly one console message, owned by the player.
			int messages = Game.Console.Messages.Count;
			GenericAbility spell = AITest.AddAbility(player, AITest.SpellID);
			ActionParams spellParams = AITest.Params<ActionParams>();
			CastAction spellCast = AITest.NewAction<CastAction>();
			spellCast.Init(player, scene.Hostile);
			spellCast.SetAbility(spell);
			spellParams.CurrentAction = spellCast;
			AITest.Stack(player).ClearAllBehaviors();
			AITest.Push(player, AIBehaviorType.Cast, spellParams);
			scene.Run(3);
			Assert.True(player.GetComponent<AIController>().InCastIntro);
			AITest.Stack(player).ClearAllBehaviors();
			Assert.False(player.GetComponent<AIController>().InCastIntro);
			Assert.Equal(messages + 1, Game.Console.Messages.Count);
			Assert.Same(player, Game.Console.Messages.Last().Owner);
		}

		/// <summary>
		/// A Usable that records which character reached its PrerequisiteAction.
		/// </summary>
		private class Lever : Usable
		{
			public GameObject UsedBy;

			public override void PrerequisiteAction(GameObject user)
			{
				UsedBy = user;
			}
		}

		[Fact]
		public void DrinkingAndUsingPlayTheirAnimationAndActOnItsHitFrame()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject player = scene.PlayerCharacter;
			Equipment equipment = player.GetComponent<Equipment>();
			GenericAbility draught = AITest.AddAbility(player, AITest.DraughtID);
			ActionParams drinkParams = AITest.Params<ActionParams>();
			ConsumeItemAction drink = AITest.NewAction<ConsumeItemAction>();
			drink.Init(player, player);
			drink.SetAbility(draught);
			// Variation 2 is checked below as the Attack animation variation being played.
			drink.AnimationVariation = 2;
			drinkParams.CurrentAction = drink;
			AITest.Push(player, AIBehaviorType.ConsumeItem, drinkParams);
			scene.Run(2);
			Assert.True(player.GetComponent<AnimationController>().IsPlayingAnimation(AnimationType.Attack, 2));
			AITest.Raise(player, "AnimEventHit");
			Assert.True(drink.IsAbilityTriggered && drink.IsActionFinished);
			// The hit triggers the ability and finishes the action without spending resources.
			// Calling ConsumeResources by hand is what marks the draught out of resources.
			Assert.False(draught.OutOfResources);
			draught.ConsumeResources();
			Assert.True(draught.OutOfResources);
			scene.Run(1);
			Assert.Equal(AIBehaviorType.Idle, AITest.Stack(player).CurrentBehavior.BehaviorType);

			var lever = new GameObject("Lever");
			// The lever sits behind the player, so the use behavior has to turn to face it.
			lever.transform.position = new Vector3(0f, 0f, -1f);
			Lever usable = lever.AddComponent<Lever>();
			UseObjectParams useParams = AITest.Params<UseObjectParams>();
			useParams.Usable = usable;
			AITest.Push(player, AIBehaviorType.UseObject, useParams);
			scene.Run(2);
			Assert.True(player.GetComponent<AIController>().IsFacingTarget(lever.transform.position));
			// Hiding the primary twice, then hiding and showing the secondary, leaves only the
			// primary hidden. The secondary is then hidden through ToggleHideWeapons instead of an
			// animation event.
			player.SendMessage("AnimEventHideSlot", "PrimaryWeapon");
			player.SendMessage("AnimEventHideSlot", "PrimaryWeapon");
			player.SendMessage("AnimEventHideSlot", "SecondaryWeapon");
			player.SendMessage("AnimEventShowSlot", "SecondaryWeapon");
			Assert.True(equipment.IsSlotHidden(EquipmentSlot.PrimaryWeapon) && !equipment.IsSlotHidden(EquipmentSlot.SecondaryWeapon));
			equipment.ToggleHideWeapons(true, WeaponHideType.Secondary);
			AITest.Raise(player, "AnimEventHit");
			Assert.Same(player, usable.UsedBy);
			// After the use returns to Idle, the primary slot hidden by animation events is shown
			// again, while the secondary hidden by ToggleHideWeapons stays hidden.
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.Idle, 60));
			Assert.False(equipment.IsSlotHidden(EquipmentSlot.PrimaryWeapon));
			Assert.True(equipment.IsSlotHidden(EquipmentSlot.SecondaryWeapon));
		}

		/// <summary>
		/// Builds ActionParams holding a new GrappleAction from the player to the wolf. Each call
		/// adds the grapple ability to the player again.
		/// </summary>
		private static ActionParams GrappleParams(MainScene scene)
		{
			GameObject player = scene.PlayerCharacter;
			GenericAbility grapple = AITest.AddAbility(player, AITest.GrappleID);
			ActionParams actionParams = AITest.Params<ActionParams>();
			GrappleAction action = AITest.NewAction<GrappleAction>();
			action.Init(player, scene.Hostile);
			action.SetAbility(grapple);
			actionParams.CurrentAction = action;
			return actionParams;
		}

		[Fact]
		public void GrappleHoldsAHitTargetUntilDetachedAndRecoversFromAMiss()
		{
			MainScene scene = BuildFacingEachOther(out _);
			GameObject player = scene.PlayerCharacter;
			GameObject wolf = scene.Hostile;
			// The wolf is placed 0.45 units away, and the attach event is raised two frames after
			// the grapple is pushed.
			wolf.transform.position = new Vector3(0.45f, 0f, 0f);
			AIBehavior grapple = AITest.Push(player, AIBehaviorType.Grapple, GrappleParams(scene));
			scene.Run(2);
			AITest.Raise(player, "AnimEventAttachTarget");
			scene.Run(2);
			var hold = (GrappleState)grapple.CurrentState;
			// Once attached, the wolf is in Grabbed, busy, and has its UI info hidden, and its
			// ModelVisuals child sits at the player's position.
			Assert.Equal(AIBehaviorType.Grabbed, wolf.GetComponent<AIController>().GetCurrentBehaviorType());
			Assert.True(wolf.GetComponent<AIController>().IsBusy && wolf.GetComponent<Faction>().HideUIInfo);
			Assert.Equal(player.transform.position, wolf.transform.Find("ModelVisuals").position);

			// The grapple hit aims the damage attack at the wolf. The hold is interrupted and the
			// wolf's GrabbedParams are kept before detaching, because the wolf's current behavior
			// changes afterwards.
			AITest.Raise(player, "AnimEventGrappleHit");
			Assert.Same(wolf, ((AttackGrapple)((ActionParams)grapple.AIParams).CurrentAction.Attack).DamageAttack.TargetObject);
			hold.OnInterrupt();
			var grabbedParams = (GrabbedParams)AITest.Stack(wolf).CurrentBehavior.AIParams;
			AITest.Raise(player, "AnimEventDetachTarget");
			scene.Run(2);
			// Detaching leads to the release state and knocks the wolf down with a Duration of 1,
			// no longer busy. The player's grapple then ends with recovery pending.
			Assert.IsType<GrappleReleaseState>(grapple.CurrentState);
			Assert.IsType<KnockedDownState>(AITest.State(wolf));
			Assert.Equal(1f, grabbedParams.Duration);
			Assert.False(wolf.GetComponent<AIController>().IsBusy);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior != grapple, 60));
			Assert.True(player.GetComponent<CharacterStats>().RecoveryTimer > 0f);

			// For the miss, the wolf's stack is cleared and the wolf is made untargetable.
			// Attaching then marks the params as a miss, enters GrappleMissState and leaves the
			// wolf Idle.
			AITest.Stack(wolf).ClearAllBehaviors();
			wolf.GetComponent<Health>().SetIsTargetable(false);
			ActionParams missParams = GrappleParams(scene);
			AIBehavior miss = AITest.Push(player, AIBehaviorType.Grapple, missParams);
			scene.Run(2);
			AITest.Raise(player, "AnimEventAttachTarget");
			scene.Run(1);
			Assert.True(missParams.IsMiss);
			Assert.IsType<GrappleMissState>(miss.CurrentState);
			Assert.Equal(AIBehaviorType.Idle, wolf.GetComponent<AIController>().GetCurrentBehaviorType());
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior != miss, 60));
		}

		[Fact]
		public void AWolfBackFromBearFormHasItsModelAgainForAGrappleToHold()
		{
			MainScene scene = BuildFacingEachOther(out _);
			GameObject wolf = scene.Hostile;
			// Bear form is added and cleared one frame later, before the grapple. The check is
			// that the skeleton is active again and the held model moves to the player.
			StatusEffectInstance bear = scene.HostileStatusEffects.AddNewEffect(Effect(BearForm), scene.PlayerAttack).StatusEffect;
			scene.Run(1);
			scene.HostileStatusEffects.ClearStatusEffect(bear);
			wolf.transform.position = new Vector3(0.45f, 0f, 0f);
			AITest.Push(scene.PlayerCharacter, AIBehaviorType.Grapple, GrappleParams(scene));
			scene.Run(2);
			AITest.Raise(scene.PlayerCharacter, "AnimEventAttachTarget");
			scene.Run(2);
			Assert.True(GameUtilities.FindSkeleton(wolf).activeSelf);
			Assert.Equal(scene.PlayerCharacter.transform.position, wolf.transform.Find("ModelVisuals").position);
		}

		[Fact]
		public void AfterARaceChangeThePlayersAttackEndsInIdleAHitOnItLogsNothingAndBearFormShows()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = BuildFacingEachOther(out _);
				GameObject player = scene.PlayerCharacter;
				// Character-creation parts are added so the dwarf race can be applied to the
				// player through ApplyTo.
				UIScene.AddCreationParts(player);
				var dwarf = new CharacterCreationCharacter();
				dwarf.GetFrom(player);
				dwarf.Race = Tests.Combat.Fight.Data<RaceGameData>("UI Dwarf");
				dwarf.ApplyTo(UICharacterCreationManager.CharacterCreationType.NewCharacter, player, false, false, false, UICharacterCreationElement.ValueType.Race);
				// Two attacks are run. Each one reaches its intro, takes a hit event and moves to
				// follow-through before returning to Idle.
				for (int attacks = 0; attacks < 2; attacks++)
				{
					AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
					AITest.Stack(player).PushBehavior(attack);
					Assert.True(AITest.RunUntil(scene, () => attack.CurrentState is AttackIntroState, 60));
					scene.Run(1);
					AITest.Raise(player, "AnimEventHit");
					scene.Run(1);
					Assert.IsType<AttackFollowThroughState>(attack.CurrentState);
					// On the second attack the wolf strikes the player with Combat Beam during
					// follow-through, with the roll override at 70. The player still reaches Idle,
					// and no error is logged.
					if (attacks == 1)
					{
						player.GetComponent<CharacterStats>().AttackerToHitRollOverride = 70;
						Tests.Combat.Fight.Strike(AttackManager.AllocateAttack(Tests.Combat.Fight.Data<AttackBaseGameData>("Combat Beam"), scene.Hostile), player);
					}
					Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.Idle, 60));
				}
				scene.Run(5);
				Assert.Empty(log.Errors);
				// Bear form added after all this places its model under ModelVisuals.
				StatusEffectInstance bear = scene.PlayerStatusEffects.AddNewEffect(Effect(BearForm), scene.PlayerAttack).StatusEffect;
				Assert.Equal("ModelVisuals", ((ChangeFormData)bear.CustomData).Model.transform.parent.name);
			}
		}

		[Fact]
		public void CombatMoveMatchesASlowerTargetAndARetreatWaitsOutItsTime()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GameObject wolf = scene.Hostile;
			// Run speeds are set by reflection, 5 for the player and 3 for the wolf, and the wolf
			// then runs off along z.
			MainScene.SetField(player.GetComponent<Mover>(), "m_runSpeed", 5f);
			MainScene.SetField(wolf.GetComponent<Mover>(), "m_runSpeed", 3f);
			wolf.transform.position = new Vector3(2f, 0f, 0f);
			scene.Run(1);
			AIController ai = player.GetComponent<AIController>();
			ai.CurrentTarget = wolf;
			wolf.GetComponent<Mover>().PathTo(new Vector3(2f, 0f, 20f), 0.1f, MovementType.Run);
			AITest.Stack(player).PushBehavior(AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(wolf.GetComponent<Faction>(), false));
			scene.Run(1);
			// For two frames the player moves in CombatMoveState at the wolf's 3 rather than its
			// own 5. Clearing the behaviors puts DesiredSpeed back to 5.
			for (int i = 0; i < 2; i++)
			{
				scene.Run(1);
				Assert.IsType<CombatMoveState>(AITest.State(player));
				Assert.Equal(3f, player.GetComponent<Mover>().DesiredSpeed);
			}

			AITest.Stack(player).ClearAllBehaviors();
			Assert.Equal(5f, player.GetComponent<Mover>().DesiredSpeed);
			// The wolf, 4 units from the player, retreats 6 units further away.
			wolf.GetComponent<Mover>().Stop();
			Vector3 start = player.transform.position + new Vector3(4f, 0f, 0f);
			wolf.transform.position = start;
			PreparingToActParams retreatParams = AITest.Params<PreparingToActParams>();
			Game.AI.Action retreatTo = AITest.NewAction<Game.AI.Action>();
			retreatTo.Init(wolf, start + new Vector3(6f, 0f, 0f));
			retreatParams.CurrentAction = retreatTo;
			AIBehavior retreat = AITest.Push(wolf, AIBehaviorType.Retreat, retreatParams);
			Assert.True(AITest.RunUntil(scene, () => retreat.CurrentState is CombatWaitState));
			// It ends within its move's arrival distance of the retreat point.
			Assert.InRange(Vector3.Distance(start, wolf.transform.position), 5.9f, 6f);
			// The retreat stays current through 60 more frames and is gone within 2 after that.
			scene.Run(60);
			Assert.Same(retreat, AITest.Stack(wolf).CurrentBehavior);
			scene.Run(2);
			Assert.NotSame(retreat, AITest.Stack(wolf).CurrentBehavior);
		}
	}
}
