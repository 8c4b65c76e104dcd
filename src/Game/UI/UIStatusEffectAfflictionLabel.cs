/*
 * Renders one affliction of a status effect as rich text in a TextMeshPro label. The text is a
 * bullet, then the affliction's icon if it is in the game system icon atlas, then its name, tinted
 * when suspended. If the affliction type has a hard counter, a counter icon follows with the
 * counter's icon and, in advanced mode, the counter's name. HasAdvancedContent reports whether the
 * affliction type offers advanced-mode detail.
 */
using Game.GameData;
using Onyx;
using System;
using System.IO;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent(typeof(TextMeshPro))]
	public class UIStatusEffectAfflictionLabel : OnyxBehavior, IAdvancedModeContent
	{
		public bool HasAdvancedContent { get; private set; }

		private TextMeshPro m_label;
		private IAdvancedModeCapable m_advancedModeParent;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_label = GetComponent<TextMeshPro>();
			// The parent, if there is one, decides advanced mode; without a parent the compact
			// icon-only form is used.
			m_advancedModeParent = GetComponentInParent<IAdvancedModeCapable>();
		}

		public void Load(StatusEffectInstance instance)
		{
			var affliction = instance.AfflictionComponent;
			// A status effect without an affliction component throws here instead of rendering.
			if (affliction == null)
				throw new ArgumentException("Status Effect is not an affliction.", "instance");

			m_label.text = "•" + " " + GetAfflictionString(affliction) + " " + GetStatusEffectString(instance);

			if (!DataObject.IsNullOrEmpty(affliction.AfflictionType.HardCountersType))
				m_label.text += " " + TextTagging.CreateSpriteTag("Tooltip_counterIcon") + " " + GetAfflictionTypeString(affliction.AfflictionType.HardCountersType);

			HasAdvancedContent = affliction.AfflictionType.HasAdvancedMode;
		}

		private static string GetAfflictionString(AfflictionComponent affliction)
		{
			// An icon missing from the atlas produces no sprite tag, so the bullet is followed by
			// two spaces before the name.
			if (SingletonBehavior<UIAtlasManager>.Instance.GameSystemIcons.Contains(affliction.Icon))
				return TextTagging.CreateSpriteTag(Path.GetFileNameWithoutExtension(affliction.Icon));

			return string.Empty;
		}

		private static string GetStatusEffectString(StatusEffectInstance instance)
		{
			var name = IDisplayNameUtilities.GetName(instance.AfflictionComponent);

			if (instance.IsSuspended)
				name = TextTagging.ColorizeText(name, UIGlobalColor.Instance.SuppressedEffect);

			return name;
		}

		private string GetAfflictionTypeString(AfflictionTypeGameData affliction)
		{
			if (m_advancedModeParent != null && m_advancedModeParent.IsAdvancedMode)
				return TextTagging.CreateSpriteTag(Path.GetFileNameWithoutExtension(affliction.Icon)) + " " + IDisplayNameUtilities.GetName(affliction);

			return TextTagging.CreateSpriteTag(Path.GetFileNameWithoutExtension(affliction.Icon));
		}
	}
}
