/*
 * Exercises the options screen: the combat-speed puck slider through its arrows, track clicks,
 * drags, hover tooltips and keypad shortcut, plus its sound events and the new-game bonus
 * counters. Each test sets GameState.Option before building the scene. Dispose restores a default
 * GameMode and clears PlayerPrefs, so settings written by one test never reach the next.
 */
using System;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class OptionsTests : IDisposable
	{
		public void Dispose()
		{
			GameState.Option = new GameMode();
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// Sets the starting speed before the scene is built so the slider reads it on startup,
		/// then returns the slider.
		/// </summary>
		private static UILinearPuckSlider CombatSpeed(out MainScene scene, float speed)
		{
			GameState.Option = new GameMode { CombatSpeed = speed };
			scene = MainScene.Build();
			scene.Run(1);
			return scene.UI.Options.transform.Find("CombatSpeed").GetComponent<UILinearPuckSlider>();
		}

		/// <summary>
		/// Puts the mouse x pixels right of screen centre; track positions in these tests are given
		/// as such offsets.
		/// </summary>
		private static void PointAt(float x)
		{
			Input.mousePosition = new Vector3(Screen.width * 0.5f + x, Screen.height * 0.5f, 0f);
		}

		private static string Tooltip(MainScene scene)
		{
			return scene.UI.Options.transform.Find("Tooltip/Text").GetComponent<TextMeshPro>().text;
		}

		[Fact]
		public void CombatSpeedSliderFollowsArrowsTrackAndDragAndShowsItsSpotTooltip()
		{
			// Settings run opposite to speed: 0 is 2, 1 is 1.5, 2 is 1 and 4 is 0.5. Starting at
			// 1.5 gives setting 1, and two down clicks reach setting 0, which is speed 2.
			UILinearPuckSlider slider = CombatSpeed(out MainScene scene, 1.5f);
			Assert.Equal(1, slider.Setting);
			UICamera.Notify(slider.DownArrow.gameObject, "OnClick", null);
			UICamera.Notify(slider.DownArrow.gameObject, "OnClick", null);
			Assert.Equal((0, 2f), (slider.Setting, GameState.Option.CombatSpeed));

			// A track click at 60 picks setting 2, and the puck snaps to that notch at x 50 rather
			// than following the pointer.
			PointAt(60f);
			UICamera.Notify(slider.Track.gameObject, "OnClick", null);
			Assert.Equal((2, 1f, 50f), (slider.Setting, GameState.Option.CombatSpeed, slider.Puck.transform.localPosition.x));
			PointAt(100f);
			UICamera.Notify(slider.Puck.gameObject, "OnDrag", Vector2.zero);
			UICamera.Notify(slider.Puck.gameObject, "OnHover", true);
			Assert.Equal((4, 0.5f), (slider.Setting, GameState.Option.CombatSpeed));
			Assert.Equal("Half speed", Tooltip(scene));

			// Hovering the track at 25 shows the tooltip for the notch under the pointer (setting
			// 1). The stored speed stays at the dragged 0.5, which has also been saved to
			// PlayerPrefs.
			PointAt(25f);
			UICamera.Notify(slider.Track.gameObject, "OnHover", true);
			scene.Run(1);
			Assert.Equal("One and a half speed", Tooltip(scene));
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("CombatSpeed"));
		}

		[Fact]
		public void OptionSlidersSoundTheirStepsFromTheSliderSoundsRecord()
		{
			SliderAudioEventListGameData sounds = CombatSpeed(out _, 1f).AudioEventList.Data;
			Assert.Equal(("ui_slider_up", "ui_slider_drag_down"), (sounds.GetAudioEvent(SliderEventType.Increment), sounds.GetAudioEvent(SliderEventType.DecrementDrag)));
		}

		[Fact]
		public void TheSpeedUpKeyRaisesTheCombatSpeedOneStepOnItsRelease()
		{
			UILinearPuckSlider slider = CombatSpeed(out MainScene scene, 1f);
			// Holding the key does nothing; the step happens on release, moving from setting 2
			// (speed 1) to setting 1 (speed 1.5).
			Input.SetKey(KeyCode.KeypadPlus, true);
			scene.Run(1);
			Assert.Equal(1f, GameState.Option.CombatSpeed);
			Input.SetKey(KeyCode.KeypadPlus, false);
			scene.Run(2);
			Assert.Equal((1, 1.5f), (slider.Setting, GameState.Option.CombatSpeed));
		}

		[Fact]
		public void HoveringTheTrackLeftOfTheFirstNotchShowsNoSpotTooltip()
		{
			using (var log = new ErrorLog())
			{
				UILinearPuckSlider slider = CombatSpeed(out MainScene scene, 1f);
				// At -20 the pointer is left of the first notch; the test expects no logged errors
				// and an empty tooltip.
				PointAt(-20f);
				UICamera.Notify(slider.Track.gameObject, "OnHover", true);
				scene.Run(1);
				Assert.Empty(log.Errors);
				Assert.Equal(string.Empty, Tooltip(scene));
			}
		}

		[Fact]
		public void NewGameBonusShowsThePointsLeftOfThoseEarned()
		{
			// Earned points come from PlayerPrefs; spending 4 on a bonus shows 6 of 10 remaining
			// and 4 spent.
			PlayerPrefs.SetInt("NewGameBonusPoints", 10);
			MainScene scene = MainScene.Build();
			NewGameBonusManager.Instance.AddBonus(ResourceManager.GetGameDataObject<GodChallengeGameData>(new Guid("8cd45239-8044-552b-9c90-47d80a8eeb9c")), 4);
			scene.Run(2);
			Assert.Equal("6/10", scene.UI.Options.transform.Find("BonusPointsRemaining/Value").GetComponent<TextMeshPro>().text);
			Assert.Equal("4", scene.UI.Options.transform.Find("BonusPointsSpent/Value").GetComponent<TextMeshPro>().text);
		}
	}
}
