/*
 * Draws one stage banner in the character creation header, tinted by whether its stage is complete
 * or reachable. On start it subscribes to the manager's stage change event and refreshes once for
 * the current stage; on destroy it unsubscribes if the manager still exists. Each refresh enables
 * the banner button only when the stage's first controller is reachable by shortcut. It then
 * colors the title and icon and picks the badge sprite. If asked, it hides the title for stages
 * whose first controller will be skipped.
 */
using Game.GameData;
using Onyx;
using UnityEngine;
namespace Game.UI {
    public class UICharacterCreationStage : OnyxBehavior {
        /// <summary>
        /// Stage number compared with the manager's current stage and passed to its completion
        /// check.
        /// </summary>
        public int Stage = 0;
        [SerializeField] UICharacterCreationController m_firstController;
        public bool HideIfSkippable = false;

        [SerializeField]
        private TMPro.TextMeshPro m_titleLabel;
        [SerializeField]
        private UISprite m_bannerIcon;
        [SerializeField]
        private UIMultiSpriteImageButton m_bannerButton;
        [SerializeField]
        private UIImageButtonRevised m_bannerBadge;

        [SerializeField]
        private Color m_completedTextColor = Color.black;
        [SerializeField]
        private Color m_incompleteTextColor = Color.black;

        [SerializeField]
        private Color m_incompleteIconColor = Color.black;
        [SerializeField]
        private Color m_completedIconColor = Color.black;

        public UICharacterCreationController FirstController {
            get {
                return m_firstController;
            }
        }

        protected override void OnyxAwake() {
            base.OnyxAwake();
        }

        protected override void OnyxStart() {
            base.OnyxStart();
            UICharacterCreationManager.Instance.OnStageChanged += OnStageChanged;
            
            // Calls the handler directly so the banner is correct before any stage change is
            // raised.
            OnStageChanged(UICharacterCreationManager.Instance.CurrentStage);
        }

        protected override void OnyxDestroy() {
            // The manager may already be gone when this object is destroyed, so unsubscribing is
            // guarded.
            if (UICharacterCreationManager.Instance) {
                UICharacterCreationManager.Instance.OnStageChanged -= OnStageChanged;
            }
            base.OnyxDestroy();
        }

        public bool IsComplete() {
            return UICharacterCreationManager.Instance.IsStageComplete(Stage);
        }

        public bool IsCurrentActiveStage() {
            return UICharacterCreationManager.Instance.CurrentStage == Stage;
        }

        void OnStageChanged(int stage) {
            RefreshCompletedState();
        }

        public void RefreshCompletedState() {
            bool shortcutable = UICharacterCreationManager.Instance.IsControllerReachableByShortcut(FirstController);
            bool completed = IsComplete();

            // Unlike the optional label, icon and badge, the banner button is used without a null
            // check, so it must be assigned.
            m_bannerButton.SetEnabled(shortcutable);

            if (m_titleLabel) {
                // A stage reachable by shortcut is drawn in the completed colors even if it is not
                // complete yet.
                if (completed || shortcutable) {
                    m_titleLabel.color = m_completedTextColor;
                } else {
                    m_titleLabel.color = m_incompleteTextColor;
                }
            }

            if (m_bannerIcon) {
                if (completed || shortcutable) {
                    m_bannerIcon.color = m_completedIconColor;
                } else {
                    m_bannerIcon.color = m_incompleteIconColor;
                }
            }
            
            if (m_bannerBadge) {
                // The current stage is tested before completion, so a completed current stage
                // still shows the active sprite.
                if (IsCurrentActiveStage()) {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_active");
                } else if (completed || shortcutable) {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_complete");
                } else {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_inactive");
                }
            }

            if (HideIfSkippable && m_titleLabel) {
                Color c = m_titleLabel.color;
                // Only alpha changes, so the color chosen above is kept. With no first controller
                // the title stays visible.
                c.a = (m_firstController && m_firstController.ShouldSkip()) ? 0f : 1f;
                m_titleLabel.color = c;

            }
        }


    }
}
