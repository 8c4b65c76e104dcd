/*
 * Exposes three effect strings, for slash, pierce and crush, from its BloodComponent. The Empty
 * instance is built once on first access and then shared.
 */
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BloodGameData : GameDataObject
	{
		public const string DataTypeID = "9cbfedb4-5b02-4dd7-8f7c-feee1d3f9ef4";
		public const string BundleName = "characters";
		
		public BloodGameData() {}
		
		public static BloodGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BloodGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BloodComponent BloodComponent { get; private set; } 

		public string SlashEffect { get { return BloodComponent.SlashEffect; } }
		public string PierceEffect { get { return BloodComponent.PierceEffect; } }
		public string CrushEffect { get { return BloodComponent.CrushEffect; } }

        /// <summary>
        /// Without a BloodComponent, BloodComponent.Empty is linked instead, and the three effect
        /// properties read from it.
        /// </summary>
        public override void AssignComponentLinks ()
        {
            base.AssignComponentLinks();
			BloodComponent = GetComponent(typeof(BloodComponent)) as BloodComponent;
			if (BloodComponent == null) BloodComponent = Game.GameData.BloodComponent.Empty;
		}

		private static BloodGameData s_empty = null;
	}
}
