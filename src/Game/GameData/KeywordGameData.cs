/*
 * Exposes a keyword record's name, icon and advanced-mode flag by forwarding to the
 * KeywordComponent that AssignComponentLinks attaches, or to an empty shared component when the
 * record has none. The static delegates package common filters and formatters, so callers can
 * reuse them as predicates and selectors instead of writing new lambdas.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A keyword that tags abilities, attacks and effects.
	/// </summary>
	public class KeywordGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "62ccbb84-24ee-5e63-a4a0-029fbb106082";

		public KeywordGameData() {}

		public static KeywordGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new KeywordGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public KeywordComponent KeywordComponent { get; private set; }

		public int DisplayName { get { return KeywordComponent.DisplayName; } }
		public string GetDisplayName() { return KeywordComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return KeywordComponent.GetDisplayName(gender); }

		/// <summary>
		/// A shared empty list for callers with no keywords; it must not be changed.
		/// </summary>
		public static readonly List<KeywordGameData> EmptyList = new List<KeywordGameData>();

		public string GetName()
		{
			return GetDisplayName();
		}

		/// <summary>
		/// A keyword counts as showable when it has a name index of 0 or more, or a valid icon.
		/// Null keywords are rejected, and so is the advanced-mode filter below.
		/// </summary>
		public static readonly Func<KeywordGameData, bool> HasNameOrIconLambda = keyword => keyword != null && (keyword.DisplayName >= 0 || keyword.GetSpriteIcon().IsValid);
		public static readonly Func<KeywordGameData, bool> HasAdvancedModeLambda = keyword => keyword != null && keyword.HasAdvancedMode;
		/// <summary>
		/// Unlike the two filters above, these formatters do not check for null, so callers must
		/// remove null keywords before using them.
		/// </summary>
		public static readonly Func<KeywordGameData, string> GetInlineIconLambda = keyword => keyword.GetSpriteIcon().GetInlineTagTinted();
		public static readonly Func<KeywordGameData, string> GetInlineIconAndNameLambda = keyword => TextUtils.Join(" ", keyword.GetSpriteIcon().GetInlineTagTinted(), keyword.GetDisplayName());

		public SpriteKey GetSpriteIcon()
		{
			return KeywordComponent.GetSpriteIcon();
		}

		public bool HasAdvancedMode { get { return KeywordComponent.HasAdvancedMode; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			KeywordComponent = GetComponent(typeof(KeywordComponent)) as KeywordComponent;
			// With the shared empty component, a keyword reports no name (index -1), no icon and
			// no advanced mode.
			if (KeywordComponent == null) KeywordComponent = Game.GameData.KeywordComponent.Empty;
		}

		private static KeywordGameData s_empty = null;
	}
}
