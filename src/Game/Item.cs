using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Game.UI;

using Onyx;
using UnityEngine;

using PersistentUtils = Onyx.PersistentUtils;

namespace Game
{
    /// <summary>
    /// Base class for all items. This class represents a group (stack) of identical items
    /// </summary>
    [System.Serializable]
    public class Item : OnyxObject, IGameDataInstance, IAbilityTooltipContent, IInspectable, IStatusEffectOrigin, IDisplayName, IIcon, IKeywordSource, IUniqueID, IStatusEffectOriginLite
    {
        #region Local Classes
        [System.Serializable]
        private class PersistentData
        {
            [System.NonSerialized]
            public OnyxInt          m_stackSize =       new OnyxInt();

            [System.NonSerialized]
            public int              UiSlot =            -1;

            [System.NonSerialized]
            public bool             Original =          false;

            [System.NonSerialized]
            public ItemGameData     ItemData =          ItemGameData.Empty;

            [System.NonSerialized]
            public bool             GeneratedItem =     false;

            [System.NonSerialized]
            public bool             LootedPreviously =  false;

            [System.NonSerialized]
            public bool             LockedVisible =     false;

            [System.NonSerialized]
            public int              ChronologicalIndex = 0;

            [System.NonSerialized]
            public bool             HasSeen =           false;
        }

        //this class holds the item and a reference to the vendor, so that burden is not taken away from 
        // the Item class and we don't have to pass a UIVendorItem object back to Item.
        public class UIEquippedItem : IAbilityTooltipContent, IDisplayName, IIcon
        {
            public Item Item;

            public UIEquippedItem(Item item)
            {
                this.Item = item;
            }

            #region IAbilityTooltipContent Members

            public virtual string GetTooltipContent(GameObject owner, bool advancedMode)
            {
                // The shared builder is cleared first because earlier tooltip calls leave their
                // text in it.
                s_stringBuilder.Clear();
                s_stringBuilder.AppendLine(TextTagging.CreateColorTag("9AABFF") + GuiStringTable.Format(1731, GuiStringTable.GetText(1648))
                                           + "</color>");
                // The inner item's tooltip is created as a separate string before being appended,
                // so using the shared builder here does not clash.
                s_stringBuilder.AppendLine(Item.GetTooltipContent(owner, advancedMode).Trim());

                return s_stringBuilder.ToString();
            }

            #endregion

            #region IDisplayName Members

            public string GetName(Game.GameData.Gender gender)
            {
                return Item.GetName(gender);
            }

            #endregion

            #region IIcon Members
            public SpriteKey GetSpriteIcon()
            {
                return Item.GetSpriteIcon();
            }

            #endregion
        }
        #endregion

        public static readonly Guid TypeID =                        new Guid("8bc1c2b4-e210-4cd1-a726-69f33dac40b3");

        public const int                SaveVersion =               6;

        [System.NonSerialized]
        private int                     m_loadVersion;
        [UnityEngine.HideInInspector]
        private PersistentData          m_persistentItem =          new PersistentData();

        public Item()
        {
            // A new item starts as a stack of one.
            StackSize = 1;
        }

        public Item(ItemGameData data, int quantity)
        {
            ItemData =                  data;
            StackSize =                 quantity;
        }

        #region OnyxObject Members

        public override Guid GetTypeID()
        {
            return TypeID;
        }

        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        private OnyxInt m_stackSize
        {
            get
            {
                return m_persistentItem.m_stackSize;
            }
            set
            {
                m_persistentItem.m_stackSize = value;
            }
        }

        /// <summary>
        /// The UI slot of this item e.g. spell ranking in the slot wheel
        /// </summary>
        public int UiSlot { get { return m_persistentItem.UiSlot; } set { m_persistentItem.UiSlot = value; } }

        /// <summary>
        /// Is this item part of the inventory seeded by ItemInitializers
        /// </summary>
        public bool Original { get { return m_persistentItem.Original; } set { m_persistentItem.Original = value; } }

        /// <summary>
        /// Returns the GameDataInstance
        /// </summary>
        public ItemGameData ItemData { get { return m_persistentItem.ItemData; } set { m_persistentItem.ItemData = value; } }

        /// <summary>
        /// Was this item generated right before we put it in the world
        /// </summary>
        public bool GeneratedItem { get { return m_persistentItem.GeneratedItem; } set { m_persistentItem.GeneratedItem = value; } }

        /// <summary>
        /// Whether or not this item was previously looted in the world (used for TreasureChests.  Starts false)
        /// </summary>
        public bool LootedPreviously { get { return m_persistentItem.LootedPreviously; } set { m_persistentItem.LootedPreviously = value; } }

        /// <summary>
        /// Whether this item is locked AND visible
        /// </summary>
        public bool LockedVisible { get { return m_persistentItem.LockedVisible; } set { m_persistentItem.LockedVisible = value; } }

        /// <summary>
        /// Index used to sort items chronologically
        /// </summary>
        public int ChronologicalIndex { get { return m_persistentItem.ChronologicalIndex; } set { m_persistentItem.ChronologicalIndex = value; } }

        /// <summary>
        /// Does the player know about this item
        /// </summary>
        public bool HasSeen { get { return m_persistentItem.HasSeen; } set { m_persistentItem.HasSeen = value; } }

        /// <summary>
        /// The write order here is the version 6 layout that LoadVersion6 reads back field by
        /// field. Any change needs a SaveVersion bump and a new loader.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            // The base version is written first so the loaders can pass it on to base.Load.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            base.Save(writer);
            PersistentUtils.WriteInt(writer, m_persistentItem.m_stackSize.GetSaveVersion());
            // PreSave runs before every write of the stack size, in both the binary and the JSON
            // paths.
            m_persistentItem.m_stackSize.PreSave();
            m_persistentItem.m_stackSize.Save(writer);
            PersistentUtils.WriteInt(writer, m_persistentItem.UiSlot);
            PersistentUtils.WriteBool(writer, m_persistentItem.Original);
            // A missing data object is written as an empty Guid. On load that fails to resolve and
            // falls back to ItemGameData.Empty.
            if (m_persistentItem.ItemData != null)
                PersistentUtils.WriteGuid(writer, m_persistentItem.ItemData.ID);
            else
                PersistentUtils.WriteGuid(writer, System.Guid.Empty);

            PersistentUtils.WriteBool(writer, m_persistentItem.GeneratedItem);
            PersistentUtils.WriteBool(writer, m_persistentItem.LootedPreviously);
            PersistentUtils.WriteBool(writer, m_persistentItem.LockedVisible);
            PersistentUtils.WriteInt(writer, m_persistentItem.ChronologicalIndex);
            PersistentUtils.WriteBool(writer, m_persistentItem.HasSeen);
        }

        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
            m_persistentItem.m_stackSize.PreSave();
            m_persistentItem.m_stackSize.SaveJson(writer);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "UiSlot", m_persistentItem.UiSlot);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "Original", m_persistentItem.Original);
            PersistentUtils.WriteJsonComma(writer);
            if (m_persistentItem.ItemData != null)
                PersistentUtils.WriteJsonGuid(writer, "ItemData", m_persistentItem.ItemData.ID);
            else
                PersistentUtils.WriteJsonGuid(writer, "ItemData", System.Guid.Empty);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "GeneratedItem", m_persistentItem.GeneratedItem);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "LootedPreviously", m_persistentItem.LootedPreviously);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "LockedVisible", m_persistentItem.LockedVisible);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "ChronologicalIndex", m_persistentItem.ChronologicalIndex);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonBool(writer, "HasSeen", m_persistentItem.HasSeen);
        }

        public override void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;
            // Each save version has its own loader. An unknown version throws rather than guessing
            // at the layout.
            switch (m_loadVersion)
            {
                case 6:
                    LoadVersion6(reader);
                    break;
                case 5:
                    LoadVersion5(reader);
                    break;
                case 4:
                    LoadVersion4(reader);
                    break;
                case 3:
                    LoadVersion3(reader);
                    break;
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    throw new Exception("Invalid version number " + version + " passed into Item.");
            }
        }

        public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Version 6 adds HasSeen at the end of the version 5 layout.
        /// </summary>
        private void LoadVersion6(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            // An ID that cannot be resolved falls back to ItemGameData.Empty, so ItemData is
            // non-null after any load.
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem =        PersistentUtils.ReadBool(reader);
            m_persistentItem.LootedPreviously =     PersistentUtils.ReadBool(reader);
            m_persistentItem.LockedVisible =        PersistentUtils.ReadBool(reader);
            m_persistentItem.ChronologicalIndex =   PersistentUtils.ReadInt(reader);
            m_persistentItem.HasSeen =              PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Version 5 adds ChronologicalIndex. HasSeen keeps its default of false.
        /// </summary>
        private void LoadVersion5(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
            m_persistentItem.LockedVisible = PersistentUtils.ReadBool(reader);
            m_persistentItem.ChronologicalIndex = PersistentUtils.ReadInt(reader);
        }

        /// <summary>
        /// Version 4 adds LockedVisible. ChronologicalIndex and HasSeen keep their defaults.
        /// </summary>
        private void LoadVersion4(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
            m_persistentItem.LockedVisible = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Version 3 adds LootedPreviously.
        /// </summary>
        private void LoadVersion3(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
            m_persistentItem.LootedPreviously = PersistentUtils.ReadBool(reader);
        }

        /// <summary>
        /// Version 2 ends after GeneratedItem.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
        }

        private void LoadVersion1(BinaryReader reader)
        {
            int baseVersion = PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
            //Reading and writign this in OnyxInt format
            int stackSizeVersion = PersistentUtils.ReadInt(reader);
            m_persistentItem.m_stackSize.Load(reader, stackSizeVersion);
            m_persistentItem.UiSlot = PersistentUtils.ReadInt(reader);
            m_persistentItem.Original = PersistentUtils.ReadBool(reader);
            m_persistentItem.ItemData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemGameData;
            if (m_persistentItem.ItemData == null)
                m_persistentItem.ItemData = ItemGameData.Empty;

            m_persistentItem.GeneratedItem = PersistentUtils.ReadBool(reader);
            // Version 1 stored one extra Guid after GeneratedItem. It is read and discarded only
            // so the stream stays aligned.
            PersistentUtils.ReadGuid(reader);//eat this data
        }
        #endregion

        /// <summary>
        /// Stack size of this item.  A larger than 1 stack size will merge identical items on drop and other actions
        /// </summary>
        public OnyxInt StackSize
        {
            get
            {
                return m_stackSize;
            }
            set
            {
                // The sign of the change decides which inventory notification fires: a shrinking
                // stack reports a removal and a growing one an addition. Setting the same size
                // fires neither.
                OnyxInt delta = value - m_stackSize;
                // The new size is stored before the inventory is notified, so listeners already
                // see the updated count.
                m_stackSize = value;
                BaseInventory inventory = StoredInventory as BaseInventory;
                if (inventory != null)
                {
                    if (delta < 0)
                        inventory.NotifyItemRemoved(this, Original);
                    else if (delta > 0)
                        inventory.NotifyItemAdded(this);
                }
            }
        }

        /// <summary>
        /// Name of the small icon texture.
        /// </summary>
        protected virtual string IconSmallTexture
        {
            get
            {
                return GetSmallIcon(ItemData);
            }
        }

        /// <summary>
        /// Name of the large icon texture.
        /// </summary>
        public virtual Texture IconLargeTexture
        {
            get
            {
                return GetLargeIcon(ItemData);
            }
        }

        public int MaxStackSize { get { return ItemData.MaxStackSize; } }

        /// <summary>
        /// Is the item unknown or placeholder (like embed items)
        /// </summary>
        public bool IsPlaceholder { get { return ItemData.IsPlaceholder; } }

        public static string GetSmallIcon(ItemGameData itemData)
        {
            if (itemData != null)
            {
                // Only the file name without extension is kept as the icon key. Missing data falls
                // back to the placeholder icon name.
                return System.IO.Path.GetFileNameWithoutExtension(itemData.IconTextureSmall);
            }
            return "MissingInventoryIcon_42px";
        }

        public static Texture GetLargeIcon(ItemGameData itemData)
        {
            if (itemData != null)
            {
                return itemData.GetLargeIcon();
            }
            return null;
        }

        public GameDataObject GetGameData()
        {
            return ItemData;
        }

        public static bool MergeStacks(ref Item destination, Item source)
        {
            // An empty destination simply takes the source reference, and a null source counts as
            // a successful no-op; both return true.
            if (destination == null)
            {
                destination = source;
                return true;
            }

            if (source == null)
            {
                return true;
            }

            // On a successful merge the source is destroyed, so callers must not use it
            // afterwards. Example: merging a stack of 3 into a stack of 5 gives one stack of 8.
            if (ItemsCanStack(destination, source))
            {
                destination.StackSize += source.StackSize;
                source.Destroy();

                return true;
            }
            else
            {
                return false;
            }
        }

        public static int CompareUiSlot(Item x, Item y)
        {
            return x.UiSlot.CompareTo(y.UiSlot);
        }

        /// <summary>
        /// Checks an item's base data for equality, ignoring instance data of rarity, enchanted, etc.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ItemsCanStack(Item a, Item b)
        {
            // Items stack only when their data IDs match and their per-instance data (data object
            // and Original flag here, more in overrides) also matches.
            return a.IsSameItem(b) && a.HasSameUniqueData(b);
        }

        public static bool IsOriginal(Item item)
        {
            return item.Original;
        }

        public static bool IsCurrency(Item item)
        {
            return item.ItemData.IsCurrency;
        }

        public static bool IsUnique(Item item)
        {
            return item.ItemData.IsUnique;
        }

        public static bool IsFood(Item item)
        {
            Consumable consumable = item as Consumable;
            return consumable != null && Consumable.IsFoodType(consumable.ConsumableType);
        }

        /// <summary>
        /// Creates a new Instance of the data in this item and swaps out this item for the new one, then destroys this one.
        /// Useful when loading data or reallocating changed data.
        /// </summary>
        public void Reallocate()
        {
            //StoredInventory may be null if we are deserializing a scene
            if (StoredInventory == null)
            {
                Debug.LogError("Failed to reallocate item '" + GameDataUtility.GetDebugName(this) + "': not in an IItemContainer.");
                return;
            }

            Item item = null;
            // Items whose data failed to resolve are not cloned. A null replacement is passed on
            // and the old item is still destroyed below.
            if (DataObject.IsNullOrEmpty(ItemData))
            {
                // For an equipment set, the debug message names the set's owner rather than the
                // set itself.
                object owner = StoredInventory;
                if (owner is EquipmentSet)
                {
                    owner = ((EquipmentSet)StoredInventory).Owner;
                }

                Debug.LogError("An item was missing its game data after load. It will be destroyed. Owner: " + GameUtilities.GetDebugName(owner) + "' (" + StoredInventory.GetType().Name + ").");
            }
            else
            { 
                item = this.Clone();
                if (item == null)
                {
                    Debug.LogError("Failed to reallocate item '" + GameDataUtility.GetDebugName(this) + "': Clone failed.");
                }
                else
                {
                    // Clone resets the count to 1, so the original stack size is copied back onto
                    // the replacement.
                    item.StackSize = StackSize;
                }
            }

            // The container swaps in the new item and returns the one it removed.
            Item oldItem = StoredInventory.ReplaceItem(this, item);

            //if we failed to reallocate the data and it was dropped, the original item is returned from ReplaceData
            if (item != null)
            {
                // Getting the new item back means the swap did not take place.
                if (oldItem == item)
                {
                    Debug.LogError("Failed to replace reallocated item '" + GameDataUtility.GetDebugName(item) + "'.");
                }
            }

            //oldItem may be null if container was a base inventory and the item stacked on another
            if (oldItem != null)
            {
                // Whatever the container hands back is destroyed. That is normally this item, or
                // the new one when the swap failed.
                oldItem.Destroy();
            }
        }

        public override string ToString()
        {
            return "{" + StackSize + "x " + GameUtilities.GetDebugName(ItemData) + "}";
        }

        /// <summary>
        /// Create a deep copy not including the Quantity and Location parameters
        /// </summary>
        /// <returns></returns>
        public virtual Item Clone()
        {
            // Only the data and a few flags are copied. UiSlot, LootedPreviously, LockedVisible,
            // ChronologicalIndex, StoredInventory and Location keep their defaults on the new
            // item.
            Item item = ItemManager.Allocate(ItemData, false);
            item.StackSize =                1;
            item.Original =                 Original;
            item.GeneratedItem =            GeneratedItem;
            item.HasSeen =                  HasSeen;

            return item;
        }

        /// <summary>
        /// Removes the given quantity from this stack and returns it as a clone.
        /// Use for drag and drop stuff
        /// </summary>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public Item SplitStack(OnyxInt quantity)
        {
            // Asking for the whole stack or more hands back this same instance and leaves it
            // untouched, so callers must not assume a separate object comes back.
            if (quantity >= StackSize)
                return this;

            // The source stack shrinks through the StackSize setter, so its inventory receives a
            // removal notification before the clone exists.
            StackSize = StackSize - quantity;

            // Clone sets its stack size to 1, so the split quantity has to be assigned afterwards.
            // Example: splitting 3 from a stack of 10 leaves 7 here and returns a new item of 3.
            Item item = Clone();
            item.StackSize = quantity;

            return item;
        }

        /// <summary>
        /// Checks an item's base data for equality, ignoring instance data of rarity, enchanted, etc.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool HasSameUniqueData(Item other)
        {
            // Original is part of stack identity, so seeded inventory items never merge with items
            // of the same type from elsewhere.
            return ItemData.Equals(other.ItemData) &&
                Original == other.Original;
        }

        /// <summary>
        /// Returns a clone of a single instance of this item taken from the stack and removed from the original stack.
        /// Useful when as just stacking items (vendor inventory handling)
        /// </summary>
        /// <returns></returns>
        public Item UnstackInstance()
        {
            // A single item is returned as itself rather than cloned, so the caller ends up
            // holding the stack object.
            if (StackSize == 1)
            {
                return this;
            }

            // Unstacking needs an owning inventory. Without one a warning is shown and null is
            // returned, and the stack size stays unchanged.
            if (StoredInventory == null)
            {
                UIDebug.LogOnScreenWarning("Failed to unstack an item instance because the item wasn't in an inventory.", UIDebug.Department.Programming, 10.0f);
                return null;
            }

            // This is reached only when the stack size is not 1. An empty stack returns null
            // instead of producing a clone from nothing.
            if (StackSize == 0)
            {
                return null;
            }

            // The count is reduced before cloning, and the clone always has a stack size of 1.
            StackSize = StackSize - 1;

            return Clone();
        }

        /// <summary>
        /// Adds an item instance back onto the source item
        /// Useful in conjunction with UnstackInstance: when a merchant inventory stacks...
        /// </summary>
        /// <param name="instance"></param>
        public void RestackInstance(Item instance)
        {
            // The instance is only re-added when the owner is a BaseInventory. For any other
            // container this method does nothing.
            BaseInventory inventory = StoredInventory as BaseInventory;
            if (inventory != null)
            {
                inventory.AddItem(instance);
                return;
            }
        }

        /// <summary>
        /// Helper to destroy only one instance of a stack
        /// </summary>
        public void DestroyOne()
        {
            // While more than one remains, only the count drops. The last instance is removed
            // through the inventory, so StoredInventory must be set at that point.
            if (StackSize > 1)
            {
                StackSize = StackSize - 1;
            }
            else
            {
                StoredInventory.DestroyItem(this);
            }
        }

        /// <summary>
        /// Initialize Items that are created as a NEW item.  This is NOT called on load
        /// But is called on Item.Instantiate
        /// 
        /// Items that are not instantiated but present in scenes from level design should instead be initialized 
        /// through the ItemInitializer
        /// </summary>
        /// <param name="mirrored"></param>
        public virtual void FirstTimeInitialize(bool mirrored)
        {
            Initialize();
        }

        /// <summary>
        /// Called when to load the item data.  Child items should override if they have custom initialization for loading.
        /// </summary>
        public virtual void Initialize()
        {
            if (ItemAudioManager.Instance != null)
            {
                ItemAudioManager.Instance.LoadData(this);
            }
        }

        /// <summary>
        /// Free the item handle and requests destruction of the GameObject if present
        /// </summary>
        public virtual void Destroy()
        {
            if (ItemAudioManager.Instance != null)
            {
                ItemAudioManager.Instance.UnloadData(this);
            }

            // Destroy only marks the location and unloads audio. It does not remove the item from
            // its container.
            Location = ItemLocation.Destroyed;
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Returns the inventoy that stores this item
        /// </summary>
        /// <value></value>
        public IItemContainer StoredInventory { get; set; }

        // Allow us to track an Item's location in the world
        public enum ItemLocation
        {
            None,
            Stored,
            Equipped,
            Dragged,
            Destroyed
        }

        public virtual ItemLocation Location { get; set; }

        /// <summary>
        /// Compares an item's base data for equality, ignoring instance data of rarity, enchanted, etc.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsSameItem(Item other)
        {
            return ItemData.ID == other.ItemData.ID;
        }

        public virtual bool IsPlayerEnchantableItem()
        {
            return false;
        }

        public virtual bool CanEnchantItem()
        {
            return IsPlayerEnchantableItem();
        }

        public bool HasEnchantAvailable()
        {
            return HasEnchantAvailable(EnchantCategory.None);
        }

        public virtual bool HasEnchantAvailable(EnchantCategory category)
        {
            return false;
        }

        public virtual bool IsFullyEnchanted()
        {
            return true;
        }

        #region Pickpocket
        /// <summary>
        /// Get the pickpocket DC for an item.  Base on the FilterType and the NPCs if owned by one
        /// </summary>
        /// <returns></returns>
        public int GetPickpocketDifficulty()
        {
            // The difficulty is the item category modifier, plus the owning NPC's own difficulty
            // when the container belongs to one.
            int difficulty = SkillManager.GetSleightOfHandItemModifier(ItemData.FilterType);

            if (StoredInventory != null)
            {
                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    difficulty += inter.PickpocketDifficulty;
                }
            }

            return difficulty;
        }

        /// <summary>
        /// Item is owned by an npc that does not belong to your party?
        /// </summary>
        /// <returns></returns>
        public bool IsPickpocket()
        {
            if (StoredInventory != null)
            {
                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    // An item counts as pickpocketing only when its container belongs to an NPC
                    // outside the active party. Loose containers never count.
                    return !PartyManager.Instance.IsActivePartyMember(inter.gameObject);
                }
            }

            return false;
        }

        public bool IsPickpocketDetected()
        {
            if (StoredInventory != null)
            {
                // Items that were not seeded into the owner's inventory are never detected,
                // whoever owns them.
                if (!Original)
                {
                    // Only items that are in the npc's original inventory, not the players inventory are detected when pickpocketing.
                    return false;
                }

                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    return inter.IsPickpocketDetected(this);
                }
            }

            return false;
        }

        public int GetPickpocketDetectedValue()
        {
            if (StoredInventory != null)
            {
                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    return inter.GetPickpocketDetectedRequirement(this);
                }
            }

            // Without an owning NPC, only the item category's detection modifier is returned.
            return SkillManager.GetSleightOfHandDetectionModifier(ItemData.FilterType);
        }

        /// <summary>
        /// Item can be pickpocketed?
        /// </summary>
        /// <returns></returns>
        public bool IsPickpocketAllowed()
        {
            // A data flag that forbids pickpocketing overrides every other rule.
            if (!ItemData.CanBePickpocketed)
            {
                return false;
            }

            if (StoredInventory != null)
            {
                if (!Original)
                {
                    // Only items that are in the npc's original inventory, not the players inventory require a check to pickpocket.
                    return true;
                }

                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    return inter.IsPickpocketAllowed(this);
                }
            }

            // Items outside any container, or in a container without an NPC, are not
            // pickpocketable.
            return false;
        }

        public int GetPickpocketAllowedValue()
        {
            if (StoredInventory != null)
            {
                NPCInteraction inter = ComponentUtils.GetComponent<NPCInteraction>(StoredInventory.GetGameObject());
                if (inter != null)
                {
                    return inter.GetPickpocketAllowedRequirement(this);
                }
            }

            return SkillManager.GetSleightOfHandItemModifier(ItemData.FilterType);
        }
        #endregion

        /// <summary>
        /// Item is owned by a store.
        /// </summary>
        /// <returns></returns>
        public bool IsStoreItem()
        {
            if (StoredInventory != null)
            {
                Inventory inventory = ComponentUtils.GetComponent<Inventory>(StoredInventory.GetGameObject());
                if (inventory)
                {
                    return inventory.IsStore;
                }
            }

            return false;
        }

        public bool IsReversePickpocketAllowed()
        {
            return true;
        }

        #region Item Value / Price
        /// <summary>
        /// Gets the total monetary value of this item, as an OnyxInt
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetValue()
        {
            // The stack value scales linearly with the count. Example: 4 items worth 25 each give
            // 100.
            return GetSingleItemValue() * StackSize;
        }

        /// <summary>
        /// Gets the monetary value of a single instance of this item, as an OnyxInt
        /// </summary>
        /// <returns></returns>
        public virtual OnyxInt GetSingleItemValue() 
        {
            return ItemData.GetValue();
        }

        /// <summary>
        /// Default multiplier applied to the base price to get the price you sell this item to a vendor at.
        /// </summary>
        /// <returns></returns>
        public float GetDefaultBuyMultiplier()
        {
            // Items marked to sell for full value ignore the vendor's rate. All others sell at 0.2
            // by default, or at the store's buy multiplier.
            if (ItemData.CanSellForFullValue)
            {
                return 1.0f;
            }

            return 0.2f;
        }

        /// <summary>
        /// Multiplier accounting for vendor state applied to the base price to get the price you sell this item to a vendor at.
        /// </summary>
        /// <returns></returns>
        public float GetBuyMultiplier(Store store)
        {
            if (ItemData.CanSellForFullValue)
            {
                return 1.0f;
            }

            return store.GetBuyMultiplier();
        }

        /// <summary>
        /// Default multiplier applied to the base price to get the price you buy this item from a vendor at.
        /// </summary>
        /// <returns></returns>
        public float GetDefaultSellMultiplier()
        {
            // Buying from a vendor costs at least 1.5 times the base value, or the full-value
            // multiplier if that is larger.
            return Mathf.Max(1.5f, GetDefaultBuyMultiplier());
        }

        /// <summary>
        /// Multiplier accounting for vendor state applied to the base price to get the price you buy this item from a vendor at.
        /// </summary>
        /// <returns></returns>
        public float GetSellMultiplier(Store store)
        {
            if (store == null)
            {
                return GetDefaultSellMultiplier();
            }

            // The store's price is raised to at least its buy multiplier, so an item never costs
            // less than the store would pay for it.
            return Mathf.Max(store.GetSellMultiplier(), GetBuyMultiplier(store));
        }

        /// <summary>
        /// Default price you would sell a stack of this item to a vendor at.
        /// Can differ from the real item sell price if this item can't be sold to a vendor.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetDefaultSellValue()
        {
            // Selling prices round down and buying prices round up. Example: a base value of 7
            // sells for floor(7 × 0.2) = 1 and buys for ceil(7 × 1.5) = 11.
            return GetValue().MultiplyAndFloor(GetDefaultBuyMultiplier());
        }

        /// <summary>
        /// Default price you would sell a single instance of this item to a vendor at.
        /// Can differ from the real item sell price if this item can't be sold to a vendor.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetSingleItemDefaultSellValue()
        {
            return GetSingleItemValue().MultiplyAndFloor(GetDefaultBuyMultiplier());
        }

        /// <summary>
        /// Default price you would buy a stack of this item from a vendor at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetDefaultBuyValue()
        {
            //Never use the canSellForFullValue in the default case.
            return GetValue().MultiplyAndCeil(GetDefaultSellMultiplier());
        }

        /// <summary>
        /// Default price you would buy a single instance of this item from a vendor at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetSingleItemDefaultBuyValue()
        {
            //Never use the canSellForFullValue in the default case.
            return GetSingleItemValue().MultiplyAndCeil(GetDefaultSellMultiplier());
        }

        /// <summary>
        /// Gets the price you would sell this stack of items to the specified store at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetSellValue(Store store)
        {
            if (store == null)
            {
                return GetDefaultSellValue();
            }

            return GetValue().MultiplyAndFloor(GetBuyMultiplier(store));
        }

        /// <summary>
        /// Get the price you would sell a single instance of this item to the specified store at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetSingleItemSellValue(Store store)
        {
            if (store == null)
                return GetSingleItemDefaultSellValue();

            return GetSingleItemValue().MultiplyAndFloor(GetBuyMultiplier(store));
        }

        /// <summary>
        /// Gets the price you would buy this stack of items from the specified store at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetBuyValue(Store store)
        {
            if (store == null)
            {
                return GetDefaultBuyValue();
            }

            return GetValue().MultiplyAndCeil(GetSellMultiplier(store));
        }

        /// <summary>
        /// Gets the price you would buy single instance of this item from the specified store at.
        /// </summary>
        /// <returns></returns>
        public OnyxInt GetSingleItemBuyValue(Store store)
        {
            if (store == null)
                return GetSingleItemDefaultBuyValue();

            return GetSingleItemValue().MultiplyAndCeil(GetSellMultiplier(store));
        }
        #endregion

        /// <summary>
        /// Stat Block
        /// Although this method returns all of the text that needs to be in the stat block
        /// GetStatBlockEffects should be used to add the text that needs colors.
        ///   Example:  Attack:  21 (20-23)
        ///   In the text above, the "21 (20-23)" is a natural quality and has no context
        ///    When your attack of 21 (20-23) is compared to another of: 30 (20-23), "21 (20-23)" is a context quality.
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public string GetStatBlock(GameObject owner)
        {
            // Equippable data builds its own full stat block, so no value line is prepended;
            // currency shows only its value line, and every other item gets the value line
            // followed by its stat block.
            if (!DataObject.IsNullOrEmpty(ItemData) && ItemData as EquippableGameData != null)
            {
                return ItemData.GetStatBlockHelper(this, owner, StatusEffectFormatMode.Default, false, StatBlockUtils.StringKeyColors.Default);
            }
            else if (ItemData.IsCurrency)
            {
                return GetValueBlock();
            }

            return GetValueBlock() + "\n" + ItemData.GetStatBlockHelper(this, owner, StatusEffectFormatMode.Default, false, StatBlockUtils.StringKeyColors.Default);
        }

        public virtual string GetTypeBlock()
        {
            // Only ingredients get a type line; every other item returns an empty string.
            if (ItemData.IsIngredient)
                return GuiStringTable.GetText(4978);

            return string.Empty;
        }

        public string GetValueBlock()
        {
            // Quest items show a fixed text in place of a price.
            if (ItemData.IsQuestItem)
            {
                return GuiStringTable.GetText(4803);
            }

            return StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2576), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Format(466, GetSingleItemDefaultSellValue()));
        }

        /// <summary>
        /// Returns the item description which can span several sections of the stat block YELLOW
        /// </summary>
        /// <returns></returns>
        public virtual string GetFlavorText()
        {
            // A negative description ID means there is no description, so an empty string is
            // returned.
            if (ItemData.DescriptionText >= 0)
            {
                return ItemTextUtils.GetDescription(ItemData);
            }

            return string.Empty;
        }

        /// <summary>
        /// Implemented by children to apply GameData specific text.  Look at examples in classes that implement this interface
        /// for how to use.
        /// 
        /// Give each stat block section a "context" Dictionary of StringTable keys and unique color tags. This will work for comparisons, since they look for slots with the same key.
        /// </summary>
        /// <param name="stringEffects"></param>
        public virtual StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            return stringEffects;
        }

        /// <summary>
        /// Override if you need a larger window for the inspect window (ie. books, skill scrolls etc.)
        /// </summary>
        /// <returns></returns>
        public virtual InspectWindowType GetInspectWindowType()
        {
            //the height isnt a constant but however the stat block uses to grow depending on text
            //this is how we estimate
            if (ItemData.GetDescriptionText().Length > 600)
            {
                return InspectWindowType.Large;
            }

            return InspectWindowType.Small;
        }

        #region IAbilityTooltipContent Members

        /// <summary>
        /// This builder is shared across all items, so tooltip text built with it must be turned
        /// into a string before it is used again.
        /// </summary>
        private static StringBuilder s_stringBuilder = new StringBuilder();

        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            string tooltipBody = ItemData.GetStatBlockHelper(this, owner, StatusEffectFormatMode.Tooltip, advancedMode, StatBlockUtils.StringKeyColors.Default).Trim();

            string iGotPickpocketedContent = GetTypeBlock().Trim();
            if (!string.IsNullOrEmpty(iGotPickpocketedContent))
                tooltipBody = iGotPickpocketedContent + "\n" + tooltipBody;

            // The pickpocket lines appear only on items from an outside NPC's seeded inventory.
            if (IsPickpocket() && Original)
            {
                if (!string.IsNullOrEmpty(tooltipBody))
                    tooltipBody += "\n\n";

                // Item is owned by an NPC, show different tooltip text.
                if (!IsPickpocketAllowed())
                    tooltipBody += TextTagging.CreateColorTag(Color.red) + GuiStringTable.GetText(2745)
                                        + "\n" + GuiStringTable.Format(76, GetPickpocketAllowedValue(), SkillManager.SleightOfHandSkill.GetDisplayName())
                                        + "</color>";
                else
                    tooltipBody += GuiStringTable.GetText(2747);
            }

            // The locked text needs an active store with a vendor. It is skipped silently when
            // either is missing.
            if (LockedVisible && UIStoreManager.Instance != null && UIStoreManager.Instance.Vendor != null)
            {
                string lockedText = UIStoreManager.Instance.Vendor.GetLockedDescriptionText();
                if (!string.IsNullOrEmpty(lockedText))
                {
                    if (!string.IsNullOrEmpty(tooltipBody))
                        tooltipBody += "\n\n";

                    tooltipBody += TextTagging.CreateColorTag(Color.red) + lockedText + "</color>";
                }
            }

            // The right-click hint always ends the tooltip and is separated only when there is
            // body text.
            if (!string.IsNullOrEmpty(tooltipBody))
            {
                return tooltipBody + "\n\n" + GuiStringTable.RightClickForDetails();
            }
            else
            {
                return GuiStringTable.RightClickForDetails();
            }
        }
        #endregion

        #region IDisplayName Members

        public virtual string GetName(Game.GameData.Gender gender)
        {
            return ItemData.GetName(gender);
        }

        #endregion

        #region IIcon Members

        public SpriteKey GetSpriteIcon()
        {
            // The dynamic atlas lookup uses the small icon name, which can come from an override
            // of IconSmallTexture.
            return UIAtlasManager.Instance.GetKeyForDynamicSprite(DynamicAtlasType.ItemIcons, IconSmallTexture);
        }

        #endregion

        #region IStatusEffectOrigin Members

        public IStatusEffectOrigin GetOrigin()
        {
            return null;
        }

        public virtual GameObject GetStatusEffectOriginGameObjectOwner()
        {
            return null;
        }

        public float GetStatusEffectDurationOverride()
        {
            return 0f;
        }

        public void OnEffectClear( StatusEffectInstance statusEffect )
        {
        }

        public bool HasKeyword(KeywordGameData keyword)
        {
            return false;
        }

        public IEnumerable<KeywordGameData> GetKeywords()
        {
            yield break;
        }

        public bool HasAdditionalStatusEffectKeyword( KeywordGameData keyword )
        {
            return false;
        }

        public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
        {
            yield break;
        }

        public FormattableTarget GetSelfTarget()
        {
            return ItemData.GetSelfTarget();
        }
        #endregion

        #region Loading

        /// <summary>
        /// Loaded items bypass FirstTimeInitialize, so Initialize is called here once the base has
        /// finished loading.
        /// </summary>
        public override void PostLoad()
        {
            base.PostLoad();

            Initialize();
        }
        #endregion
    }
}
