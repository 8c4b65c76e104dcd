/*
 * Holds the global bestiary settings: the level threshold modifier that GetEntryAbilities adds
 * when checking unlock prerequisites, and the default reveal points. Instance looks up the first
 * loaded settings object and caches it.
 */
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BestiarySettingsGameData : GameDataObject
	{
		public const string DataTypeID = "a8333031-150e-4ef4-9a93-2eb1ef8f94f0";
		public const string BundleName = "global";
		
		public BestiarySettingsGameData() {}
		
		public static BestiarySettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BestiarySettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}
		
		/// <summary>
		/// A null result is not cached, so each read repeats the lookup until a settings object is
		/// found; after that, the static field keeps it.
		/// </summary>
		public static BestiarySettingsGameData Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<BestiarySettingsGameData>();
				}
				return s_instance;
			}
		}

		public BestiarySettingsComponent BestiarySettingsComponent { get; private set; } 

		public int LevelScalingThresholdModifier { get { return BestiarySettingsComponent.LevelScalingThresholdModifier; } }
		public BestiaryRevealPointOverride[] DefaultReveal { get { return BestiarySettingsComponent.DefaultReveal; } }

        /// <summary>
        /// A missing component is replaced by BestiarySettingsComponent.Empty, so the two settings
        /// read from that instead.
        /// </summary>
        public override void AssignComponentLinks ()
        {
            base.AssignComponentLinks();
			BestiarySettingsComponent = GetComponent(typeof(BestiarySettingsComponent)) as BestiarySettingsComponent;
			if (BestiarySettingsComponent == null) BestiarySettingsComponent = Game.GameData.BestiarySettingsComponent.Empty;
		}

		private static BestiarySettingsGameData s_empty = null;
		private static BestiarySettingsGameData s_instance = null;
	}
}
