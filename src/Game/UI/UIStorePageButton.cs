/*
 * Keeps one store tab button's toggle state matching the store manager's current page, and makes
 * this tab's page current when it is clicked.
 */
using UnityEngine;

using Onyx;

namespace Game.UI
{
	//Called for each top level tab button
	public class UIStorePageButton : MonoBehaviour
	{
		public UIStorePageType TabType;
		
		private UIMultiSpriteImageButton m_button;

		private void Start()
		{
			this.m_button = this.GetComponent<UIMultiSpriteImageButton>();
			UISingletonHudWindow<UIStoreManager>.Instance.OnPageChanged += OnPageChanged;
			// Applies the page already showing at start, since subscribing alone does not report
			// it.
			OnPageChanged( UISingletonHudWindow<UIStoreManager>.Instance.Page );
		}
		
		private void OnClick()
		{
			UISingletonHudWindow<UIStoreManager>.Instance.Page = this.TabType;
		}
		
		private void OnPageChanged( UIStorePageType page )
		{
			m_button.SetToggleStateNoCallback( page == TabType );
		}
	}
}
