/*
 * Drives the ability bar's empower button. Each update it fades the icon in or out over one second
 * of unscaled time, depending on whether the selection, or a summon's or companion's master, can
 * empower and has points. While available, the icon spins and the background switches between
 * "EmpowerOn" and "EmpowerOff". The hover flag from TriggerHover and the cursor's empowering modes
 * pick the faster spin.
 */
using UnityEngine;
using Game;

namespace Game.UI
{
    public class UIAbilityBarEmpowerButton : UIAbilityBarButton
    {
        /// <summary>
        /// Each frame turns 360 × speed × unscaled delta degrees; at 0.5 and a 0.02 s frame that is
        /// 3.6 degrees.
        /// </summary>
        public float DefaultRotateEffectSpeed = .5f; //rotations per seconds
        public float ActiveRotateEffectSpeed = 1; //rotations per seconds

        private bool m_hovering;
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Runs one update, then overwrites the alpha so the icon starts fully shown or hidden
            // instead of fading from its previous value.
            OnyxUpdate();

            if (CanEmpower() && GetEmpowerPoints() > 0) 
            {
                IconSprite.alpha = 1;
            }
            else
            {
                IconSprite.alpha = 0;
            }
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            // While loading or with nothing selected the icon keeps its last alpha, rotation and
            // background.
            if (GameState.IsLoading) return;
            if (!ParentSelector.SelectedObject) return;

            UISprite background = Background as UISprite;

            if (CanEmpower() && GetEmpowerPoints() > 0)
            {
                // Alpha climbs by the unscaled frame time, clamped at 1, so a full fade-in takes
                // one second of that time.
                if (IconSprite.alpha < 1)
                    IconSprite.alpha = Mathf.Min(1, IconSprite.alpha + TimeController.UnscaledDeltaTime);

                if (m_hovering || GameCursor.CurrentMode == GameCursor.InputMode.Empowering || GameCursor.CurrentMode == GameCursor.InputMode.EmpoweredCasting)
                {
                    IconSprite.transform.Rotate(new Vector3(0, 0, 360f * ActiveRotateEffectSpeed * TimeController.UnscaledDeltaTime));

                    background.spriteName = "EmpowerOn";
                }
                else
                {
                    IconSprite.transform.Rotate(new Vector3(0, 0, 360f * DefaultRotateEffectSpeed * TimeController.UnscaledDeltaTime));

                    background.spriteName = "EmpowerOff";
                }
            }
            else
            {
                background.spriteName = "EmpowerOff";

                // Fades out at the same rate, clamped at 0; the icon stops spinning because Rotate
                // is no longer called.
                if (IconSprite.alpha > 0)
                    IconSprite.alpha = Mathf.Max(0, IconSprite.alpha - TimeController.UnscaledDeltaTime);
            }
        }

        public override void TriggerHover(bool over)
        {
            base.TriggerHover(over);

            // OnyxUpdate reads this flag on later frames to choose the spin speed and background.
            m_hovering = over;
        }

        private bool CanEmpower()
        {
            // Stays null unless the selection is a summoned creature or an animal companion with a
            // master, in which case the master's stats decide, as they do for the points.
            CharacterStats characterStats = null;
            AIController ai_controller = ComponentUtils.GetComponent<AIController>(ParentSelector.SelectedObject);
            if (ai_controller != null)
            {
                if (ai_controller.SummonType == GameData.AISummonType.AnimalCompanion || ai_controller.SummonType == GameData.AISummonType.Summoned)
                {
                    characterStats = ComponentUtils.GetComponent<CharacterStats>(GameUtilities.FindMaster(ParentSelector.SelectedObject.gameObject));
                }
            }
            // && binds tighter than ||, so a master's stats, when found, decide alone; only
            // without them does the selection's own flag count, and a null selection gives false.
            if (characterStats && 
                characterStats.CanEmpower ||
                !characterStats &&
                ParentSelector.SelectedObject != null && ParentSelector.SelectedObject.CanEmpower)
            {
                return true;
            }
            return false;
        }

        private Onyx.OnyxInt GetEmpowerPoints()
        {
            // Unlike CanEmpower, FindMaster is consulted for every selection; without a
            // CharacterStats there, the selection's own points are used.
            CharacterStats characterStats = null;
            if (ParentSelector.SelectedObject != null)
            {
                characterStats = ComponentUtils.GetComponent<CharacterStats>(GameUtilities.FindMaster(ParentSelector.SelectedObject.gameObject));
            }
            if (characterStats != null)
            {
                return characterStats.EmpowerPoints;
            }
            return ParentSelector.SelectedObject.EmpowerPoints;
        }
    }
}
