/*
 * Tests how AnimationController binds to a character's Animator and turns game state into Animator
 * parameters. Covered are the static parameter table, speed from the mover, body type, actions,
 * reactions, delayed triggers, cached writes, ambient animations and clip events. Each test builds
 * a MainScene and runs one frame before acting, so the controller has bound its Animator.
 * Assertions read parameters by name hash, so the names used here must match those the controller
 * writes.
 */
using System;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.World
{
	public class AnimationControllerTests
	{
		/// <summary>
		/// Game data IDs for an ambient drink animation, an ambient whose controller fails to load,
		/// and a global script that the clip-event test expects to leave n_Toasts at 11.
		/// </summary>
		private static readonly Guid DrinkID = new Guid("ea988244-4619-4788-bbea-c0c4e62cbfd8");
		private static readonly Guid MissingControllerID = new Guid("71874c54-1ae6-4a5a-9a2a-525f5e8be486");
		private static readonly Guid ToastScriptID = new Guid("9ca67fe0-0410-4f22-8964-f4ddaadb45bf");

		/// <summary>
		/// Uses the Animator's own hashing so names compare equal to the parameter IDs it stores.
		/// </summary>
		private static int Hash(string name)
		{
			return Animator.StringToHash(name);
		}

		/// <summary>
		/// Returns the player's controller and, through the out parameter, its Animator, so tests
		/// can compare what the controller writes with what the Animator holds.
		/// </summary>
		private static AnimationController Player(MainScene scene, out Animator animator)
		{
			animator = scene.PlayerCharacter.GetComponent<Animator>();
			return scene.PlayerCharacter.GetComponent<AnimationController>();
		}

		[Fact]
		public void ParameterTableListsSixtyOneParametersWithNamedOnesAfterTheTables()
		{
			// The parameter and type arrays are parallel, sharing an index; the checks reach index
			// 60 (HitType), the last of the 61 entries.
			Assert.Equal(61, AnimationController.s_AllAnimationParameters.Length);
			Assert.Equal(AnimatorControllerParameterType.Int, AnimationController.s_AllAnimationParameterTypes[0]);
			Assert.Equal(AnimatorControllerParameterType.Trigger, AnimationController.s_AllAnimationParameterTypes[3]);
			Assert.Equal((Hash("Offhand"), AnimatorControllerParameterType.Bool), (AnimationController.s_AllAnimationParameters[24], AnimationController.s_AllAnimationParameterTypes[24]));
			Assert.Equal((Hash("Race"), AnimatorControllerParameterType.Int), (AnimationController.s_AllAnimationParameters[25], AnimationController.s_AllAnimationParameterTypes[25]));
			Assert.Equal((Hash("EnvironmentTrigger"), AnimatorControllerParameterType.Trigger), (AnimationController.s_AllAnimationParameters[57], AnimationController.s_AllAnimationParameterTypes[57]));
			Assert.Equal((Hash("HitType"), AnimatorControllerParameterType.Int), (AnimationController.s_AllAnimationParameters[60], AnimationController.s_AllAnimationParameterTypes[60]));
		}

		[Fact]
		public void BindsTheAnimatorAndDrivesItFromTheMover()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			Mover mover = scene.PlayerCharacter.GetComponent<Mover>();
			scene.Run(1);
			Assert.True(anim.IsInitialized);
			Assert.Same(animator, anim.Avatar);

			// After ten frames walking toward z -20, the mover is moving; its AnimationSpeed is
			// copied to the Speed float and its multiplier to the Animator's playback speed.
			mover.PathTo(new Vector3(0f, 0f, -20f), 0.1f, Game.GameData.MovementType.Walk);
			scene.Run(10);
			Assert.True(mover.IsMoving);
			Assert.True(animator.GetFloat(Hash("Speed")) > 0f);
			Assert.Equal(mover.AnimationSpeed, animator.GetFloat(Hash("Speed")));
			Assert.Equal(mover.AnimSpeedMultiplier, animator.speed);

			// A CutsceneSpeed of 0.5 takes over the playback speed; after setting it to -1 and
			// freezing the animation, the speed is 0.
			anim.CutsceneSpeed = 0.5f;
			scene.Run(1);
			Assert.Equal(0.5f, animator.speed);
			anim.CutsceneSpeed = -1f;
			anim.IsAnimationFrozen = true;
			scene.Run(1);
			Assert.Equal(0f, animator.speed);
		}

		[Fact]
		public void HumanoidBodyTypeComesFromTheAppearanceUnlessOverridden()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			// A humanoid avatar is set first. The appearance's racial body type then supplies
			// Race, and GenderOverride supplies Female.
			animator.avatar = new Avatar { isHuman = true };
			scene.PlayerCharacter.GetComponent<NPCAppearance>().RacialBodyType = Race.Elf;
			anim.GenderOverride = Gender.Female;
			scene.Run(1);
			Assert.Equal((int)Race.Elf, animator.GetInteger(Hash("Race")));
			Assert.True(animator.GetBool(Hash("Female")));

			// An override replaces the appearance's body type, and ResetBinding rewrites it at
			// once without waiting for a frame.
			anim.RacialBodyTypeOverride = Race.Orlan;
			anim.ResetBinding();
			Assert.Equal((int)Race.Orlan, animator.GetInteger(Hash("Race")));
		}

		[Fact]
		public void PlaysAnActionWithItsOffhandFlag()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// The request is recorded at once: desired type 1, name Attack, variation 2 and time
			// scale 1.5, and the Attack integer is written. The offhand flag is only set when the
			// action starts on the next frame.
			anim.PlayAnimation(AnimationType.Attack, 2, 1.5f, true);
			Assert.Equal((1, "Attack", 2, 1.5f), (anim.AnimPlayer.DesiredAnimationType, anim.DesiredAnimationName, anim.DesiredVariation, anim.AnimPlayer.TimeScale));
			Assert.Equal(2, animator.GetInteger(Hash("Attack")));
			Assert.False(animator.GetBool(Hash("Offhand")));
			scene.Run(1);
			Assert.Equal(AnimationType.Attack, anim.CurrentAnimationType);
			Assert.True(animator.GetBool(Hash("Offhand")));
		}

		[Fact]
		public void AnAttackPlaysAtItsOwnSpeedOnceItStarts()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// Once an attack starts, its own time scale becomes the Animator speed: 0.75 for the
			// first attack, then 1.6 after clearing it and playing another.
			anim.PlayAnimation(AnimationType.Attack, 3, 0.75f, true);
			scene.Run(1);
			Assert.Equal((3, 0.75f), (anim.CurrentVariation, animator.speed));
			anim.ClearCurrentAnimation();
			anim.PlayAnimation(AnimationType.Attack, 2, 1.6f);
			scene.Run(1);
			Assert.Equal((2, 1.6f), (anim.CurrentVariation, animator.speed));
		}

		[Fact]
		public void DeathDuringAKnockdownPlaysDeadProneAndLastsWhileItsStatePlays()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// Inside a knockdown state, death fires DeadProne instead of Dead, and a second Dead
			// reaction does not fire it again. With the dead state entered at 0.5, the reaction
			// still holds after 10 frames and is gone after 20.
			anim.AnimPlayer.EnterTaggedState("knockdown", 1f);
			anim.PlayReaction(ReactionType.Dead);
			Assert.True(animator.GetBool(Hash("DeadProne")));
			Assert.False(animator.GetBool(Hash("Dead")));
			Assert.Equal(ReactionType.Dead, anim.CurrentReaction);

			animator.ResetTrigger(Hash("DeadProne"));
			anim.PlayReaction(ReactionType.Dead);
			Assert.False(animator.GetBool(Hash("DeadProne")));

			anim.AnimPlayer.EnterTaggedState("dead", 0.5f);
			scene.Run(10);
			Assert.Equal(ReactionType.Dead, anim.CurrentReaction);
			scene.Run(10);
			Assert.Equal(ReactionType.None, anim.CurrentReaction);
		}

		[Fact]
		public void InterruptAndDefensiveReactionsRespectReactionsAndFear()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// Interrupt fires its trigger, zeroes the Attack integer and returns the time scale
			// from the attack's 2 to 1.
			anim.PlayAnimation(AnimationType.Attack, 1, 2f);
			anim.Interrupt();
			Assert.True(animator.GetBool(Hash("Interrupt")));
			Assert.Equal(0, animator.GetInteger(Hash("Attack")));
			Assert.Equal(1f, anim.AnimPlayer.TimeScale);

			// While Fear is set, flinch, dodge and parry fire nothing.
			anim.SetStatusEffect(StatusEffectAnimType.Fear);
			anim.PlayFlinch();
			anim.PlayDodge();
			anim.PlayParry(null);
			Assert.False(animator.GetBool(Hash("Flinch")) || animator.GetBool(Hash("Dodge")) || animator.GetBool(Hash("Parry")));

			anim.SetStatusEffect(StatusEffectAnimType.None);
			animator.ResetTrigger(Hash("Interrupt"));
			// During a Stun reaction, interrupt and dodge are ignored but flinch still fires.
			anim.PlayReaction(ReactionType.Stun);
			anim.Interrupt();
			anim.PlayDodge();
			anim.PlayFlinch();
			Assert.False(animator.GetBool(Hash("Interrupt")) || animator.GetBool(Hash("Dodge")));
			Assert.True(animator.GetBool(Hash("Flinch")));
		}

		[Fact]
		public void DelayedTriggerFiresAfterItsScaledDelayOnce()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// The 0.5 request is the one that fires, between 14 and 16 frames later, and the later
			// 5 request does not postpone it. A zero delay fires at once.
			anim.PlayDelayedTrigger(Hash("Equip"), 0.5f);
			anim.PlayDelayedTrigger(Hash("Equip"), 5f);
			scene.Run(14);
			Assert.False(animator.GetBool(Hash("Equip")));
			scene.Run(2);
			Assert.True(animator.GetBool(Hash("Equip")));

			anim.PlayDelayedTrigger(Hash("Miss"), 0f);
			Assert.True(animator.GetBool(Hash("Miss")));
		}

		[Fact]
		public void CachedParametersAreWrittenOnChangeOrFirstAfterABind()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			scene.Run(1);
			// The controller skips writes of values it already wrote, so setting 3 again leaves
			// the 9 put straight into the Animator. ResetBinding clears that cache, so the next
			// write of 3 goes through; DistanceToDestination is written to StopDistance.
			anim.TargetDistance = 3f;
			animator.SetFloat(Hash("Target_Dist"), 9f);
			anim.TargetDistance = 3f;
			Assert.Equal(9f, animator.GetFloat(Hash("Target_Dist")));
			anim.ResetBinding();
			anim.TargetDistance = 3f;
			anim.DistanceToDestination = 1.5f;
			Assert.Equal(3f, animator.GetFloat(Hash("Target_Dist")));
			Assert.Equal(1.5f, animator.GetFloat(Hash("StopDistance")));

			// Entering combat also sets Equip, and sneaking forces the combat idle.
			anim.InCombat = true;
			Assert.True(animator.GetBool(Hash("InCombat")) && animator.GetBool(Hash("Equip")));
			anim.SetSneaking(true);
			Assert.True(anim.ForceCombatIdle && anim.IsSneaking());

			// TurnRate is written on the next frame and lasts one frame: 0 before, 30 after one
			// frame, 0 again after another.
			anim.TurnRate = 30f;
			Assert.Equal(0f, animator.GetFloat(Hash("TurnRate")));
			scene.Run(1);
			Assert.Equal(30f, animator.GetFloat(Hash("TurnRate")));
			scene.Run(1);
			Assert.Equal(0f, animator.GetFloat(Hash("TurnRate")));
		}

		[Fact]
		public void AmbientAnimationBlendsGracefullyWithItsPropsAndIsRemoved()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();
			AmbientAnimationGameData drink = ResourceManager.GetGameDataObject<AmbientAnimationGameData>(DrinkID);
			scene.Run(1);

			// Adding the drink loads its controller, named Drink, and blends into it instead of
			// switching instantly. It also equips one prop and hides the primary weapon slot.
			// Adding the same ambient again with instant set keeps the same controller object and
			// only marks the switch as instant.
			Assert.True(anim.AddAmbientAnimation(drink, false));
			RuntimeAnimatorController controller = animator.runtimeAnimatorController;
			Assert.Equal("Drink", controller.name);
			Assert.True(anim.AnimPlayer.IsBlendingController);
			Assert.False(anim.Instant);
			Assert.Single(equipment.EquippedProps);
			Assert.True(equipment.IsSlotHidden(EquipmentSlot.PrimaryWeapon));

			Assert.True(anim.AddAmbientAnimation(drink, true));
			Assert.Same(controller, animator.runtimeAnimatorController);
			Assert.True(anim.Instant);
			Assert.Same(drink, anim.ActiveAmbient.GameData);

			anim.RemoveAmbientAnimation(drink);
			Assert.False(anim.IsPlayingAmbient());
		}

		[Fact]
		public void AmbientAnimationWhoseControllerFailsToLoadUndoesItsProps()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();
			scene.Run(1);
			// When the controller fails to load, the add returns false and leaves no prop
			// equipped, no slot hidden and no ambient playing.
			Assert.False(anim.AddAmbientAnimation(ResourceManager.GetGameDataObject<AmbientAnimationGameData>(MissingControllerID), false));
			Assert.Empty(equipment.EquippedProps);
			Assert.False(equipment.IsSlotHidden(EquipmentSlot.PrimaryWeapon));
			Assert.False(anim.IsPlayingAmbient());
		}

		[Fact]
		public void ClipEventsAreRelayedOncePerFrame()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			AnimationController wolfAnim = scene.Hostile.GetComponent<AnimationController>();
			int footsteps = 0, shown = 0;
			anim.OnEventFootstep += (s, e) => footsteps++;
			anim.OnEventShowSlot += (s, e) => shown++;
			scene.Run(1);
			// Within one frame footsteps are relayed once no matter how many arrive, while
			// show-slot events are relayed every time (2); after a new frame, a footstep is
			// relayed again.
			anim.AnimEventFootstep();
			anim.AnimEventFootstep();
			anim.AnimEventShowSlot("PrimaryProp");
			anim.AnimEventShowSlot("PrimaryProp");
			Assert.Equal((1, 2), (footsteps, shown));
			scene.Run(1);
			anim.AnimEventFootstep();
			Assert.Equal(2, footsteps);

			// The test expects intParameter 9 to pick the Catastrophic shake, whose full duration
			// becomes the remaining shake time.
			anim.AnimEventScreenShake(new AnimationEvent { intParameter = 9, floatParameter = 0.2f });
			Assert.Equal(CameraControl.Instance.GetShakeDuration(ScreenShakeType.Catastrophic), CameraControl.Instance.ShakeTimeRemaining);

			// The event's string parameter carries the script's ID.
			anim.AnimEventGlobalScript(new AnimationEvent { stringParameter = ToastScriptID.ToString() });
			Assert.Equal(11, GlobalVariables.Instance.GetVariable("n_Toasts"));
		}

		[Fact]
		public void ScreenShakeIsSkippedOutOfSightAndSheatheInCombat()
		{
			MainScene scene = MainScene.Build();
			AnimationController wolfAnim = scene.Hostile.GetComponent<AnimationController>();
			AnimationController anim = Player(scene, out Animator animator);
			Equipment equipment = scene.PlayerCharacter.GetComponent<Equipment>();
			scene.Run(1);
			// With the wolf moved 100 units away and out of sight, its shake event leaves no shake
			// time.
			scene.Hostile.transform.position = new Vector3(100f, 0f, 0f);
			wolfAnim.AnimEventScreenShake(new AnimationEvent { intParameter = 3 });
			Assert.Equal(0f, CameraControl.Instance.ShakeTimeRemaining);

			// One sheathe event arrives in combat and one out of combat; the test then expects
			// SheatheWeapons(false) after a frame, and SheatheWeapons(true) after a third event,
			// both to return false.
			equipment.SheatheWeapons(false);
			anim.InCombat = true;
			anim.AnimEventSheathe();
			anim.InCombat = false;
			anim.AnimEventSheathe();
			scene.Run(1);
			Assert.False(equipment.SheatheWeapons(false));
			anim.AnimEventSheathe();
			Assert.False(equipment.SheatheWeapons(true));
		}

		[Fact]
		public void FadingClipsHitDoesNotBlockAFullWeightHitAfterAnInterrupt()
		{
			MainScene scene = MainScene.Build();
			AnimationController anim = Player(scene, out Animator animator);
			int hits = 0;
			anim.OnEventHit += (s, e) => hits++;
			scene.Run(1);
			// After an interrupt, a hit from a clip fading at weight 0.4 is dropped without
			// blocking the next hit; a full-weight hit is relayed once, and a repeat in the same
			// frame is not.
			anim.Interrupt();
			anim.AnimEventHit(new AnimationEvent { animatorClipInfo = new AnimatorClipInfo { weight = 0.4f } });
			Assert.Equal(0, hits);
			anim.AnimEventHit(new AnimationEvent { animatorClipInfo = new AnimatorClipInfo { weight = 1f } });
			anim.AnimEventHit(new AnimationEvent { animatorClipInfo = new AnimatorClipInfo { weight = 1f } });
			Assert.Equal(1, hits);
		}
	}
}
