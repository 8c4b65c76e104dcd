/*
 * Exercises world-object behaviour end to end. Most tests build a fresh MainScene, advance it a
 * set number of frames with Run, and then assert on what its objects expose. Save and load tests
 * write through a BinaryWriter into a MemoryStream and read the bytes back, passing a version
 * number to Load. Tests that change static state, such as GameState.IsLoading or
 * UICamera.hoveredObject, restore it in finally blocks because that state outlives the scene and
 * would leak into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.World
{
	public class WorldObjectTests
	{
		/// <summary>
		/// Game data IDs resolved through ResourceManager in the achievement round-trip test: the
		/// first two as ChallengeGameData, the third as GodChallengeGameData.
		/// </summary>
		private static readonly Guid FirstBloodID = new Guid("dfdd7f86-5d88-48b2-9579-a6a85937917c");
		private static readonly Guid WellRestedAchievementID = new Guid("e5dadb72-0adc-48e3-8b58-a398a62eba0e");
		private static readonly Guid FrailID = new Guid("4566d038-c6dc-4a1f-b9d9-aa36c64d2771");

		/// <summary>
		/// Walks down index levels from the handle pivot, each time taking the single child whose
		/// name ends in "(Clone)". Index 0 is the pivot itself and index 4 is the fourth cloned
		/// mesh. Single throws if a level has no clone or several, so a change in how the chain
		/// nests also fails the test.
		/// </summary>
		private static Transform Mesh(VerletFlail flail, int index)
		{
			Transform mesh = flail.HandlePivot;
			for (int i = 0; i < index; i++)
			{
				mesh = mesh.Cast<Transform>().Single(child => child.name.EndsWith("(Clone)"));
			}
			return mesh;
		}

		[Fact]
		public void FlailBuildsItsChainOnTheFirstFrameAndSwingsDownUnderGravity()
		{
			MainScene scene = MainScene.Build();
			VerletFlail flail = scene.Flail;
			Vector3 handle = flail.HandlePivot.position;
			// The pivot has no children before the first frame, so the chain is only built once
			// the scene runs.
			Assert.Equal(0, flail.HandlePivot.childCount);
			scene.Run(1);
			Assert.Equal("Ball Mesh(Clone)", Mesh(flail, 4).name);
			// After one frame the ball sits within 0.01 of a point 0.3 to the handle's right, yet
			// already lower than the handle, so gravity has acted by less than that tolerance.
			Assert.True((Mesh(flail, 4).position - (handle + new Vector3(0.3f, 0f, 0f))).magnitude < 0.01f);
			Assert.True(Mesh(flail, 4).position.y < handle.y);

			// After 600 frames the chain has settled straight down, with mesh i expected 0.1*(i-1)
			// below the handle. For example, mesh 4 sits 0.3 below, so the 0.3 horizontal span has
			// swung to vertical.
			scene.Run(600);
			for (int i = 1; i <= 4; i++)
			{
				Vector3 hanging = handle + new Vector3(0f, -0.1f * (i - 1), 0f);
				Assert.True((Mesh(flail, i).position - hanging).magnitude < 0.02f, "mesh " + i + " at " + Mesh(flail, i).position);
			}
		}

		[Fact]
		public void StatueGeneratesItsModelScaledAndRegeneratesIt()
		{
			MainScene scene = MainScene.Build();
			GenericAppearance statue = scene.Statue;
			GameObject firstModel = statue.Model;
			Assert.Equal("Statue_Model(Clone)", firstModel.name);
			Assert.Same(statue.transform.Find(GenericAppearance.ModelTransformName), firstModel.transform.parent);
			// Only Hair and Plume get " XP" renderer copies, which use the transparent hair shader
			// while the original Hair keeps Game/Hair.
			Renderer[] copies = firstModel.GetComponentsInChildren<Renderer>().Where(r => r.name.EndsWith(" XP")).ToArray();
			Assert.Equal(new[] { "Hair", "Plume" }, copies.Select(r => r.transform.parent.name));
			Assert.All(copies, r => Assert.Equal("Game/Internal/HairTransparent", r.sharedMaterial.shader.name));
			Assert.Equal("Game/Hair", firstModel.transform.Find("Hair").GetComponent<Renderer>().sharedMaterial.shader.name);
			Assert.NotNull(statue.GetComponent<Animator>());
			Assert.Equal(Vector3.one * 1.5f, statue.transform.localScale);

			int generated = 0;
			statue.OnPostGenerate += () => generated++;
			// Scale is checked after one frame: the base scale of 1.5 times the extra multiplier
			// of 2 gives 3. OnPostGenerate fires exactly once, the old model tests false as a
			// destroyed Unity object, and only one model transform remains.
			statue.AddExtraScaleMultiplier(2f);
			statue.Regenerate();
			scene.Run(1);
			Assert.Equal(1, generated);
			Assert.Equal(Vector3.one * 3f, statue.transform.localScale);
			Assert.False(firstModel);
			Assert.Single(statue.transform.Cast<Transform>(), child => child.name == GenericAppearance.ModelTransformName);
		}

		[Fact]
		public void AchievementsRoundTripAndOlderSavesHoldNoGodChallenges()
		{
			MainScene scene = MainScene.Build();
			GlobalAchievementData achievements = scene.Achievements;
			achievements.CompletedAchievements.Add(ResourceManager.GetGameDataObject<ChallengeGameData>(FirstBloodID));
			achievements.CompletedAchievements.Add(ResourceManager.GetGameDataObject<ChallengeGameData>(WellRestedAchievementID));
			achievements.TrackedAchievementStats.AddRange(new[] { 3, 7 });
			achievements.CompletedGodChallenges.Add(ResourceManager.GetGameDataObject<GodChallengeGameData>(FrailID));
			var stream = new MemoryStream();
			achievements.Save(new BinaryWriter(stream));
			byte[] saved = stream.ToArray();

			var loaded = new GlobalAchievementData();
			// Reading as version 2 restores all three collections in their saved order.
			loaded.Load(new BinaryReader(new MemoryStream(saved)), 2);
			Assert.Equal(achievements.CompletedAchievements, loaded.CompletedAchievements);
			Assert.Equal(new[] { 3, 7 }, loaded.TrackedAchievementStats);
			Assert.Equal(achievements.CompletedGodChallenges, loaded.CompletedGodChallenges);

			// The same loaded object is reused, so counts of 2 and 0 show that Load replaces the
			// lists instead of appending. Version 1 yields no god challenges even though the bytes
			// contain them.
			loaded.Load(new BinaryReader(new MemoryStream(saved)), 1);
			Assert.Equal(2, loaded.CompletedAchievements.Count);
			Assert.Empty(loaded.CompletedGodChallenges);

			// With one saved byte corrupted, version 2 loading puts ChallengeGameData.Empty in
			// place of the first achievement instead of failing, while version 3 makes Load throw.
			saved[4] ^= 0xFF;
			loaded.Load(new BinaryReader(new MemoryStream(saved)), 2);
			Assert.Same(ChallengeGameData.Empty, loaded.CompletedAchievements[0]);
			Assert.Throws<Exception>(() => loaded.Load(new BinaryReader(new MemoryStream(saved)), 3));
		}

		[Fact]
		public void AdjustedValuesFloorInIntegerModeAndInvertMultipliers()
		{
			// In integer mode results are floored: 10 + 2.7 gives 12 and 10 - 0.5 = 9.5 gives 9.
			// Float mode keeps 12.7. With InvertIncomingMultipliers set, multiplying 10 by 2
			// divides instead and gives 5.
			Assert.Equal(12f, (new AdjustedValue(10) + 2.7f).Value);
			Assert.Equal(9f, (new AdjustedValue(10) - 0.5f).Value);
			Assert.Equal(12.7f, (new AdjustedValue(10f) + 2.7f).Value, 4);
			var inverted = new AdjustedValue(10f) { InvertIncomingMultipliers = true };
			Assert.Equal(5f, (inverted * 2f).Value, 4);
			Assert.Equal(15f, (new AdjustedValue(10) * 1.5f).Value, 4);
		}

		[Fact]
		public void TimerFinishesOnceAfterItsDelayAndPausesWhileLoading()
		{
			MainScene scene = MainScene.Build();
			Timer timer = scene.Timer;
			timer.StartTimer();
			try
			{
				GameState.IsLoading = true;
				scene.Run(30);
				// Delay keeps its configured value while loading frames pass.
				Assert.Equal(2f, timer.Delay);
			}
			finally
			{
				GameState.IsLoading = false;
			}
			// The 30 loading frames do not count toward the delay: 58 later frames are not enough
			// but 61 are.
			scene.Run(58);
			Assert.Equal(0, GlobalVariables.Instance.GetVariable("n_TimerFinished"));
			scene.Run(3);
			Assert.Equal(1, GlobalVariables.Instance.GetVariable("n_TimerFinished"));
			// Another 60 frames leave the count at 1, so a finished timer does not fire again by
			// itself.
			scene.Run(60);
			Assert.Equal(1, GlobalVariables.Instance.GetVariable("n_TimerFinished"));

			// The timer is saved while running with a 1.5 delay and stopped before loading. Load
			// restores the running state, and 50 frames then finish it, raising the count to 2.
			timer.Delay = 1.5f;
			timer.StartTimer();
			var stream = new MemoryStream();
			timer.Save(new BinaryWriter(stream));
			timer.StopTimer();
			timer.Load(new BinaryReader(new MemoryStream(stream.ToArray())), 1);
			scene.Run(50);
			Assert.Equal(2, GlobalVariables.Instance.GetVariable("n_TimerFinished"));
		}

		[Fact]
		public void TimerRestartedByItsFinishScriptRunsAgain()
		{
			MainScene scene = MainScene.Build();
			// Appending a StartTimer call to the finish event makes the timer restart itself every
			// time it finishes.
			scene.Timer.GetComponent<ScriptEvent>().Events[0].Scripts.Add(new ScriptCall { Function = "StartTimer" });
			scene.Timer.StartTimer();
			scene.Run(61);
			int finished = GlobalVariables.Instance.GetVariable("n_TimerFinished");
			// By frame 61 the self-restarting timer may already have finished more than once, so
			// only a lower bound is checked.
			Assert.True(finished >= 1);
			// Restarted with its delay used up, it finishes again on each frame.
			scene.Run(5);
			Assert.Equal(finished + 5, GlobalVariables.Instance.GetVariable("n_TimerFinished"));
		}

		[Fact]
		public void NewShotTakesItsDefaultsOnItsFirstLoad()
		{
			// A new Shot with non-default values has them overwritten on its first
			// OnAfterDeserialize with Walk, true, true, 1 and 5. A second call keeps the 0.8 zoom,
			// so the defaulting happens only once.
			var shot = new Shot { PartyMoveType = Game.GameData.MovementType.Run, WaitForActors = false, FailsafeTimer = 0f };
			shot.OnAfterDeserialize();
			Assert.Equal((Game.GameData.MovementType.Walk, true, true, 1f, 5f), (shot.PartyMoveType, shot.UseCameraEndLookAtLocation, shot.WaitForActors, shot.CameraZoom, shot.FailsafeTimer));
			shot.CameraZoom = 0.8f;
			shot.OnAfterDeserialize();
			Assert.Equal(0.8f, shot.CameraZoom);
		}

		[Fact]
		public void ShotSavedBeforeItsFirstLoadKeepsItsValues()
		{
			var shot = new Shot { CameraZoom = 1.3f };
			// Calling OnBeforeSerialize first stops the following deserialize from applying the
			// defaults, so the zoom of 1.3 survives.
			shot.OnBeforeSerialize();
			shot.OnAfterDeserialize();
			Assert.Equal(1.3f, shot.CameraZoom);
		}

		[Fact]
		public void MouseListenerRaisesHoverEventsOnUpdateAndTheInterfaceOverItBlocksThemAndItsPresses()
		{
			MainScene scene = MainScene.Build();
			UnityMouseListener door = scene.DoorListener;
			var events = new List<string>();
			door.OnMouseEnterEvent.Subscribe(go => events.Add("enter"));
			door.OnMouseOverEvent.Subscribe(go => events.Add("over"));
			door.OnMouseExitEvent.Subscribe(go => events.Add("exit"));
			door.OnMouseUpAsButtonEvent.Subscribe(go => events.Add("click"));
			// Messages sent before any frame raise nothing, because hover events come from the
			// listener's update. The enter then shows up as enter and over in the first frame and
			// over in the second.
			door.gameObject.SendMessage("OnMouseUpAsButton");
			door.gameObject.SendMessage("OnMouseEnter");
			Assert.Empty(events);
			scene.Run(2);
			try
			{
				// While an interface object is hovered, the next frame reports exit, and the press
				// sent during it is ignored.
				UICamera.hoveredObject = scene.JournalToggle.gameObject;
				scene.Run(1);
				door.gameObject.SendMessage("OnMouseDown");
			}
			finally
			{
				UICamera.hoveredObject = null;
			}
			scene.Run(1);
			// This release comes without an accepted press, so it gives no click. The following
			// down and release pair does give one.
			door.gameObject.SendMessage("OnMouseUpAsButton");
			door.gameObject.SendMessage("OnMouseDown");
			door.gameObject.SendMessage("OnMouseUpAsButton");
			door.gameObject.SendMessage("OnMouseExit");
			scene.Run(1);
			Assert.Equal(new[] { "enter", "over", "over", "exit", "enter", "over", "click", "exit" }, events);
		}

		[Fact]
		public void ThePointerPicksTheWolfAndTheFlankingPlayerWantsTheAdvantageCursorOnIt()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// A point 2 units to the side picks no character, while a point 0.3 along each of x
			// and z picks the hostile.
			Input.mousePosition = Camera.main.WorldToScreenPoint(scene.Hostile.transform.position + new Vector3(2f, 0f, 0f));
			Assert.Null(GameCursor.CharacterUnderCursor);
			Input.mousePosition = Camera.main.WorldToScreenPoint(scene.Hostile.transform.position + new Vector3(0.3f, 0f, 0.3f));
			Assert.Same(scene.Hostile, GameCursor.CharacterUnderCursor);

			scene.Hostile.GetComponent<StatusEffectManager>().AddNewEffect(GlobalReferencesGameData.Instance.FlankedAffliction);
			// Once the hostile is flanked, a frame upgrades a desired Attack cursor to
			// AttackAdvantage.
			GameCursor.DesiredCursor = GameCursor.CursorType.Attack;
			scene.Run(1);
			Assert.Equal(GameCursor.CursorType.AttackAdvantage, GameCursor.DesiredCursor);
			Assert.True(GameState.PlayerCharacter.WantsAttackAdvantageCursor);
		}

		[Fact]
		public void ArenaAudioSetsRemainingShareOnStartAndDeathsAndPollsTheParty()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GlobalAudioManager audio = GlobalAudioManager.Instance;
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			// Friendly health is reported as a rounded percentage, so 0.456 of max becomes 46.
			// Hostile remaining starts at 100.
			health.SetCurrentHealth(health.MaxHealth * 0.456f);
			GameState.OnCombatStart.Trigger();
			Assert.Equal((46f, 100f), (audio.GetParameter("Arena_Friendly_Health"), audio.GetParameter("Arena_Hostile_Remaining")));

			scene.Hostile.GetComponent<Health>().SetCurrentHealth(0f);
			health.SetCurrentHealth(health.MaxHealth * 0.5f);
			// Start and death events update both parameters at once: the player is at half health
			// and no hostile is left, giving 50 and 0.
			CombatEventManager.Instance.OnCharacterDeath(scene.Hostile);
			Assert.Equal((50f, 0f), (audio.GetParameter("Arena_Friendly_Health"), audio.GetParameter("Arena_Hostile_Remaining")));

			health.SetCurrentHealth(health.MaxHealth);
			// Health changes without an event are only picked up by polling, which happens within
			// 95 frames.
			scene.Run(95);
			Assert.Equal(100f, audio.GetParameter("Arena_Friendly_Health"));
		}

		[Fact]
		public void TweenerToggleStartsClosedAndFlipsItsArrowOnEachClick()
		{
			MainScene scene = MainScene.Build();
			UITweener slide = GameObject.Find("Journal Panel").GetComponent<UITweener>();
			Transform arrow = scene.JournalToggle.transform.Find("Arrow");
			// The toggle starts closed, with tween factor 0, not playing forward, and the arrow
			// unflipped.
			Assert.Equal((0f, false, 1f), (slide.tweenFactor, slide.isForward, arrow.localScale.y));
			scene.JournalToggle.gameObject.SendMessage("OnClick");
			Assert.Equal((true, -1f), (slide.isForward, arrow.localScale.y));
			scene.JournalToggle.gameObject.SendMessage("OnClick");
			Assert.Equal((false, false, 1f), (scene.JournalToggle.State, slide.isForward, arrow.localScale.y));
		}

		/// <summary>
		/// Test subclass that fixes the draw plane to the horizontal plane through the origin and
		/// exposes the protected OnDrawGizmos.
		/// </summary>
		private class Outline : BaseVertList
		{
			public override Plane GetDrawPlane()
			{
				return new Plane(Vector3.up, Vector3.zero);
			}

			public void DrawGizmos()
			{
				OnDrawGizmos();
			}
		}

		[Fact]
		public void VertListGizmosCloseTheShapeThroughThePreviewPoint()
		{
			MainScene scene = MainScene.Build();
			Outline outline = new GameObject("Outline").AddComponent<Outline>();
			outline.VertList.AddRange(new[] { Vector3.zero, Vector3.right, Vector3.forward });
			Gizmos.DrawnLines.Clear();
			outline.DrawGizmos();
			// Three vertices draw three lines, including the closing edge back to the first
			// vertex.
			Assert.Equal(3, Gizmos.DrawnLines.Count);
			outline.DrawPreview = true;
			outline.PreviewPoint = Vector3.one;
			Gizmos.DrawnLines.Clear();
			outline.DrawGizmos();
			// With the preview on, a fourth line is added: the outline runs from the last vertex
			// to the preview point and then closes back to the first vertex.
			Assert.Equal(new[] { Vector3.right, Vector3.forward, Vector3.one, Vector3.zero }, Gizmos.DrawnLines.Select(line => line.Value));
		}
	}
}
