/*
 * Tests the smart camera. It covers when follow turns on and off, how its focus leads toward the
 * pointer, the spring pulling it to the focus, the objects it tracks, and the kill camera's zoom,
 * slow time and title. Each test builds a scene with MainScene.Build and advances it frame by
 * frame with Run. Tracked lists are read back from debug overlay text, which is drawn only while
 * the static SmartCamera.DrawDebug is set. Tests that set it, or that replace GameState.Option,
 * undo the change in finally so it can't leak into other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Game.UI;
using Host;
using UnityEngine;
using Xunit;
using Target = Game.SmartCamera.TrackingTargetType;

namespace Tests.World
{
	public class SmartCameraTests
	{
		/// <summary>
		/// An enemy kill that ends the encounter may show any of these titles, so the test accepts
		/// each of them.
		/// </summary>
		private static readonly string[] EncounterComplete = { "Victory.", "Battle won.", "Encounter complete." };

		/// <summary>
		/// The names the camera's debug overlay lists for a tracked type, or for the filtered party
		/// when type is null.
		/// </summary>
		private static string[] Tracked(Target? type)
		{
			// The overlay text is read fresh on each call, so it reflects the last frame run.
			string text = UIDebug.Instance.GetText("SmartCameraDebug");
			if (type == null)
			{
				// 27 is the length of the header including its newline. Everything after it is one
				// party member name per line.
				return text.Substring(text.IndexOf("-- Tracked Party Members: \n") + 27).Split('\n', StringSplitOptions.RemoveEmptyEntries);
			}
			// For a type, the overlay line reads "---Type: names" with names separated by spaces.
			// If no such line exists, the empty group value splits into an empty array.
			return Regex.Match(text, "---" + type + ": ([^\n]*)").Groups[1].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		}

		private static MainScene BuildWithDebugOverlay()
		{
			MainScene scene = MainScene.Build();
			SmartCamera.DrawDebug = true;
			return scene;
		}

		private static GameObject AddCompanion(MainScene scene, string name, Vector3 position)
		{
			// The companion gets player stats and the party team, and the added PartyMember puts
			// it among the members the camera filters.
			GameObject companion = scene.BuildCharacter(name, MainScene.PlayerStatsID, MainScene.PartyTeamID, position, false);
			companion.AddComponent<PartyMember>();
			return companion;
		}

		private static void KillCamOn()
		{
			// A fresh GameMode keeps options set by earlier tests from changing what the kill
			// camera does.
			GameState.Option = new GameMode();
			GameState.Option.SetOption(GameOption.BoolOption.USE_KILL_CAMERA, true);
		}

		private static void AssertNear(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
		}

		[Fact]
		public void FollowIsSwitchedByStartCancelPanAndMoveCommandsWithItsEvent()
		{
			MainScene scene = MainScene.Build();
			SmartCamera camera = scene.SmartCamera;
			CameraControl.Instance.enabled = false;
			scene.Run(1);
			// Cancelling before subscribing gives a known off state. The second StartFollow raises
			// no event, so changes records only true, false, true.
			camera.CancelFollow();
			var changes = new List<bool>();
			camera.OnFollowActiveChanged.Subscribe(active => changes.Add(active));
			camera.StartFollow();
			camera.StartFollow();
			Assert.True(camera.IsFollowActive && camera.ShouldUseSmartCameraFocusLocation());

			camera.OnCameraPan();
			Assert.False(camera.IsFollowActive || camera.ShouldUseSmartCameraFocusLocation());

			scene.PlayerCharacter.transform.position = new Vector3(0f, 0f, -12f);
			Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.zero);
			// The move command turns follow back on, but the focus is only used once some frames
			// have passed; after 4 frames it is.
			camera.OnPartyMoveCommand();
			Assert.True(camera.IsFollowActive);
			Assert.False(camera.ShouldUseSmartCameraFocusLocation());
			scene.Run(4);
			Assert.True(camera.ShouldUseSmartCameraFocusLocation());
			// The mouse is at the origin, 12 from the party: the focus leads 5 toward it, to (0, 0, -7),
			// which the camera, looking 45 degrees down, sees from 6.5 above and behind. A camera
			// already there stays there.
			AssertNear(new Vector3(0f, 6.5f, -13.5f), camera.GetCameraFocusLocation(new Vector3(0f, 6.5f, -13.5f)));
			Assert.Equal(new[] { true, false, true }, changes);

			camera.CancelFollow();
			Assert.Equal(new[] { true, false, true, false }, changes);
		}

		[Fact]
		public void TheCameraFollowsTheWalkingPlayerAndAShakeMovesItWithinItsStrength()
		{
			MainScene scene = MainScene.Build();
			Transform camera = Camera.main.transform;
			scene.Run(1);
			// After walking to x = -10 for 300 frames, the camera sits exactly (0, 10, -10) from
			// the player.
			scene.PlayerCharacter.GetComponent<Mover>().PathTo(new Vector3(-10f, 0f, 0f), 0.1f, Game.GameData.MovementType.Walk);
			scene.Run(300);
			Vector3 followed = scene.PlayerCharacter.transform.position + new Vector3(0f, 10f, -10f);
			Assert.True(followed.x < -9.9f);
			AssertNear(followed, camera.position);

			// The farthest the camera strays while ShakeTimeRemaining is positive lies between
			// 0.25 and 0.5, the event's floatParameter. When the shake runs out, the camera is
			// back on the followed spot.
			scene.PlayerCharacter.GetComponent<AnimationController>().AnimEventScreenShake(new AnimationEvent { intParameter = 6, floatParameter = 0.5f });
			float farthest = 0f;
			while (CameraControl.Instance.ShakeTimeRemaining > 0f)
			{
				scene.Run(1);
				farthest = Mathf.Max(farthest, (camera.position - followed).magnitude);
			}
			Assert.InRange(farthest, 0.25f, 0.5f);
			AssertNear(followed, camera.position);
		}

		[Fact]
		public void TheFocusLeadsTowardTheGroundUnderThePointer()
		{
			MainScene scene = MainScene.Build();
			SmartCamera camera = scene.SmartCamera;
			Camera view = Camera.main;
			CameraControl.Instance.enabled = false;
			scene.Run(1);
			// The pointer goes over ground points 12 to either side of the origin.
			// WorldMousePosition must map back to each point before the move command uses it.
			foreach (Vector3 ground in new[] { new Vector3(-12f, 0f, 0f), new Vector3(12f, 0f, 0f) })
			{
				Input.mousePosition = view.WorldToScreenPoint(ground);
				AssertNear(ground, GameInput.WorldMousePosition);
				camera.OnPartyMoveCommand();
				scene.Run(1);
				// The camera centres the party at the origin from (0, 10, -10); the move command leads 5.
				Vector3 lead = view.transform.position + ground.normalized * 5f;
				AssertNear(lead, camera.GetCameraFocusLocation(lead));
			}

			// Holding the middle button while the pointer is at (12, 0, 0) changes the lead from 5
			// to 12 × 0.65 / 1.65 ≈ 4.73 toward the pointer.
			Input.SetKey(KeyCode.Mouse2, true);
			scene.Run(1);
			Vector3 hedged = view.transform.position + new Vector3(12f * 0.65f / 1.65f, 0f, 0f);
			AssertNear(hedged, camera.GetCameraFocusLocation(hedged));
		}

		[Fact]
		public void LevelLoadFollowsPerTheOptionAfterALockAndOverridesDecide()
		{
			MainScene scene = MainScene.Build();
			SmartCamera camera = scene.SmartCamera;
			scene.Run(1);
			// A level load starts follow at once, but the focus stays unused after 140 frames and
			// is used after 160.
			GameState.OnLevelLoaded.Trigger("AR_0001");
			Assert.True(camera.IsFollowActive);
			scene.Run(140);
			Assert.False(camera.ShouldUseSmartCameraFocusLocation());
			scene.Run(20);
			Assert.True(camera.ShouldUseSmartCameraFocusLocation());

			try
			{
				// Loading overrides everything, and ForceDisabled beats active follow.
				// ForceEnabled switches the focus on even after CancelFollow. IsLoading is reset
				// in finally in case an assertion fails while it is set.
				GameState.IsLoading = true;
				Assert.False(camera.ShouldUseSmartCameraFocusLocation());
				GameState.IsLoading = false;
				camera.SetCameraTrackingState(SmartCamera.TrackingState.ForceDisabled);
				Assert.False(camera.ShouldUseSmartCameraFocusLocation());
				camera.CancelFollow();
				camera.SetCameraTrackingState(SmartCamera.TrackingState.ForceEnabled);
				Assert.True(camera.ShouldUseSmartCameraFocusLocation());
			}
			finally
			{
				GameState.IsLoading = false;
			}
		}

		[Fact]
		public void SpringPullsTheCameraTowardTheFocusWithACappedStep()
		{
			MainScene scene = MainScene.Build();
			SmartCamera camera = scene.SmartCamera;
			scene.Run(100);
			// Tracing the first step from x = 2 at rest: acceleration is -6.25 × 2 = -12.5,
			// velocity becomes -1.25 over the capped 0.1, and x = 2 - 0.125 = 1.875.
			EngineLoop.Step(0.5f);
			// Tune 5, damp 4: k = 6.25, from 2 beside where the camera looks at the party at the
			// origin, (0, 10, -10), back toward it, dt capped at 0.1.
			AssertNear(new Vector3(1.875f, 10f, -10f), camera.GetCameraFocusLocation(new Vector3(2f, 10f, -10f)));
			// Reaching 1.5 in one 0.1 step means the velocity after the step is (1.5 - 2) / 0.1 =
			// -5.
			camera.StartFollow();
			// Tune 10: k = 25, with the velocity of -1.25 carried over.
			AssertNear(new Vector3(1.5f, 10f, -10f), camera.GetCameraFocusLocation(new Vector3(2f, 10f, -10f)));
		}

		[Fact]
		public void TrackedListsHoldOneScriptedObjectAndDropDelayedAndInactiveObjects()
		{
			MainScene scene = BuildWithDebugOverlay();
			try
			{
				SmartCamera camera = scene.SmartCamera;
				// ScriptedObject holds only one object, so adding the statue replaces the
				// innkeeper. The delayed removals keep their objects for now. Re-adding the
				// innkeeper as a point of interest keeps it tracked. The inactive door listener
				// drops out of the NPCBark list.
				camera.AddAdditionalGameObjectToFollow(Target.ScriptedObject, scene.Innkeeper);
				camera.AddAdditionalGameObjectToFollow(Target.ScriptedObject, scene.Statue.gameObject);
				camera.AddAdditionalGameObjectToFollow(Target.PointOfInterest, scene.Innkeeper);
				camera.AddAdditionalGameObjectToFollow(Target.NPCBark, scene.DoorListener.gameObject);
				camera.RemoveGameObjectToFollow(Target.ScriptedObject, scene.Statue.gameObject, 1f);
				camera.RemoveGameObjectToFollow(Target.PointOfInterest, scene.Innkeeper, 1f);
				camera.AddAdditionalGameObjectToFollow(Target.PointOfInterest, scene.Innkeeper);
				scene.DoorListener.gameObject.SetActive(false);
				scene.Run(1);
				Assert.Equal(new[] { "Statue" }, Tracked(Target.ScriptedObject));
				Assert.Empty(Tracked(Target.NPCBark));
				// By 32 frames the statue's delayed removal has taken effect. The re-added
				// innkeeper remains.
				scene.Run(31);
				Assert.Empty(Tracked(Target.ScriptedObject));
				Assert.Equal(new[] { "Innkeeper" }, Tracked(Target.PointOfInterest));
			}
			finally
			{
				SmartCamera.DrawDebug = false;
			}
		}

		[Fact]
		public void AnObjectQueuedForRemovalUnderTwoTypesLeavesBoth()
		{
			MainScene scene = BuildWithDebugOverlay();
			try
			{
				SmartCamera camera = scene.SmartCamera;
				// The same hostile queued for removal under Enemy and under PointOfInterest is
				// gone from both lists after 32 frames.
				camera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Hostile);
				camera.AddAdditionalGameObjectToFollow(Target.PointOfInterest, scene.Hostile);
				camera.RemoveGameObjectToFollow(Target.Enemy, scene.Hostile, 1f);
				camera.RemoveGameObjectToFollow(Target.PointOfInterest, scene.Hostile, 1f);
				scene.Run(32);
				Assert.Empty(Tracked(Target.Enemy));
				Assert.Empty(Tracked(Target.PointOfInterest));
			}
			finally
			{
				SmartCamera.DrawDebug = false;
			}
		}

		[Fact]
		public void PartyFilterDropsMembersTooFarFromTheLeader()
		{
			MainScene scene = BuildWithDebugOverlay();
			try
			{
				// A companion 2 away and one 20 away are both tracked. Moving the second to 200
				// away drops it from the list within 40 frames.
				AddCompanion(scene, "Companion A", new Vector3(0f, 0f, -2f));
				GameObject far = AddCompanion(scene, "Companion B", new Vector3(0f, 0f, -20f));
				scene.Run(2);
				Assert.Equal(new[] { "Player Character", "Companion A", "Companion B" }, Tracked(null));

				far.transform.position = new Vector3(0f, 0f, -200f);
				scene.Run(40);
				Assert.Equal(new[] { "Player Character", "Companion A" }, Tracked(null));
			}
			finally
			{
				SmartCamera.DrawDebug = false;
			}
		}

		[Fact]
		public void EnemyKillCamZoomsSlowsAndTitlesThenReverts()
		{
			MainScene scene = MainScene.Build();
			try
			{
				KillCamOn();
				scene.SmartCamera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Hostile);
				scene.Run(1);
				// The death zooms to 0.7, slows time to 0.25 and titles the encounter's end. After
				// 115 frames time is still slowed. By 125 the override is back to -1 and the zoom
				// is back to 1.
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				Assert.Equal(0.7f, CameraControl.Instance.SyncSettings.GetZoomLevel());
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
				Assert.Contains(UIHudTitleText.Instance.Title, EncounterComplete);
				Assert.True(scene.SmartCamera.ShouldUseSmartCameraFocusLocation());

				scene.Run(115);
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
				scene.Run(10);
				Assert.Equal(-1f, TimeController.Instance.OverrideTime);
				Assert.Equal(1f, CameraControl.Instance.SyncSettings.GetZoomLevel());
			}
			finally
			{
				GameState.Option = new GameMode();
			}
		}

		[Fact]
		public void KillCamZoomBringsTheViewCloserThenPutsItBack()
		{
			MainScene scene = MainScene.Build();
			try
			{
				KillCamOn();
				scene.SmartCamera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Hostile);
				scene.Run(1);
				// The camera looks at a focus 10 below and 10 ahead of it; this is how far from the
				// screen's centre a point 1 beside that focus shows.
				Func<float> spread = () =>
				{
					Vector3 focus = Camera.main.transform.position + new Vector3(0f, -10f, 10f);
					Vector3 screen = Camera.main.WorldToScreenPoint(focus + Vector3.right);
					return ((Vector2)screen - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f)).magnitude;
				};
				float before = spread();
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				scene.Run(1);
				// A zoom of 0.7 makes that offset 1 / 0.7 ≈ 1.43 times larger, and by 126 frames
				// it is back to before.
				Assert.Equal(before / 0.7f, spread(), 3);
				scene.Run(125);
				Assert.Equal(before, spread(), 3);
			}
			finally
			{
				GameState.Option = new GameMode();
			}
		}

		[Fact]
		public void KillCamNeedsATrackedNearbyEnemyAndTheOption()
		{
			MainScene scene = MainScene.Build();
			try
			{
				// Three deaths should trigger nothing: one before the option is on, one 19 away,
				// and one with the frequency set to Never. OverrideTime stays -1.
				scene.SmartCamera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Hostile);
				scene.Run(1);
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				KillCamOn();
				scene.Hostile.transform.position = new Vector3(0f, 0f, 19f);
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				scene.Hostile.transform.position = new Vector3(10f, 0f, 0f);
				GameState.Option.KillCamEnemyKilledFrequency = GameMode.KillCamFrequency.Never;
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				Assert.Equal(-1f, TimeController.Instance.OverrideTime);

				// With LastOnly, a second tracked enemy stops the kill camera. Always triggers it
				// with a kill title.
				GameState.Option.KillCamEnemyKilledFrequency = GameMode.KillCamFrequency.LastOnly;
				scene.SmartCamera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Innkeeper);
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				Assert.Equal(-1f, TimeController.Instance.OverrideTime);
				GameState.Option.KillCamEnemyKilledFrequency = GameMode.KillCamFrequency.Always;
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
				Assert.Contains(UIHudTitleText.Instance.Title, new[] { "Kill.", "Enemy slain.", "Enemy down." });

				// A player pause ends the slow motion within one frame.
				TimeController.Instance.IsPlayerPaused = true;
				scene.Run(1);
				Assert.Equal(-1f, TimeController.Instance.OverrideTime);
			}
			finally
			{
				GameState.Option = new GameMode();
			}
		}

		[Fact]
		public void FriendlyKnockoutKillCamTitlesTheFallenParty()
		{
			MainScene scene = MainScene.Build();
			try
			{
				KillCamOn();
				GameState.Option.KillCamFriendlyKnockedOutFrequency = GameMode.KillCamFrequency.Always;
				scene.Run(1);
				// A downed player gets the fallen-party title and the same 0.25 slow motion.
				CombatEventManager.Instance.OnCharacterDowned(scene.PlayerCharacter);
				Assert.Equal("The party has fallen.", UIHudTitleText.Instance.Title);
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
			}
			finally
			{
				GameState.Option = new GameMode();
			}
		}

		[Fact]
		public void KillCamShowsNoFlavourTextWhenItIsAllOff()
		{
			MainScene scene = MainScene.Build();
			try
			{
				KillCamOn();
				// With flavour text AllOff, both a kill and a knockout still slow time to 0.25 but
				// leave the title empty.
				GameState.Option.KillCamFlavorDisplayMode = GameMode.KillCamFlavorMode.AllOff;
				GameState.Option.KillCamFriendlyKnockedOutFrequency = GameMode.KillCamFrequency.Always;
				scene.SmartCamera.AddAdditionalGameObjectToFollow(Target.Enemy, scene.Hostile);
				scene.Run(1);
				CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
				Assert.Equal(string.Empty, UIHudTitleText.Instance.Title);
				scene.Run(125);
				CombatEventManager.Instance.OnCharacterDowned(scene.PlayerCharacter);
				Assert.Equal(0.25f, TimeController.Instance.OverrideTime);
				Assert.Equal(string.Empty, UIHudTitleText.Instance.Title);
			}
			finally
			{
				GameState.Option = new GameMode();
			}
		}
	}
}
