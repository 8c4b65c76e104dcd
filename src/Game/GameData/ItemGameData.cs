/*
 * Wraps an item record around its ItemComponent and forwards every raw property to it;
 * AssignComponentLinks binds the component, with the shared empty component as fallback. Its
 * helper methods turn those values into what the interface and tooltips need. Names and
 * descriptions come from the Items string table, the large icon texture is loaded from its path,
 * and subclasses may override the stat block.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An item: its name, description and icons, how it stacks, what it is worth and how it may be
	/// stolen or sold.
	/// </summary>
	public class ItemGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "e11a511a-9ca5-45e9-b284-db16174e0fa5";
		public const string BundleName = "items";

		public ItemGameData() {}

		public static ItemGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ItemComponent ItemComponent { get; private set; }

		public int DisplayName { get { return ItemComponent.DisplayName; } }
		public int DescriptionText { get { return ItemComponent.DescriptionText; } }
		public string IconTextureSmall { get { return ItemComponent.IconTextureSmall; } }
		public string IconTextureLarge { get { return ItemComponent.IconTextureLarge; } }
		public ItemFilterType FilterType { get { return ItemComponent.FilterType; } }
		public int Value { get { return ItemComponent.Value; } }
		public int MaxStackSize { get { return ItemComponent.MaxStackSize; } }
		public bool IsCurrency { get { return ItemComponent.IsCurrency; } }
		public bool IsUnique { get { return ItemComponent.IsUnique; } }
		public bool IsQuestItem { get { return ItemComponent.IsQuestItem; } }
		public bool IsIngredient { get { return ItemComponent.IsIngredient; } }
		public bool IsPlaceholder { get { return ItemComponent.IsPlaceholder; } }
		public bool CanBePickpocketed { get { return ItemComponent.CanBePickpocketed; } }
		public bool CanSellForFullValue { get { return ItemComponent.CanSellForFullValue; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ItemComponent = GetComponent(typeof(ItemComponent)) as ItemComponent;
			// Without the fallback, every forwarding property would throw for a record that has no
			// ItemComponent.
			if (ItemComponent == null) ItemComponent = Game.GameData.ItemComponent.Empty;
		}

		public string GetName(Gender gender)
		{
			// Names come from the Items table, not Gui; a negative ID, such as the default -1,
			// gives an empty string without any lookup.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Items, DisplayName, gender);
		}

		public string GetDisplayName()
		{
			return GetName(Gender.Neuter);
		}

		public string GetDescriptionText()
		{
			// Calls the overload without a gender, unlike GetName.
			return DescriptionText < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Items, DescriptionText);
		}

		public string GetDebugName()
		{
			return DebugName;
		}

		public int GetValue()
		{
			return Value;
		}

		public Texture GetLargeIcon()
		{
			// Loads through ResourceManager on every call; IconTextureLarge defaults to an empty
			// path.
			return ResourceManager.LoadTextureFromPath(IconTextureLarge);
		}

		public FormattableTarget GetSelfTarget()
		{
			return StatBlockUtils.TARGET_SELF;
		}

		/// <summary>
		/// The item's stat lines for its tooltip; plain items have none.
		/// </summary>
		public virtual string GetStatBlockHelper(Item item, GameObject owner, StatusEffectFormatMode mode, bool advancedMode, StatBlockUtils.StringKeyColors color)
		{
			return string.Empty;
		}

		private static ItemGameData s_empty = null;
	}
}
