/*
 * Shows one selectable ability in the character creation preview as an icon with a tooltip.
 * Assigning SelectedObject stores the ability, fires the change event and then calls Reload.
 * Reload looks up the tooltip trigger and sprite on the same game object the first time it needs
 * them and pushes the ability into both.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game.UI
{
    [RequireComponent(typeof(UISprite))]
    public class UICharacterCreationPreviewAbility : OnyxBehavior, ISelectAnObjectMutable<UnlockableAbility>
    {
        #region ISelectAnObjectMutable<UnlockableAbility>
		public UnlockableAbility SelectedObject
		{
			get
			{
				return m_selectedObject;
			}
			set
			{
                m_selectedObject = value;
                // Listeners run before Reload, so during their callbacks the icon and tooltip
                // still show the previous ability.
                OnSelectedObjectChanged.Trigger();
                Reload();
			}
		}
        
        public OnyxEvent OnSelectedObjectChanged 
        { 
            get
            {
                return m_onSelectedObjectChanged;
            }
        }
		#endregion
        private UnlockableAbility m_selectedObject;

        private UITooltipContentTrigger m_tooltipTrigger = null;
        private UISprite m_sprite = null;

        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        public void Reload()
        {
            //set the tooltip
            if (m_tooltipTrigger == null)
            {
                m_tooltipTrigger = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(gameObject);
            }
            m_tooltipTrigger.SetTooltipContent(SelectedObject);

            //set the icon
            if (m_sprite == null)
            {
                // The RequireComponent attribute on this class keeps a UISprite on this object, so
                // this lookup finds one.
                m_sprite = GetComponent<UISprite>();
            }
            InGameHUD.SetWidgetIcon(null, m_sprite, SelectedObject);
        }
    }
}
