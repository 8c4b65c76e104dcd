/*
 * Shows a gold or silver star next to one attribute during character creation, based on how
 * strongly the selected character's classes favour that attribute, and supplies the matching
 * tooltip text. SignalValueChanged refreshes the star when the class changes or when everything
 * changes, and GetRecommendationLevel scores the attribute across the classes the character holds.
 * OnTooltip and GetText work the level out again on demand, so the tooltip always agrees with the
 * star shown. When the Expert option is on, the star is hidden.
 */
using Onyx;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// Host UI scripts for the stars that appear recommending which attributes to use for a particular
    /// character class.
    /// </summary>
    public class UICharacterCreationAttributeRecommendation : UICharacterCreationElement
    {
        /// <summary>
        /// The attribute this star rates; it is compared against the Type of each god-tier and
        /// pro-tier modifier on the character's classes.
        /// </summary>
        public AttributeType AttributeType;
        public UISprite Sprite;
        /// <summary>
        /// Only Class and All signals refresh the star; every other value type reaches the base
        /// handler only.
        /// </summary>
        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);
            switch (type)
            {
                case ValueType.Class:
                case ValueType.All:
                    // With no sprite assigned there is nothing to show, so the Expert check and
                    // the level lookup are skipped.
                    if (!Sprite)
                    {
                        return;
                    }
                    // Expert mode hides the star whatever the recommendation level is.
                    if (GameState.Option.Expert)
                    {
                        Sprite.enabled = false;
                        return;
                    }
                    AttributeRecommendationLevel level = GetRecommendationLevel(Owner.SelectedObject, this.AttributeType);
                    if (level == AttributeRecommendationLevel.Gold)
                    {
                        Sprite.enabled = true;
                        Sprite.spriteName = "gold_star";
                        // Resizes the sprite to the native size of the newly named image, because
                        // the gold and silver images can differ in size.
                        Sprite.MakePixelPerfect();
                    }
                    else if (level == AttributeRecommendationLevel.Silver)
                    {
                        Sprite.enabled = true;
                        Sprite.spriteName = "silver_star";
                        Sprite.MakePixelPerfect();
                    }
                    else
                    {
                        Sprite.enabled = false;
                    }
                    return;
            }
        }

        /// <summary>
        /// Each god-tier occurrence of the attribute adds 2 and each pro-tier occurrence adds 1,
        /// summed over all held classes. For example, one class listing the attribute once as god
        /// tier and once as pro tier scores 3, which is Gold under the default thresholds of 2 and
        /// 1.
        /// </summary>
        public static AttributeRecommendationLevel GetRecommendationLevel(IHasCharacterClasses character, AttributeType attribute)
        {
            var recommendationValue = 0;
            foreach (var classGameDataClassLevelDataKeyValuePair in character.GetAllClassLevelData())
            {
                CharacterClassGameData classGameData = classGameDataClassLevelDataKeyValuePair.Key;
                // Skips null or empty class data and level-data entries for classes the character
                // does not currently have.
                if (DataObject.IsNullOrEmpty(classGameData) || !character.HasClass(classGameDataClassLevelDataKeyValuePair.Key))
                {
                    continue;
                }
                // each instance of an attribute on a god-tier class adds 2 to the recommendation
                foreach (var godTierModifier in classGameData.GodTierAttributes)
                {
                    if (godTierModifier != null && godTierModifier.Type == attribute)
                    {
                        recommendationValue += 2;
                    }
                }

                // each instance of an attribute on a pro-tier class adds 1 to the recommendation
                foreach (var proTierModifier in classGameData.ProTierAttributes)
                {
                    if (proTierModifier != null && proTierModifier.Type == attribute)
                    {
                        ++recommendationValue;
                    }
                }
            }

            int goldStarMinThreshold = 2;
            int silverStarMinThreshold = 1;
            // Multiclassed characters total the scores of more than one class, so both thresholds
            // come from the character creation settings instead.
            if (character.IsMulticlassed())
            {
                goldStarMinThreshold = CharacterCreationSettingsGameData.Instance.MulticlassAttributeGoldStarThreshold;
                silverStarMinThreshold = CharacterCreationSettingsGameData.Instance.MulticlassAttributeSilverStarThreshold;
            }

            // Gold is tested first, so a score that meets both thresholds yields Gold.
            if (recommendationValue >= goldStarMinThreshold)
            {
                return AttributeRecommendationLevel.Gold;
            }
            if (recommendationValue >= silverStarMinThreshold)
            {
                return AttributeRecommendationLevel.Silver;
            }
            return AttributeRecommendationLevel.None;
        }

        private void OnTooltip(bool over)
        {
            // No tooltip is shown while the star is hidden.
            if (Sprite.enabled == false)
            {
                return;
            }
            if (over)
            {
                UIActionBarTooltip.GlobalShow(Sprite, GetText());
            }
            else
            {
                UIBaseTooltip.GlobalHide();
            }
        }
        public string GetText()
        {
            // The level is recomputed rather than cached. Gold uses string 1726 and Silver uses
            // 1727, each formatted with the class title for the character's gender, upper-cased in
            // the current culture. None gives an empty string.
            AttributeRecommendationLevel level = GetRecommendationLevel(Owner.SelectedObject, this.AttributeType);
            switch (level)
            {
                case AttributeRecommendationLevel.Gold:
                    return
                        GuiStringTable.Format(1726, GuiStringTable.GetText((Owner.SelectedObject.GetClassTitleStringID()), (Gender)Owner.SelectedObject.Gender).ToUpper(TextUtils.CurrentCulture));
                case AttributeRecommendationLevel.Silver:
                    return
                        GuiStringTable.Format(1727, GuiStringTable.GetText((Owner.SelectedObject.GetClassTitleStringID()), (Gender)Owner.SelectedObject.Gender).ToUpper(TextUtils.CurrentCulture));
                default:
                    return string.Empty;
            }
        }
    }
}
