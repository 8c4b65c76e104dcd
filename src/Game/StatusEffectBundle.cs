/*
 * Groups StatusEffectInstances so the UI can show them as one entry with one name, icon, stack
 * count and tooltip. Most properties answer from the first effect added, which stands for the
 * bundle. CanRecieve decides, against that effect and the other members, which later effects may
 * join. AddEffect and RemoveEffect keep each effect's Bundle back-reference in step with the list,
 * while the keyword, visibility and duration queries scan every member.
 */
using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
    //------------------------------------------------------------------------
    /// <summary>
    /// A StatusEffectBundle is a grouping of StatusEffectInstances that behave as if they are one thing, for UI display
    /// purposes.
    /// </summary>
    public class StatusEffectBundle : IAbilityTooltipContent, IKeywordSource, IDisplayName, IIcon
    {
        /// <summary>
        /// Created lazily by StatusEffects and wrapping m_statusEffects itself, so later adds and
        /// removes show through the same wrapper without rebuilding it.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<StatusEffectInstance> m_readonlyStatusEffects;
        private List<StatusEffectInstance> m_statusEffects = new List<StatusEffectInstance>();

        public StatusEffectBundle()
        {
        }

        #region Properties
        public IStatusEffectOrigin Origin
        {
            get
            {
                // Null for an empty bundle; otherwise the first effect's origin stands for the
                // whole bundle, which GetTooltipContent relies on.
                return m_statusEffects.Count > 0 ? m_statusEffects[0].Origin : null;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<StatusEffectInstance> StatusEffects
        {
            get
            {
                if (m_readonlyStatusEffects == null)
                {
                    m_readonlyStatusEffects = new System.Collections.ObjectModel.ReadOnlyCollection<StatusEffectInstance>(m_statusEffects);
                }
                return m_readonlyStatusEffects;
            }
        }

        public bool IsEmpty
        {
            get { return m_statusEffects.Count == 0; }
        }

        public bool IsInjury
        {
            get
            {
                // Like IsHostile and IsRelevantOnRest, this reads only the first effect and is
                // false when the bundle is empty.
                return !IsEmpty ? m_statusEffects[0].HasKeyword(Game.GameData.GlobalReferencesGameData.Instance.InjuryKeywords) : false;
            }
        }

        public bool IsHostile
        {
            get
            {
                return !IsEmpty ? m_statusEffects[0].GameData.IsHostile : false;
            }
        }

        public bool IsRelevantOnRest
        {
            get
            {
                return !IsEmpty ? (m_statusEffects[0].GameData.ClearOnRest || m_statusEffects[0].GameData.ClearOnFoodRest) : false;
            }
        }
        #endregion

        #region Core
        /// <summary>
        /// Get the maximum supplemental time left of supplemental statuses. Supplemental statuses have their duration
        /// calculated through the duration of other statuses, rather than a standalone duration. For example, BuildUp.
        /// </summary>
        public float GetMaxDurationLeft(StatusEffectFormatMode formatMode, bool advancedMode)
        {
            // Starting at zero means an empty bundle, or one with no visible supplemental effect,
            // reports 0. Example: visible supplemental effects with 3.5 and 7 left give 7, and a
            // hidden one with 10 left is ignored.
            float maxDuration = 0.0f;
            for (int i = 0; i < m_statusEffects.Count; ++i)
            {
                if (m_statusEffects[i].GameData.GetShowInUI(formatMode, advancedMode) &&
                    m_statusEffects[i].DurationType == Game.GameData.StatusEffectDurationType.Supplemental)
                {
                    maxDuration = Mathf.Max(maxDuration, m_statusEffects[i].DurationLeft);
                }
            }
            return maxDuration;
        }

        public float GetStackCount()
        {
            if(IsEmpty)
            {
                return 0.0f;
            }
            // Only the first effect's stack count is used; GetName appends it when above 1.
            return m_statusEffects[0].StackCount;
        }

        public bool CanRecieve(StatusEffectInstance statusEffect)
        {
            if (IsEmpty)
            {
                // An empty bundle accepts anything, so the first effect added becomes the one that
                // later checks compare against.
                return true;
            }

            StatusEffectInstance bundleStatus = m_statusEffects[0];

            //Status is a supplementary for one of our statuses or stacking, thus condition is met.
            for(int i = 0; i < m_statusEffects.Count; ++i)
            {
                // An effect whose ParentEffect is already a member joins before any origin test,
                // so supplemental or stacking children stay with their parent.
                if (m_statusEffects[i] == statusEffect.ParentEffect)
                {
                    return true;
                }
            }

            //Match the origins - a fallback to allow for non default origins (ie, Helms)
            if (statusEffect.Origin != null && bundleStatus.Origin == statusEffect.Origin)
            {
                // A matching non-null origin with a different BundleId keeps the effect out; a
                // matching origin with the same BundleId falls through to the final true.
                if (bundleStatus.BundleId != statusEffect.BundleId)
                {
                    return false;
                }
            }
            else if (!DataObject.IsNullOrEmpty(statusEffect.CachedGameDataOrigin) && 
                     System.Object.ReferenceEquals(statusEffect.CachedDisplayNameOrigin, bundleStatus.CachedDisplayNameOrigin))
            {
                // This branch is reached when the origins differ or the new origin is null. The
                // effect then joins only if it has a cached game-data origin and its cached
                // display-name origin is the very same object as the first member's.
                return true;
            }
            else
            {
                // No shared parent, origin or display-name origin, so the effect needs a bundle of
                // its own.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add an effect to this bundle, and become the owner 
        /// </summary>
        /// <param name="statusEffect">Status effect to associate with the bundle.</param>
        public bool AddEffect(StatusEffectInstance statusEffect)
        {
            // Membership and the back-reference are set together; a rejected effect keeps whatever
            // Bundle it had.
            if (CanRecieve(statusEffect))
            {
                m_statusEffects.Add(statusEffect);
                statusEffect.Bundle = this;
                return true;
            }

            return false;
        }

        public bool RemoveEffect(StatusEffectInstance statusEffect)
        {
            // The back-reference is cleared only if it points here, so an effect already linked to
            // another bundle keeps that link; the list removal runs either way and reports whether
            // it was a member.
            if (statusEffect.Bundle == this)
            {
                statusEffect.Bundle = null;
            }

            return m_statusEffects.Remove(statusEffect);
        }

        public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
        {
            // True as soon as any member is visible in this mode; this asks each instance, not its
            // game data as GetMaxDurationLeft does.
            for (int i = 0; i < StatusEffects.Count; ++i)
            {
                if (StatusEffects[i].GetShowInUI(mode, advancedMode))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region IDisplayName
        public string GetName(Game.GameData.Gender gender, bool colorizeText)
        {
            if (IsEmpty)
            {
                return string.Empty;
            }

            // The base name comes from the first effect. At most one concentration suffix is
            // added, because the loop breaks on the first Concentration member, and it is
            // colorized only when colorizeText is set.
            string name = m_statusEffects[0].GetBundleName(gender);
            for(int i = 0; i < StatusEffects.Count; ++i)
            {
                if (StatusEffects[i].StatusEffectType == Game.GameData.StatusEffectType.Concentration)
                {
                    string suffix = GuiStringTable.Format(1731, GuiStringTable.GetText(1217));
                    if (colorizeText)
                    {
                        suffix = TextTagging.ColorizeText(suffix, UIGlobalColor.Instance.Get(PresetColor.Concentration));
                    }

                    name += suffix;
                    break;
                }
            }

            // Example: a stack count of 3 appends ×3 through the same string-table format used for
            // the concentration suffix; a count of 1 adds nothing.
            if (GetStackCount() > 1.0f)
            {
                name += GuiStringTable.Format(1731, '×' + GetStackCount().ToString());
            }

            return name;
        }

        public string GetName(Game.GameData.Gender gender)
        {
            return GetName(gender, true);
        }
        #endregion

        #region IIcon
        public SpriteKey GetSpriteIcon()
        {
            if (IsEmpty)
            {
                return SpriteKey.Empty;
            }

            return m_statusEffects[0].GetBundleSpriteIcon();
        }
        #endregion

        #region IAbilityTooltipContent
        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            // Both providers take Origin, the first effect's origin, so the tooltip lists every
            // member in PartyBar mode but formats them all against that one origin.
            var formatProvider = new StatusEffectListFormatProvider(StatusEffectFormatMode.PartyBar, Origin, advancedMode, new StatusEffectFormatProvider(Origin));
            return StatusEffectTextUtility.ListToString(formatProvider, m_statusEffects);
        }
        #endregion

        public bool HasKeyword(GameData.KeywordGameData keyword)
        {
            for(int i = 0; i < m_statusEffects.Count; ++i)
            {
                if (m_statusEffects[i].HasKeyword(keyword))
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<GameData.KeywordGameData> GetKeywords()
        {
            for (int i = 0; i < m_statusEffects.Count; ++i)
            {
                // Keywords are yielded member by member with no removal of duplicates, so a
                // keyword shared by two effects appears twice.
                foreach (var keyword in m_statusEffects[i].GetKeywords())
                {
                    yield return keyword;
                }
            }
        }

        public override string ToString()
        {
            if (IsEmpty)
            {
                return "Empty";
            }

            StatusEffectInstance status = m_statusEffects[0];
            // Debug text prefers the affliction type, then the origin's debug name when the origin
            // is a game-data instance, and lastly the first effect itself.
            if (status.IsTypedAffliction)
            {
                return status.AfflictionType.DebugName;
            }

            var origin = status.Origin as IGameDataInstance;
            if (origin != null)
            {
                return GameDataUtility.GetDebugName(origin);
            }

            return GameDataUtility.GetDebugName(status);
        }
    }
}
