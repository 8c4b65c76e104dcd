/*
 * Drives Item through stacking, binary save and load across versions, trader prices, pickpocket
 * tooltips, cloning and reallocation, item mods, inn room purchases and quickbar slots. Items come
 * from two places: Goods takes them from the innkeeper's inventory in the MainScene.Build scene,
 * and New allocates them fresh from data, held by no inventory. Save and Load wrap Item.Save and
 * Item.Load in memory streams. This lets a test cut bytes off a saved item and read it back as an
 * older version.
 */
using System;
using System.IO;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using Onyx;
using UnityEngine;
using Xunit;

namespace Tests.World
{
	public class ItemTests
	{
		private static readonly Guid FineQualityID = new Guid("c2a89dc7-dc43-476c-af0f-0f4e092f12af");
		private static readonly Guid WellRestedID = new Guid("8d52acd4-152c-46d1-860a-48bdd73d920e");

		private static ItemGameData Data(Guid id)
		{
			return ResourceManager.GetGameDataObject<ItemGameData>(id);
		}

		private static Item Goods(MainScene scene, Guid id)
		{
			// First throws if the innkeeper holds nothing with that id, so a missing item fails
			// the test at once.
			return scene.Innkeeper.GetComponent<Inventory>().ItemList.First(item => item.ItemData.ID == id);
		}

		private static Item New(Guid id, int count)
		{
			// The item comes straight from ItemManager with the requested count and sits in no
			// inventory.
			Item item = ItemManager.Allocate(Data(id));
			item.StackSize = count;
			return item;
		}

		private static byte[] Save(Item item)
		{
			var stream = new MemoryStream();
			item.Save(new BinaryWriter(stream));
			return stream.ToArray();
		}

		private static Item Load(byte[] bytes, int version)
		{
			var item = new Item();
			// The version passed in tells Load which fields to read from the stream.
			item.Load(new BinaryReader(new MemoryStream(bytes)), version);
			return item;
		}

		[Fact]
		public void StacksChangeSizeMergeSplitAndUnstackThroughTheirInventory()
		{
			MainScene scene = MainScene.Build();
			Inventory inventory = scene.Innkeeper.GetComponent<Inventory>();
			int added = 0, removed = 0;
			// Counts the inventory's add and remove events so the test can see what a stack size
			// change raises.
			inventory.OnItemAdded.Subscribe((inv, item) => added++);
			inventory.OnItemRemoved.Subscribe((inv, item) => removed++);
			Item pearls = Goods(scene, MainScene.PearlID);
			// The innkeeper's pearl stack starts at 10 (the split below leaves 7 of it). Shrinking
			// it to 9 raises one removal, and growing it back raises one addition, hence (1, 1).
			pearls.StackSize = 9;
			pearls.StackSize = 10;
			Assert.Equal((1, 1), (added, removed));

			Item destination = New(MainScene.PearlID, 5);
			Item source = New(MainScene.PearlID, 3);
			// 5 plus 3 merge into the destination, giving 8, and the emptied source is marked
			// Destroyed.
			Assert.True(Item.MergeStacks(ref destination, source));
			Assert.Equal(8, (int)destination.StackSize);
			Assert.Equal(Item.ItemLocation.Destroyed, source.Location);

			// Splitting 3 off 10 leaves 7. Asking for all 7 returns the same item instead of a new
			// one.
			Item split = pearls.SplitStack(3);
			Assert.Equal((7, 3), ((int)pearls.StackSize, (int)split.StackSize));
			Assert.Same(pearls, pearls.SplitStack(7));

			Item scarf = Goods(scene, MainScene.SilkScarfID);
			// A single scarf unstacks to itself. A stack of 2 splits into two separate items of 1.
			// The merged stack of 8, which no inventory holds, gives null.
			Assert.Same(scarf, scarf.UnstackInstance());
			scarf.StackSize = 2;
			Item single = scarf.UnstackInstance();
			Assert.Equal((1, 1), ((int)scarf.StackSize, (int)single.StackSize));
			Assert.NotSame(scarf, single);
			Assert.Null(destination.UnstackInstance());

			// DestroyOne takes 7 down to 6. On the last scarf it instead removes the item from the
			// inventory and marks it Destroyed.
			pearls.DestroyOne();
			Assert.Equal(6, (int)pearls.StackSize);
			scarf.DestroyOne();
			Assert.DoesNotContain(scarf, inventory.ItemList);
			Assert.Equal(Item.ItemLocation.Destroyed, scarf.Location);
		}

		[Fact]
		public void ItemsRoundTripVersionSixAndReadOlderVersions()
		{
			MainScene scene = MainScene.Build();
			Item item = New(MainScene.PearlID, 4);
			item.UiSlot = 2;
			item.Original = true;
			item.GeneratedItem = true;
			item.LootedPreviously = true;
			item.LockedVisible = true;
			item.ChronologicalIndex = 12;
			item.HasSeen = true;
			byte[] v6 = Save(item);

			Item loaded = Load(v6, 6);
			Assert.Equal((4, 2, true, true, true, true, 12, true), ((int)loaded.StackSize, loaded.UiSlot, loaded.Original, loaded.GeneratedItem, loaded.LootedPreviously, loaded.LockedVisible, loaded.ChronologicalIndex, loaded.HasSeen));
			Assert.Same(Data(MainScene.PearlID), loaded.ItemData);

			// The last byte of a version 6 item holds HasSeen. Dropping it and loading as version
			// 5 keeps ChronologicalIndex at 12 and leaves HasSeen false.
			Item v5 = Load(v6.Take(v6.Length - 1).ToArray(), 5);
			Assert.Equal((12, false), (v5.ChronologicalIndex, v5.HasSeen));

			// Version 1 ends after GeneratedItem with a Guid the loader throws away.
			byte[] v1 = v6.Take(v6.Length - 7).Concat(Guid.NewGuid().ToByteArray()).Concat(BitConverter.GetBytes(77)).ToArray();
			// Reading 77 next shows that the version 1 load took exactly the shortened fields and
			// the 16-byte Guid, and nothing beyond them.
			var reader = new BinaryReader(new MemoryStream(v1));
			new Item().Load(reader, 1);
			Assert.Equal(77, reader.ReadInt32());

			item.ItemData = null;
			// An item with no data saves and reloads as ItemGameData.Empty. Asking Load for
			// version 7 throws.
			Assert.Same(ItemGameData.Empty, Load(Save(item), 6).ItemData);
			Assert.Throws<Exception>(() => Load(v6, 7));
		}

		[Fact]
		public void PricesScaleWithTheStackAndRoundForTheTrader()
		{
			MainScene scene = MainScene.Build();
			// GetValue covers the whole stack: four pearls come to 100.
			Assert.Equal(100, (int)New(MainScene.PearlID, 4).GetValue());
			Item scarf = Goods(scene, MainScene.SilkScarfID);
			// The trader's default sell and buy prices are 1 and 11 for the scarf and 40 and 60
			// for the journal.
			Assert.Equal((1, 11), ((int)scarf.GetDefaultSellValue(), (int)scarf.GetDefaultBuyValue()));
			Item journal = Goods(scene, MainScene.JournalID);
			Assert.Equal((40, 60), ((int)journal.GetDefaultSellValue(), (int)journal.GetDefaultBuyValue()));
		}

		[Fact]
		public void TooltipOfAnNpcsItemShowsItsPickpocketDifficulty()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Item scarf = Goods(scene, MainScene.SilkScarfID);
			// A scarf held by the innkeeper has pickpocket difficulty 4. Its tooltip marks it
			// Owned, gives the difficulty, and ends with a blank line and the right-click hint.
			Assert.Equal(4, scarf.GetPickpocketDifficulty());
			Assert.True(scarf.IsPickpocket());
			string tooltip = scarf.GetTooltipContent(scene.PlayerCharacter, false);
			Assert.Contains("Owned", tooltip);
			Assert.Contains("Pickpocket difficulty 4", tooltip);
			Assert.EndsWith("\n\n" + GuiStringTable.RightClickForDetails(), tooltip);
			// The scarf opens the small inspect window and the journal the large one.
			Assert.Equal(InspectWindowType.Small, scarf.GetInspectWindowType());
			Assert.Equal(InspectWindowType.Large, Goods(scene, MainScene.JournalID).GetInspectWindowType());

			// A freshly allocated scarf has difficulty 1, is not a pickpocket item, and its
			// tooltip is only the right-click hint.
			Item bought = New(MainScene.SilkScarfID, 1);
			Assert.Equal((1, false), (bought.GetPickpocketDifficulty(), bought.IsPickpocket()));
			Assert.Equal(GuiStringTable.RightClickForDetails(), bought.GetTooltipContent(scene.PlayerCharacter, false));
		}

		[Fact]
		public void ThePartysSleightOfHandLetsItTakeThePearlsButNotTheScarf()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			// The party's sleight of hand is enough for the pearls but not for the scarf's
			// difficulty of 4. The tooltip names the skill beside the difficulty.
			Assert.True(Goods(scene, MainScene.PearlID).IsPickpocketAllowed());
			Item scarf = Goods(scene, MainScene.SilkScarfID);
			Assert.False(scarf.IsPickpocketAllowed());
			Assert.Contains("Pickpocket difficulty 4 (Sleight of Hand)", scarf.GetTooltipContent(scene.PlayerCharacter, false));
		}

		[Fact]
		public void CloneCopiesTheDataAndFlagsAndReallocateSwapsTheCloneIn()
		{
			MainScene scene = MainScene.Build();
			Inventory inventory = scene.Innkeeper.GetComponent<Inventory>();
			Item pearls = Goods(scene, MainScene.PearlID);
			pearls.HasSeen = true;
			pearls.UiSlot = 5;
			// The clone keeps ItemData, Original and HasSeen. It still starts with a stack of 1
			// and UiSlot -1, not the source's 10 and 5.
			Item clone = pearls.Clone();
			Assert.Equal((1, true, true, -1), ((int)clone.StackSize, clone.Original, clone.HasSeen, clone.UiSlot));
			Assert.Same(pearls.ItemData, clone.ItemData);

			// Reallocate puts a new Item in the pearls' place at index 0. It carries the full
			// stack of 10 and the same inventory, and the old object is marked Destroyed.
			pearls.Reallocate();
			Item replacement = inventory.ItemList[0];
			Assert.NotSame(pearls, replacement);
			Assert.Equal(10, (int)replacement.StackSize);
			Assert.Same(inventory, replacement.StoredInventory);
			Assert.Equal(Item.ItemLocation.Destroyed, pearls.Location);
		}

		[Fact]
		public void ItemModsAreAllocatedFromDataAndPricedWithTheSettingsMultipliers()
		{
			// ErrorLog collects logged errors inside the using block. Allocating from null data
			// returns null and logs exactly one.
			using (var log = new ErrorLog())
			{
				ItemModGameData quality = ResourceManager.GetGameDataObject<ItemModGameData>(FineQualityID);
				Assert.Null(ItemModManager.Allocate(null));
				Assert.Single(log.Errors);
				ItemMod mod = ItemModManager.Allocate(quality);
				// The same fine-quality mod is worth 187 with the flag set and 150 without it.
				Assert.Equal(187, ItemModManager.GetModValue(mod, true));
				Assert.Equal(150, ItemModManager.GetModValue(mod, false));
				Assert.True(ItemModManager.IsModQualityMod(quality));
			}
		}

		[Fact]
		public void InnRoomIsPaidToTheKeeperAndRestsThePartyWithItsBonus()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Vendor keeper = scene.Innkeeper.GetComponent<Vendor>();
			GameDateTime before = WorldTime.Instance.CurrentTime;
			// Buying room 0 leaves the party with 70 and the keeper with 30. It also moves world
			// time forward and gives the player the well-rested effect.
			scene.Inn.PurchaseRoom(scene.Inn.Rooms[0]);
			Assert.Equal((70, 30), (scene.PartyInventory.Money, keeper.Money));
			Assert.NotEqual(before, WorldTime.Instance.CurrentTime);
			StatusEffectManager effects = scene.PlayerCharacter.GetComponent<StatusEffectManager>();
			Assert.Contains(effects.StatusEffects, effect => effect.IsInstanceOf(ResourceManager.GetGameDataObject<StatusEffectGameData>(WellRestedID)));

			// Room 1 can't be bought, and calling PurchaseRoom on it anyway moves no money. Once
			// the inn is player-owned, buying room 0 with an empty purse also leaves the keeper at
			// 30.
			Assert.False(scene.Inn.CanPurchaseRoom(scene.Inn.Rooms[1]));
			scene.Inn.PurchaseRoom(scene.Inn.Rooms[1]);
			scene.Inn.IsPlayerOwned = true;
			scene.PartyInventory.Money = 0;
			scene.Inn.PurchaseRoom(scene.Inn.Rooms[0]);
			Assert.Equal((0, 30), (scene.PartyInventory.Money, keeper.Money));
		}

		[Fact]
		public void QuickbarItemsTakeTheLowestFreeQuickSlot()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			QuickbarInventory quickbar = scene.PlayerCharacter.GetComponent<QuickbarInventory>();
			// Three pearls become three entries in slots 0, 1 and 2. Destroying the one at index 1
			// frees slot 1. The next pearl takes that lowest free slot but is appended last in the
			// list, giving 0, 2, 1.
			Assert.Equal(3, quickbar.AddItems(Data(MainScene.PearlID), 3));
			quickbar.DestroyItem(quickbar.ItemList[1]);
			quickbar.AddItem(New(MainScene.PearlID, 1));
			Assert.Equal(new[] { 0, 2, 1 }, quickbar.ItemList.Select(item => item.UiSlot));
		}
	}
}
