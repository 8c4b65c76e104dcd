/*
 * Covers the combat event flow. It checks how deaths and the start of combat reach
 * CombatEventManager subscribers and scene listeners, and how GameState.InCombat turns on and off
 * in a real fight. It also covers a listener that toggles another while an event is being sent,
 * combat pets that follow their owner, and where event args place an event. GameState flags and
 * static subscriptions outlive a scene, so the tests that change them restore them in finally
 * blocks.
 */
namespace Tests.Combat
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Game;
	using Game.AI;
	using Game.GameData;
	using Host;
	using Onyx;
	using Tests.AI;
	using UnityEngine;
	using Xunit;

	public class CombatEventTests
	{
		[Fact]
		public void DeathsAndCombatStartReachTheListenersByTheirRelationToThePlayer()
		{
			MainScene scene = Fight.Scene();
			var events = new List<(ScriptEvent.ScriptEvents, GameObject)>();
			CombatEventManager.Instance.OnCombatEvent.Subscribe((evnt, source) => events.Add((evnt, source)));
			try
			{
				GameState.InCombat = true;
				scene.Hostile.GetComponent<Health>().AddHealth((AdjustedValue)(-1000f), scene.PlayerCharacter);
				// A bare GameObject with no components is reported dead as well; the expected
				// events below show that it adds nothing.
				CombatEventManager.Instance.OnCharacterDeath(new GameObject("Rock"));
			}
			finally
			{
				GameState.InCombat = false;
			}
			Assert.Equal((1, 1), (Fight.Count(MainScene.EncountersVariable), Fight.Count(MainScene.HostileDeathsVariable)));
			// The order is: the encounter start with no source, the wolf's hostile death, and then
			// the encounter end.
			Assert.Equal(new[] { (ScriptEvent.ScriptEvents.OnEncounterStartCombat, (GameObject)null), (ScriptEvent.ScriptEvents.OnHostileDeath, scene.Hostile), (ScriptEvent.ScriptEvents.OnEncounterEnd, null) }, events);
		}

		[Fact]
		public void AFightStartsCombatWithoutRegenerationAndTheWolfsDeathEndsIt()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			Health playerHealth = player.GetComponent<Health>();
			Health wolf = scene.Hostile.GetComponent<Health>();
			AITest.Equip(player, AITest.SwordID);
			scene.Hostile.transform.position = new Vector3(1.5f, 0f, 0f);
			scene.Run(1);
			// The player is hurt by 10 first, so that any regeneration later would be visible.
			playerHealth.AddHealth((AdjustedValue)(-10f));
			int starts = 0, ends = 0;
			System.Action onStart = () => starts++, onEnd = () => ends++;
			GameState.OnCombatStart.Subscribe(onStart);
			GameState.OnCombatEnd.Subscribe(onEnd);
			try
			{
				AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
				AITest.Stack(player).PushBehavior(attack);
				// Waits until the intro animation timer reaches 1 and then raises the hit event by
				// hand to land the blow.
				Assert.True(AITest.RunUntil(scene, () => ((AttackIntroState)attack.CurrentState).AnimationTimer >= 1f));
				AITest.Raise(player, "AnimEventHit");
				Assert.True(AITest.RunUntil(scene, () => GameState.InCombat, 90));
				// For 150 frames of combat neither health may rise, so there is no regeneration
				// while in combat.
				for (int i = 0; i < 150; i++)
				{
					(float player, float wolf) before = (playerHealth.CurrentHealth, wolf.CurrentHealth);
					scene.Run(1);
					Assert.True(GameState.InCombat);
					Assert.True(playerHealth.CurrentHealth <= before.player && wolf.CurrentHealth <= before.wolf);
				}
				Assert.Equal(1, Fight.Count(MainScene.EncountersVariable));
				wolf.Kill(player);
				scene.Run(1);
				// One frame after the wolf dies, combat is over; within the next 150 frames the
				// player regenerates.
				Assert.False(GameState.InCombat);
				float afterFight = playerHealth.CurrentHealth;
				scene.Run(150);
				Assert.True(playerHealth.CurrentHealth > afterFight);
				Assert.Equal((1, 1), (starts, ends));

				using (var log = new ErrorLog())
				{
					// Destroying the dead wolf after combat must log no errors.
					UnityEngine.Object.Destroy(scene.Hostile);
					scene.Run(1);
					Assert.Empty(log.Errors);
				}
			}
			finally
			{
				GameState.InCombat = false;
				// The same delegate instances kept in locals are needed here to unsubscribe them.
				GameState.OnCombatStart.Unsubscribe(onStart);
				GameState.OnCombatEnd.Unsubscribe(onEnd);
			}
		}

		/// <summary>
		/// On every event it receives, this listener flips the enabled flag of Other.
		/// </summary>
		private class TogglingListener : CombatEventListener
		{
			public CombatEventListener Other;

			public override void ExecuteSecript(ScriptEvent.ScriptEvents evnt)
			{
				Other.enabled = !Other.enabled;
			}
		}

		[Fact]
		public void AListenerMayTurnListenersOnAndOffWhileAnEventIsSent()
		{
			MainScene scene = Fight.Scene();
			TogglingListener toggling = new GameObject("Toggling").AddComponent<TogglingListener>();
			toggling.Other = scene.CombatListener;
			scene.Hostile.GetComponent<Health>().AddHealth((AdjustedValue)(-1000f), scene.PlayerCharacter);
			// The first death toggled the scene's listener off while the event was being sent; the
			// second death turns it back on.
			Assert.False(scene.CombatListener.enabled);
			Fight.Wolf(scene, "Second", new Vector3(12f, 0f, 0f)).GetComponent<Health>().Kill();
			Assert.True(scene.CombatListener.enabled);
		}

		[Fact]
		public void ACombatPetFollowsItsOwnersLevelAndSneakAndComesBackWhileItsAbilityIsOn()
		{
			MainScene scene = Fight.Scene();
			scene.PlayerCharacter.GetComponent<CharacterStats>().LevelUpToLevel(4);
			CombatPetManager pets = scene.PlayerCharacter.GetComponent<CombatPetManager>();
			GenericAbility call = scene.PlayerCharacter.GetComponent<AbilityList>().AddAbility(Fight.Data<GenericAbilityGameData>("Combat Call Pet"), AbilitySource.Ability);
			Assert.True(call.Activate(scene.PlayerCharacter));
			call.Attack.ResolveImmediately(scene.PlayerCharacter);
			GameObject pet = pets.Pet;
			// The pet takes its owner's level, 4, at the moment it is summoned.
			Assert.Equal(4, pet.GetComponent<CharacterStats>().Level);
			UnityEngine.Object.Destroy(pet);
			scene.Run(2);
			// Within two frames a destroyed pet is replaced by a new object while the ability
			// stays on.
			Assert.NotNull(pets.Pet);
			Assert.NotSame(pet, pets.Pet);
			Stealth.SetInStealthMode(scene.PlayerCharacter, true, false);
			scene.Run(1);
			// The owner's stealth passes to the pet within one frame.
			Assert.True(Stealth.IsInStealthMode(pets.Pet, false));

			// PreSave runs before Save. The stream then starts with the calling ability's unique
			// ID, followed by a true flag.
			pets.PreSave();
			var stream = new MemoryStream();
			pets.Save(new BinaryWriter(stream));
			var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
			Assert.Equal(call.GetUniqueID(), PersistentUtils.ReadGuid(reader));
			Assert.True(PersistentUtils.ReadBool(reader));
		}

		[Fact]
		public void CombatEventArgsPlaceTheEventAtItsVictim()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 2f, 3f);
			var places = new List<Vector3>();
			Health wolf = scene.Hostile.GetComponent<Health>();
			wolf.OnDeath.Subscribe((go, e) => places.Add(e.Destination));
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			attack.OnEntered += (a, e) => places.Add(e.Destination);
			attack.Enter(scene.Hostile);
			wolf.Kill(scene.PlayerCharacter);
			// OnEntered fires first and gives Vector3.zero; the death then gives the wolf's
			// position (1,2,3).
			Assert.Equal(new[] { Vector3.zero, new Vector3(1f, 2f, 3f) }, places);
		}
	}
}
