/*
 * Shows one status effect bundle as a line with an icon and a name label, plus an optional
 * remaining duration and opposing-keyword icons. It also clones one affliction label for each
 * child affliction whose name differs from the bundle's. Load builds the clones and the label
 * once. While ShowDuration is on, the per-frame update rebuilds the label text so the countdown
 * stays current. HasAdvancedContent records whether any affliction label or keyword has
 * advanced-mode detail.
 */
using Game.GameData;
using Onyx;
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UIStatusEffectBundleLine : OnyxBehavior, IAdvancedModeContent
	{
		public bool HasAdvancedContent { get; private set; }

		[SerializeField] private UIPopulator m_afflictionPopulator;
		[SerializeField] private UISprite m_icon;
		[SerializeField] private TextMeshPro m_nameLabel;
		[Tooltip("Display the duration of the bundle?")]
		public bool ShowDuration = true;

		public Color DurationColor;

		/// <summary>
		/// Rebuilt in OnyxValidate during play, so inspector edits to DurationColor take effect.
		/// </summary>
		private string m_durationColorTag;

		private StatusEffectBundle m_bundle;
		private IAdvancedModeCapable m_advancedModeParent;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_advancedModeParent = GetComponentInParent<IAdvancedModeCapable>();

			CacheColorTags();
		}

		protected override void OnyxValidate()
		{
			base.OnyxValidate();

			if (Application.isPlaying)
				CacheColorTags();
		}

		private void CacheColorTags()
		{
			m_durationColorTag = TextTagging.CreateColorTag(DurationColor);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (ShowDuration)
				RefreshDynamic();
		}

		private void RefreshDynamic()
		{
			if (m_bundle != null && !m_bundle.IsEmpty)
			{
				string labelText = IDisplayNameUtilities.GetName(m_bundle);
				if (ShowDuration)
				{
					var time = m_bundle.GetMaxDurationLeft(StatusEffectFormatMode.PartyBar, true);
					// A remaining time of zero or less appends no duration text.
					if (time > 0)
						labelText = labelText + m_durationColorTag + GuiStringTable.Format(1731, GuiStringTable.Seconds(time)) + "</color>";
				}

				var keywords = AbilitySettingsGameData.Instance.GetOpposingKeywords(m_bundle.GetKeywords()).Where(KeywordGameData.HasNameOrIconLambda);
				if (keywords.Any())
				{
					labelText += "\n" + TextTagging.CreateSpriteTag("Tooltip_counterIcon");
					if (m_advancedModeParent != null && m_advancedModeParent.IsAdvancedMode)
						labelText += TextUtils.FuncJoin(KeywordGameData.GetInlineIconAndNameLambda, keywords, GuiStringTable.Comma());
					else
						labelText += TextUtils.FuncJoin(KeywordGameData.GetInlineIconLambda, keywords, GuiStringTable.Comma());
				}

				// Refreshes can only turn this on, never off; Load resets it to false.
				HasAdvancedContent = HasAdvancedContent || keywords.Any(KeywordGameData.HasAdvancedModeLambda);

				m_nameLabel.text = labelText;
				// Only the first effect's suspension state decides the label color.
				m_nameLabel.color = m_bundle.StatusEffects[0].IsSuspended ? UIGlobalColor.Instance.SuppressedEffect : Color.white;
			}
		}

		public void Load(StatusEffectBundle bundle)
		{
			name = IDisplayNameUtilities.GetName(bundle);
			m_bundle = bundle;
			HasAdvancedContent = false;

			int index = 0;
			for (int i = 0; i < m_bundle.StatusEffects.Count; i++)
			{
				// Skips effects without an affliction, and afflictions named the same as the
				// bundle, so a bundle does not list its own name again as a child line.
				if (m_bundle.StatusEffects[i].AfflictionComponent != null && !IDisplayNameUtilities.GetName(m_bundle.StatusEffects[i].AfflictionComponent).Equals(IDisplayNameUtilities.GetName(bundle)))
				{
					var line = m_afflictionPopulator.ActivateClone<UIStatusEffectAfflictionLabel>(index++);
					line.Load(m_bundle.StatusEffects[i]);
					HasAdvancedContent = HasAdvancedContent || line.HasAdvancedContent;
				}
			}
			m_afflictionPopulator.Populate(index);

			RefreshDynamic();

			InGameHUD.SetWidgetIcon(null, m_icon, bundle);
		}
	}
}
