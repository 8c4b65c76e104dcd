/*
 * Tests the god-challenge window. The cases cover default selection, toggling and hover text, the
 * completed count, and what Accept applies to the game options. They also check that closing
 * without Accept drops the choice. Open resets the options and PlayerPrefs and marks the given
 * challenges complete before the first frame. It then shows the window, so each test starts from
 * known global state. The toggles are found by the challenge's GUID.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class ChallengesTests : IDisposable
	{
		/// <summary>
		/// xUnit disposes the test class after every test, so the global options and PlayerPrefs
		/// changed here never leak into the next test.
		/// </summary>
		public void Dispose()
		{
			GameState.Option = new GameMode();
			PlayerPrefs.DeleteAll();
		}

		private static readonly Guid SteadyStartID = new Guid("8cd45239-8044-552b-9c90-47d80a8eeb9c");
		private static readonly Guid ExpertRoadID = new Guid("8851976d-cc71-51ba-8d72-f5970b94acb9");
		private static readonly Guid PathOfTheDamnedID = new Guid("a67bdb49-f441-4883-8878-690c5b9915df");
		private static readonly Guid RisingWorldID = new Guid("d12d760e-dc69-47f9-9f83-0bc7359c364f");

		private static UIChallengesManager Open(params Guid[] completed)
		{
			GameState.Option = new GameMode();
			PlayerPrefs.DeleteAll();
			MainScene scene = MainScene.Build();
			foreach (Guid id in completed)
			{
				// Completing challenges before the first frame lets the window count them when it
				// is shown.
				GlobalAchievementTracker.CompleteGodChallenge(ResourceManager.GetGameDataObject<GodChallengeGameData>(id));
			}
			scene.Run(1);
			scene.UI.Challenges.ShowWindow();
			scene.Run(1);
			return scene.UI.Challenges;
		}

		private static GameObject Toggle(UIChallengesManager window, Guid challenge)
		{
			return window.GetComponentsInChildren<UIGodChallengeToggle>().Single(t => t.SelectedObject.ID == challenge).gameObject;
		}

		private static string[] Selected(UIChallengesManager window)
		{
			return window.transform.Find("Window/SelectedChallenges").GetComponentsInChildren<UISelectedGodChallenge>().Select(s => s.SelectedObject.DebugName).ToArray();
		}

		[Fact]
		public void ShowPicksTheDefaultsTogglesAddAndAcceptAppliesTheChallenges()
		{
			UIChallengesManager window = Open(ExpertRoadID, PathOfTheDamnedID);
			GodChallengeGameData steady = ResourceManager.GetGameDataObject<GodChallengeGameData>(SteadyStartID);
			GodChallengeGameData damned = ResourceManager.GetGameDataObject<GodChallengeGameData>(PathOfTheDamnedID);
			// Only Steady Start is enabled by default, even though two other challenges are
			// completed.
			Assert.Equal(new[] { steady }, GameState.Option.EnabledGodChallenges);

			GameObject toggle = Toggle(window, PathOfTheDamnedID);
			// The click adds Path of the Damned after Steady Start; the hover fills HoverText with
			// its name and description.
			UICamera.Notify(toggle, "OnClick", null);
			UICamera.Notify(toggle, "OnHover", true);
			Assert.Equal(new[] { steady, damned }, GameState.Option.EnabledGodChallenges);
			Assert.Equal(new[] { "UI Steady Start", "UIJobs Path of the Damned" }, Selected(window));
			Assert.Equal("Path of the Damned\nEvery foe fights at its strongest.", window.transform.Find("Window/HoverText").GetComponent<TMP_Text>().text);
			// Two of the four challenges were completed in Open.
			Assert.Equal("Completed Challenges: 2/4", window.GetComponentInChildren<UICompletedGodChallengesLabel>().GetComponent<TMP_Text>().text);

			bool? skipped = null;
			Action<bool> onIntro = skip => skipped = skip;
			// The handler is subscribed only around the Accept click, so the raised value can be
			// checked without leaving a handler behind.
			UIMainMenuClickHandler.OnStartIntro.Subscribe(onIntro);
			UICamera.Notify(window.AcceptButton.gameObject, "OnClick", null);
			UIMainMenuClickHandler.OnStartIntro.Unsubscribe(onIntro);
			Assert.Equal(GameDifficulty.PathOfTheDamned, GameState.Option.Difficulty);
			Assert.False(window.WindowActive());
			// Accepting sets the Path of the Damned difficulty, closes the window and starts the
			// intro with skip set to false.
			Assert.False(skipped);
			Assert.Equal(2, GameState.Option.EnabledGodChallenges.Count);
		}

		[Fact]
		public void EnabledDefaultChallengeShowsOnAndAClickTurnsItOff()
		{
			UIChallengesManager window = Open();
			GameObject toggle = Toggle(window, SteadyStartID);
			// The default challenge's toggle starts in the on state, and one click empties the
			// enabled list.
			Assert.True(toggle.GetComponent<UIMultiSpriteImageButton>().ToggleState);
			UICamera.Notify(toggle, "OnClick", null);
			Assert.Empty(GameState.Option.EnabledGodChallenges);
		}

		[Fact]
		public void ChallengesOfTypeNoneAreListedAndClosingWithoutAcceptDropsTheChoice()
		{
			UIChallengesManager window = Open();
			UICamera.Notify(Toggle(window, RisingWorldID), "OnClick", null);
			Assert.Equal(new[] { "UI Steady Start", "UIJobs Rising World" }, Selected(window));
			UICamera.Notify(window.AcceptButton.gameObject, "OnClick", null);
			// Accepting Rising World sets level scaling to All and turns on scale-up-only.
			Assert.Equal(LevelScalingOption.All, GameState.Option.LevelScaling);
			Assert.True(GameState.Option.GetOption(GameOption.BoolOption.LEVEL_SCALE_UP_ONLY));

			// Reopening the window shows both accepted challenges.
			window.ShowWindow();
			Assert.Equal(2, GameState.Option.EnabledGodChallenges.Count);
			window.HideWindow();
			// Hiding without Accept leaves the enabled list empty.
			Assert.Empty(GameState.Option.EnabledGodChallenges);
		}
	}
}
