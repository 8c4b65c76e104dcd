/*
 * Runs the challenge-selection window. When shown, it turns off the main menu and adds every
 * Default-type challenge to GameState.Option.EnabledGodChallenges. Each accept button applies the
 * enabled challenges' flags to the game options, hides the window and starts the intro, either the
 * normal one or the shortcut. Hiding without accepting clears the enabled list and turns the main
 * menu back on. Child populators report which challenge is hovered, and that challenge's name and
 * effects are shown in m_hoverText.
 */
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UIChallengesManager : UISingletonHudWindow<UIChallengesManager>
	{
		public UIMultiSpriteImageButton AcceptButton;
		public UIMultiSpriteImageButton AcceptShortcutButton;

		[SerializeField]
		private TMP_Text m_hoverText;

		/// <summary>
		/// Set by ApplyChangesToGame and reset by Show; Hide reads it to decide whether to discard
		/// the selection.
		/// </summary>
		private bool m_changesApplied;

		protected override void OnyxStart()
		{
			base.OnyxStart();

			m_hoverText.text = string.Empty;

			AcceptButton.onClick += OnAcceptClick;
			AcceptShortcutButton.onClick += OnAcceptShortcutClick;

			// Passing true includes inactive children, so populators under disabled objects are
			// subscribed too.
			foreach (UIGodChallengesPopulator populator in GetComponentsInChildren<UIGodChallengesPopulator>(true))
				populator.OnGodChallengeHovered.Subscribe(OnGodChallengeHovered);
		}

		private void OnAcceptClick(GameObject sender)
		{
			// Must run before HideWindow, because Hide clears the enabled challenges unless
			// m_changesApplied is already true.
			ApplyChangesToGame();

			HideWindow(false);

			UIMainMenuClickHandler.StartIntro();
		}

		private void OnAcceptShortcutClick(GameObject sender)
		{
			ApplyChangesToGame();

			HideWindow(false);

			UIMainMenuClickHandler.StartIntroShortcut();
		}

		private void OnGodChallengeHovered(GameData.GodChallengeGameData godChallenge, bool over)
		{
			// On hover exit the Empty data is passed, which SetHoverText's IsNullOrEmpty check
			// turns into blank text.
			if(over)
				SetHoverText(godChallenge);
			else
				SetHoverText(GameData.GodChallengeGameData.Empty);
		}

		private void SetHoverText(GameData.GodChallengeGameData godChallenge)
		{
			if(DataObject.IsNullOrEmpty(godChallenge))
				m_hoverText.text = string.Empty;
			else
			{
				string text = godChallenge.GetDisplayName() + "\n" + godChallenge.GetEffectsList();

				m_hoverText.text = text;
			}
		}

		protected override void Show()
		{
			base.Show();

			m_changesApplied = false;

			UIMainMenuManager menu = SingletonBehavior<UIMainMenuManager>.Instance;
			if(menu)
				menu.MenuActive = false;

			// Just assume people want the default stuff selected.
			foreach(GameData.GodChallengeGameData godChallenge in CustomGameDataLookup.GetAllGodChallenges())
			{
				// The Contains check keeps a Default challenge from being added twice when the
				// window is shown again.
				if(godChallenge.Type == GameData.GodChallengeType.Default
				   && !GameState.Option.EnabledGodChallenges.Contains(godChallenge))
				{
					GameState.Option.EnabledGodChallenges.Add(godChallenge);
				}
			}
		}

		protected override bool Hide(bool forced)
		{
			if(!m_changesApplied)
			{
				// Leaving without accepting drops every enabled challenge, including the Default
				// ones that Show added.
				GameState.Option.EnabledGodChallenges.Clear();

				UIMainMenuManager menu = SingletonBehavior<UIMainMenuManager>.Instance;
				if(menu)
					menu.MenuActive = true;
			}

			return base.Hide(forced);
		}

		private void ApplyChangesToGame()
		{
			m_changesApplied = true;

			NewGameBonusManager.Instance.ClearBonuses();

			// Flags only switch options on, so a challenge without a flag leaves Difficulty,
			// LevelScaling, Expert and TrialOfIron unchanged; for example, one challenge with
			// PathOfTheDamned and another with TrialOfIron together set both.
			foreach(GameData.GodChallengeGameData gc in GameState.Option.EnabledGodChallenges)
			{
				if(gc.PathOfTheDamned)
					GameState.Option.Difficulty = GameDifficulty.PathOfTheDamned;

				if(gc.LevelScalingOnlyUp)
				{
					GameState.Option.LevelScaling = GameData.LevelScalingOption.All;
					GameState.Option.SetOption(GameOption.BoolOption.LEVEL_SCALE_UP_ONLY, true);
				}

				if(gc.ExpertMode)
					GameState.Option.Expert = true;

				if(gc.TrialOfIron)
					GameState.Option.TrialOfIron = true;
			}
		}
	}
}
