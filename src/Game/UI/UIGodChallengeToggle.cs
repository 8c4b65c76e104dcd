/*
 * Binds one toggle button to a single god challenge. Turning the button on or off adds or removes
 * that challenge in GameState.Option.EnabledGodChallenges. Setting SelectedObject refreshes the
 * toggle state, completed check, name and sprites from the challenge. Refreshes use
 * SetToggleStateNoCallback, so displaying the current state does not feed back into the list.
 */
using System.IO;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UIGodChallengeToggle : OnyxBehavior, ISelectAnObjectMutable<GameData.GodChallengeGameData>
	{
		[SerializeField]
		private TMP_Text m_nameLabel;

		[SerializeField]
		private UISprite m_completedCheck;

		[SerializeField]
		private UISprite m_starsSprite;

		[SerializeField]
		private UISprite m_constellationUnselectedSprite;

		[SerializeField]
		private UISprite m_constellationSelectedSprite;

		private UIMultiSpriteImageButton m_button;

		/// <summary>
		/// Serialized reference whose Data is the challenge this toggle controls.
		/// </summary>
		[SerializeField]
		private GameData.GodChallengeGameDataReference m_selectedObject = new GameData.GodChallengeGameDataReference();
		private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public GameData.GodChallengeGameData SelectedObject
		{
			get
			{
				return m_selectedObject.Data;
			}
			set
			{
				// Assigning the same challenge again does nothing, so no event fires and no
				// refresh runs.
				if(m_selectedObject.Data != value)
				{
					m_selectedObject.Assign(value);
					OnSelectedObjectChanged.Trigger();
					NotifySelectionChanged(m_selectedObject.Data);
				}
			}
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get
			{
				return m_onSelectedObjectChanged;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Expects a UIMultiSpriteImageButton on the same GameObject; subscribing in awake
			// catches toggles before the first enable.
			m_button = GetComponent<UIMultiSpriteImageButton>();
			m_button.OnToggleStateChanged.Subscribe(OnToggleStateChanged);
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			// Syncs again on enable because the enabled list may have changed while the object was
			// inactive.
			NotifySelectionChanged(SelectedObject);
		}

		private void NotifySelectionChanged(GameData.GodChallengeGameData selection)
		{
			m_button.SetToggleStateNoCallback(GameState.Option.EnabledGodChallenges.Contains(selection));
			m_completedCheck.enabled = GlobalAchievementTracker.IsGodChallengeCompleted(selection);
			
			if(m_nameLabel != null)
				m_nameLabel.text = selection.GetDisplayName();

			if(m_starsSprite != null)
				m_starsSprite.spriteName = Path.GetFileNameWithoutExtension(selection.StarsSprite);

			if(m_constellationSelectedSprite != null)
				m_constellationSelectedSprite.spriteName = Path.GetFileNameWithoutExtension(selection.SelectedConstellationSprite);

			if(m_constellationUnselectedSprite)
				m_constellationUnselectedSprite.spriteName = Path.GetFileNameWithoutExtension(selection.FilledConstellationSprite);
		}

		private void OnToggleStateChanged(UIMultiSpriteImageButton sender, bool toggleState)
		{
			if(toggleState)
			{
				// The Contains check keeps the list free of duplicates when an already enabled
				// challenge is toggled on.
				if(!GameState.Option.EnabledGodChallenges.Contains(SelectedObject))
					GameState.Option.EnabledGodChallenges.Add(SelectedObject);
			}
			else
				GameState.Option.EnabledGodChallenges.Remove(SelectedObject);
		}
	}
}
