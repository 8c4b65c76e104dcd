/*
 * Checks small shared helpers. These are turning a ConditionalScript into a ConditionalCall, the
 * list IsNullOrEmpty extension, keyword tests on status effect data, item lookups in inventories,
 * InspectorItem and LoadingTipList accessors, the InterstitialContainer singleton, and the
 * messages of three exception types. The keyword and item checks load game data through
 * MainScene.Build before they look anything up by Guid.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.GameData;
using Host;
using OEIFormats.FlowCharts;
using LogicalOperator = OEIFormats.FlowCharts.LogicalOperator;
using UnityEngine;
using Xunit;

namespace Tests.World
{
	public class HelperTests
	{
		private static readonly Guid WellRestedID = new Guid("8d52acd4-152c-46d1-860a-48bdd73d920e");
		private static readonly Guid ComfortID = new Guid("9bd480b0-2868-4710-ba9e-bbe62bc524ae");
		private static readonly Guid HardshipID = new Guid("7a79c1bf-68f9-45bd-876d-1196ad351ebc");

		[Fact]
		public void ScriptsCollectionsAndKeywordsAreAskedAsTheirCallersDo()
		{
			var script = new ConditionalScript { Function = "IsInCombat", Not = true, Op = LogicalOperator.Or };
			script.Parameters.Add("Player");
			// The call takes its operator, negation and function name from the script. Assert.Same
			// shows that it shares the script's Parameters list rather than holding a copy.
			ConditionalCall call = script.ToConditionalCall();
			Assert.Equal((LogicalOperator.Or, true, "IsInCombat"), (call.Operator, call.Not, call.Data.FullName));
			Assert.Same(script.Parameters, call.Data.Parameters);

			// Casting null to List<int> lets the extension be called on a null list, which counts
			// as empty just like a list with no elements.
			Assert.True(((List<int>)null).IsNullOrEmpty() && new List<int>().IsNullOrEmpty());
			Assert.False(new List<int> { 1 }.IsNullOrEmpty());

			MainScene.Build();
			StatusEffectGameData rested = ResourceManager.GetGameDataObject<StatusEffectGameData>(WellRestedID);
			KeywordGameData comfort = ResourceManager.GetGameDataObject<KeywordGameData>(ComfortID);
			KeywordGameData hardship = ResourceManager.GetGameDataObject<KeywordGameData>(HardshipID);
			// HasKeyword is true when any listed keyword is present. Hardship alone gives false,
			// so the pair passes through comfort. An empty keyword array is always false.
			Assert.True(rested.HasKeyword(hardship, comfort));
			Assert.False(rested.HasKeyword(new[] { hardship }));
			Assert.False(rested.HasKeyword(new KeywordGameData[0]));
		}

		[Fact]
		public void ItemListsAndContainersFindWhatTheyHold()
		{
			MainScene scene = MainScene.Build();
			ItemGameData scarf = ResourceManager.GetGameDataObject<ItemGameData>(MainScene.SilkScarfID);
			// The innkeeper's inventory holds the scarf, so its first match carries the scarf
			// data. The party inventory has none and gives null.
			Assert.Same(scarf, scene.Innkeeper.GetComponent<Inventory>().FindFirstItemOfType(scarf).ItemData);
			Assert.Null(scene.PartyInventory.FindFirstItemOfType(scarf));

			var pearls = new InspectorItem { StackSize = 3 };
			// A stack size alone doesn't make an InspectorItem non-empty; it stays empty until an
			// item is assigned. ToString then shows the count and name in braces.
			Assert.True(pearls.IsEmpty);
			pearls.Item.Assign(ResourceManager.GetGameDataObject<ItemGameData>(MainScene.PearlID));
			Assert.Equal("{3x Pearl}", pearls.ToString());
			Assert.False(pearls.IsEmpty);

			Assert.Same(scene.Interstitials, InterstitialContainer.Instance);
			// Destroying the container's object clears the static Instance, so later code sees
			// null rather than a dead object.
			UnityEngine.Object.DestroyImmediate(scene.Interstitials.gameObject);
			Assert.Null(InterstitialContainer.Instance);

			LoadingTipList tips = ScriptableObject.CreateInstance<LoadingTipList>();
			tips.Tips = new LoadingTip[2];
			var tip = new LoadingTip { StringID = 7 };
			// The indexer writes straight into Tips, and Length follows the array. Index 2 of a
			// two-element array throws.
			tips[1] = tip;
			Assert.Same(tip, tips.Tips[1]);
			Assert.Equal(2, tips.Length);
			Assert.Throws<IndexOutOfRangeException>(() => tips[2]);
		}

		[Fact]
		public void ExceptionsNameWhatWentWrong()
		{
			Assert.Equal("Global Variable 'x' does not exist.", new GlobalVariableNotFoundException("x").Message);
			Assert.Equal("Access to unassigned variable 'v'.", new UnassignedBatchVariableException("v").Message);
			Assert.Equal("This method is not thread-safe and cannot be used outside of the main thread.", new NotOnMainThreadException().Message);
		}
	}
}
