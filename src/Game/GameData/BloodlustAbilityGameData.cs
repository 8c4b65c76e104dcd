/*
 * Ability data that adds NumberOfKills, read from its BloodlustAbilityComponent, to what
 * GenericAbilityGameData already provides.
 */
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BloodlustAbilityGameData : GenericAbilityGameData
	{
		public const string DataTypeID = "19a62597-b712-4d1a-a4f0-6ce06628f601";
		public const string BundleName = "abilities";
		
		public BloodlustAbilityGameData() {}
		
		public static BloodlustAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BloodlustAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BloodlustAbilityComponent BloodlustAbilityComponent { get; private set; } 

		public int NumberOfKills { get { return BloodlustAbilityComponent.NumberOfKills; } }

        /// <summary>
        /// The base links are assigned first; then a missing BloodlustAbilityComponent is replaced
        /// by its Empty instance.
        /// </summary>
        public override void AssignComponentLinks ()
        {
            base.AssignComponentLinks();
			BloodlustAbilityComponent = GetComponent(typeof(BloodlustAbilityComponent)) as BloodlustAbilityComponent;
			if (BloodlustAbilityComponent == null) BloodlustAbilityComponent = Game.GameData.BloodlustAbilityComponent.Empty;
		}

		private static BloodlustAbilityGameData s_empty = null;
	}
}
