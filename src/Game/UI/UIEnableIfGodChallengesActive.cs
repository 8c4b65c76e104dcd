/*
 * Shows m_target and swaps m_targetSprite to m_activeSprite while at least one god challenge is
 * enabled, and otherwise restores the sprite captured on awake. It checks again on each enable and
 * after every level load while enabled.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIEnableIfGodChallengesActive : OnyxBehavior
	{
		[SerializeField]
		private GameObject m_target;

		[SerializeField]
		private UISprite m_targetSprite;

		[SerializeField]
		public string m_activeSprite = string.Empty;
		private string m_defaultSprite = string.Empty;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Captured once so that UpdateActive can restore this sprite whenever the enabled list
			// is empty.
			if(m_targetSprite != null)
				m_defaultSprite = m_targetSprite.spriteName;
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			GameState.OnLevelLoaded.Subscribe(OnLevelLoaded);

			UpdateActive();
		}

		protected override void OnyxDisable()
		{
			base.OnyxDisable();

			// Unsubscribing here stops disabled instances from updating on later level loads.
			GameState.OnLevelLoaded.UnsubscribeSafe(OnLevelLoaded);
		}

		private void OnLevelLoaded(string loaded)
		{
			UpdateActive();
		}

		private void UpdateActive()
		{
			if(m_target != null)
				m_target.SetActive(GameState.Option.EnabledGodChallenges.Count > 0);

			if(m_targetSprite != null)
				m_targetSprite.spriteName = GameState.Option.EnabledGodChallenges.Count > 0 ? m_activeSprite : m_defaultSprite;
		}
	}
}
