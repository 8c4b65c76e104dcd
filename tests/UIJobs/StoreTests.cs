/*
 * Drives the store and stash windows: the page tabs, the resupply panel's sliders and add-to-cart,
 * the inventory and store sort widgets, and what closing the stash does to an item still being
 * dragged. Most input goes through UICamera.Notify on children found by name, so these tests
 * depend on the windows' child names.
 */
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.UIJobs
{
	public class StoreTests
	{
		/// <summary>
		/// Transform.Find returns null for a missing path, so calling GetComponent on the result
		/// would then throw.
		/// </summary>
		private static UIResourceSlider Slider(Transform resupply, string name)
		{
			return resupply.Find("Panel/" + name).GetComponent<UIResourceSlider>();
		}

		[Fact]
		public void PageTabsSetThePageAndTheResupplyCartTakesTheSumOfTheSliders()
		{
			MainScene scene = MainScene.Build();
			UIStoreManager store = scene.UI.Store;
			store.ShowWindow();
			scene.Run(1);
			Transform tabs = store.Window.transform.Find("Tabs");
			UICamera.Notify(tabs.Find("Resupply").gameObject, "OnClick", null);
			Assert.Equal(UIStorePageType.Resupply, store.Page);
			// Only the third tab, Resupply, is toggled on after the click.
			Assert.Equal(new[] { false, false, true }, tabs.GetComponentsInChildren<UIMultiSpriteImageButton>().Select(tab => tab.ToggleState));

			Transform resupply = store.Window.transform.Find("Resupply");
			Assert.True(resupply.Find("Panel").gameObject.activeSelf);
			// Three ups and one down leave 2 medicine, shown as 20 gold, so 10 each.
			foreach (string arrow in new[] { "Up", "Up", "Up", "Down" })
			{
				UICamera.Notify(resupply.Find("Panel/MedicineSlider/" + arrow).gameObject, "OnClick", null);
			}
			Assert.Equal(2, Slider(resupply, "MedicineSlider").Quantity);
			Assert.Equal(GuiStringTable.FormatMoneyColored(20), resupply.Find("Panel/Gold").GetComponent<TextMeshPro>().text);
			// Setting quantities directly also updates the gold label: 20 for medicine, 10 for
			// five arrows and 15 for one repair kit make 45.
			Slider(resupply, "AmmoSlider").Quantity = 5;
			Slider(resupply, "RepairSlider").Quantity = 1;
			Assert.Equal(GuiStringTable.FormatMoneyColored(45), resupply.Find("Panel/Gold").GetComponent<TextMeshPro>().text);
			// Add to cart puts one entry per slider, with its quantity and total cost, into
			// BuyCart and then hides the panel.
			UICamera.Notify(resupply.Find("Panel/AddToCart").gameObject, "OnClick", null);
			Assert.Equal(new[] { ("UIJobs Medicine", 2, 20), ("UIJobs Arrows", 5, 10), ("UIJobs Repair Kit", 1, 15) },
				store.BuyCart.Select(entry => (entry.Item.DebugName, entry.Quantity, entry.Cost)));
			Assert.False(resupply.Find("Panel").gameObject.activeSelf);
		}

		[Fact]
		public void StashOpensTheInventoryOnItsTabAndSortClicksCycleTheOrder()
		{
			MainScene scene = MainScene.Build();
			UIStashManager stash = scene.UI.Stash;
			// ShowOnTab sets the stash grid's starting filter; after both windows open, the stash
			// shows Armor and the inventory window is active.
			stash.ShowOnTab = ItemFilter.Armor;
			stash.ShowWindow();
			scene.UI.Store.ShowWindow();
			scene.Run(1);
			Assert.Equal(ItemFilter.Armor, stash.StashGrid.CurrentFilter);
			Assert.True(scene.UI.Inventory.WindowActive());

			Transform inventory = scene.UI.Inventory.Window.transform;
			UIInventoryItemGrid grid = inventory.Find("Grid").GetComponent<UIInventoryItemGrid>();
			// The sorts below show that these three items have values 2, 10 and 15.
			foreach (string item in new[] { "e02ee9ad-61fb-4cf7-a2e4-bd6026b3c4c9", "03dfbefc-8ac3-4896-9dee-65e5bc6301db", "69337d14-f0d4-445f-b083-13bbc5154dd6" })
			{
				grid.AddItem(ItemManager.Allocate(ResourceManager.GetGameDataObject<ItemGameData>(new System.Guid(item))), null);
			}
			GameObject type = inventory.Find("Sort/Type").gameObject;
			GameObject direction = inventory.Find("Sort/Direction").gameObject;
			// A direction click made before any type is chosen still applies once the first type
			// click sorts by value: 15, 10, 2. A second direction click turns the order to 2, 10,
			// 15.
			UICamera.Notify(direction, "OnClick", null);
			UICamera.Notify(type, "OnClick", null);
			Assert.Equal(new[] { 15, 10, 2 }, grid.Items.Select(item => item.ItemData.Value));
			UICamera.Notify(direction, "OnClick", null);
			Assert.Equal(new[] { 2, 10, 15 }, grid.Items.Select(item => item.ItemData.Value));
			// Further type clicks cycle the sort: the third shows the chronological icon and the
			// fourth returns to None.
			UICamera.Notify(type, "OnClick", null);
			UICamera.Notify(type, "OnClick", null);
			Assert.Equal("ICO_filterChronological", type.GetComponent<UISprite>().spriteName);
			UICamera.Notify(type, "OnClick", null);
			Assert.Equal(UIInventorySortWidget.SortType.None, inventory.GetComponentInChildren<UIInventorySortWidget>().Type);

			// The store has its own sort widget, separate from the inventory's; three clicks bring
			// it to None.
			GameObject storeType = scene.UI.Store.Window.transform.Find("Sort/Type").gameObject;
			for (int i = 0; i < 3; i++)
			{
				UICamera.Notify(storeType, "OnClick", null);
			}
			Assert.Equal(UIInventorySortWidget.SortType.None, storeType.GetComponentInParent<UIInventorySortWidget>().Type);

			// A drag starts from a bare slot owned by the stash grid. Hiding the stash drops the
			// item into that grid, clears the drag and resets ShowOnTab to Weapons.
			Item dragged = grid.Items[0];
			UIInventoryGridItem slot = new GameObject("Slot").AddComponent<UIInventoryGridItem>();
			slot.Owner = stash.StashGrid.ItemGrid;
			UIGlobalInventory.Instance.BeginDrag(slot, dragged);
			stash.HideWindow();
			Assert.Equal(new[] { dragged }, stash.StashGrid.ItemGrid.Items);
			Assert.Null(UIGlobalInventory.Instance.DraggedItem);
			Assert.Equal(ItemFilter.Weapons, stash.ShowOnTab);
		}
	}
}
