using System;
using Game;
using Game.GameData;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the scene takes from records of data/ beside its characters' own: the soulbound blade in
	/// the party's inventory, and the bear form's visual data, loaded with the level.
	/// </summary>
	public partial class MainScene
	{
		public static readonly Guid SoulboundBladeID = new Guid("b1e59bc6-e24a-4823-8866-84f811a9c00f");

		public const string BearFormVisualsAsset = "Art/Characters/Bear/Bear_Visuals";
		public const string BearFormModelAsset = "Art/Characters/Bear/Bear_Model";

		public Equippable SoulboundBlade { get; private set; }

		private void BuildRecordParts()
		{
			SoulboundBlade = (Equippable)ItemManager.Allocate(ResourceManager.GetGameDataObject<ItemGameData>(SoulboundBladeID));
			PartyInventory.AddItem(SoulboundBlade);
			m_started.Add("'" + SoulboundBlade.ItemData.DebugName + "' in the party's inventory");

			CharacterModelVisualData bear = ScriptableObject.CreateInstance<CharacterModelVisualData>();
			bear.ModelPath = BearFormModelAsset;
			ResourceManager.AddLoadedAsset(BearFormVisualsAsset, bear);
			m_started.Add("bear form's visual data loaded with the level");
		}
	}
}
