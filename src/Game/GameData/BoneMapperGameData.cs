/*
 * Exposes bone mapping data from its BoneMapperComponent: a sheathe flag and the array of bone
 * mappings. The Empty instance is created once on first access.
 */
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BoneMapperGameData : GameDataObject
	{
		public const string DataTypeID = "6022d581-f57e-4482-85cd-49a29e90879d";
		public const string BundleName = "characters";
		
		public BoneMapperGameData() {}
		
		public static BoneMapperGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BoneMapperGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BoneMapperComponent BoneMapperComponent { get; private set; } 

		public bool CanSheathe { get { return BoneMapperComponent.CanSheathe; } }
		public BoneMapping[] Bones { get { return BoneMapperComponent.Bones; } }

        /// <summary>
        /// Falls back to BoneMapperComponent.Empty when the component is missing, so CanSheathe and
        /// Bones read from that instead.
        /// </summary>
        public override void AssignComponentLinks ()
        {
            base.AssignComponentLinks();
			BoneMapperComponent = GetComponent(typeof(BoneMapperComponent)) as BoneMapperComponent;
			if (BoneMapperComponent == null) BoneMapperComponent = Game.GameData.BoneMapperComponent.Empty;
		}

		private static BoneMapperGameData s_empty = null;
	}
}
