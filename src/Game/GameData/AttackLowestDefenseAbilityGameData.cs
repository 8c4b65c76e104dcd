/*
 * Defines an ability record that carries an original and a replacement defense type from an
 * AttackLowestDefenseAbilityComponent, along with a reference type that resolves it by Guid.
 * Unlike the attack records, it derives from the generic ability data, lives in the abilities
 * bundle, and adds its text to a StringBuilder-based effect listing. When listing effects, it lets
 * the base ability add its entries first, then adds one line naming both defense types under the
 * ability target's text. The reference resolves lazily and substitutes a shared empty record on
 * failure. Unlike its attack siblings, it declares no implicit conversion, so callers read Data.
 */
using System;
using System.Text;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
	public class AttackLowestDefenseAbilityGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "cdb8ef71-2b3a-4734-9f09-6356ead2cee6";
		public new const string BundleName = "abilities";

		#region Static Data
		private static AttackLowestDefenseAbilityGameData s_empty;
		#endregion

		public AttackLowestDefenseAbilityGameData()
			: base()
		{
        
		}
		
		public new static AttackLowestDefenseAbilityGameData Empty
		{
		    get
		    {
		        if (s_empty == null)
		        {
		            s_empty = new AttackLowestDefenseAbilityGameData();
		            s_empty.InitEmptyGameDataObject();
		        }
		        
		        return s_empty;
		    }
		}
		
		/// <summary>
		/// Assigned by AssignComponentLinks, with an empty component as the fallback; it is null
		/// before that call.
		/// </summary>
		public AttackLowestDefenseAbilityComponent AttackLowestDefenseAbilityComponent { get; private set; }

		public DefenseType OriginalDefenseType { get { return AttackLowestDefenseAbilityComponent.OriginalDefenseType; } }
		public DefenseType ChangeToDefenseType { get { return AttackLowestDefenseAbilityComponent.ChangeToDefenseType; } }

		public override void AssignComponentLinks()
		{
		    base.AssignComponentLinks();
		    
		    AttackLowestDefenseAbilityComponent = GetComponent(typeof(AttackLowestDefenseAbilityComponent)) as AttackLowestDefenseAbilityComponent;
		    if (AttackLowestDefenseAbilityComponent == null)
		    {
		        AttackLowestDefenseAbilityComponent = Game.GameData.AttackLowestDefenseAbilityComponent.Empty;
		    }
		}

		/// <summary>
		/// The base entries are added first. GUI string 2454 is then formatted with the two defense
		/// type names, original first, and added to stringEffects keyed by the text of
		/// GetAbilityTarget().
		/// </summary>
		public override void GetAdditionalEffects(StringBuilder stringBuilder, GenericAbility instance, GameObject owner, StringEffects stringEffects, StatusEffectFormatMode mode)
		{
			base.GetAdditionalEffects(stringBuilder, instance, owner, stringEffects, mode);

			var effectString = GuiStringTable.Format(2454, GuiStringTable.GetDefenseTypeString(OriginalDefenseType), GuiStringTable.GetDefenseTypeString(ChangeToDefenseType));
			StatBlockUtils.AddStringEffect(GetAbilityTarget().GetText(), new StringEffect(effectString), stringEffects);
		}
  }

	[System.Serializable]
	public class AttackLowestDefenseAbilityGameDataReference : GameDataReference
	{
	    #region Cached Data
	    private AttackLowestDefenseAbilityGameData m_data;
	    #endregion

        public AttackLowestDefenseAbilityGameDataReference()
	        : base()
	    {
	    }

	    public override Guid[] GetDataTypes()
	    {
	        return s_dataTypeIDs;
	    }

	    protected override GameDataObject GetGameDataObject()
	    {
	        return this.Data;
	    }
	    
		public AttackLowestDefenseAbilityGameData Data
		{
		    get
		    {
		        if (m_data != null)
		        {
		            return m_data;    
		        }
		        AssignReference();
		        return m_data;
		    }
		}
		
		/// <summary>
		/// Clears the ID only in play mode. Outside play mode, the stored ID is kept even when it
		/// resolves to nothing.
		/// </summary>
		public override void AssignReference()
        {
            base.AssignReference();
            
            m_data = ResourceManager.GetGameDataObject(ID) as AttackLowestDefenseAbilityGameData;

            if (m_data == null)
            {
                m_data = AttackLowestDefenseAbilityGameData.Empty;

                if (Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    
    /// <summary>
    /// The generic ability and progression components come from the inherited data. They are
    /// exposed here with the same lazy lookup as this type's own component.
    /// </summary>
    public GenericAbilityComponent GenericAbilityComponent { get { if (m_data != null) { return m_data.GenericAbilityComponent; } AssignReference(); return m_data.GenericAbilityComponent; } }
    public ProgressionUnlockableComponent ProgressionUnlockableComponent { get { if (m_data != null) { return m_data.ProgressionUnlockableComponent; } AssignReference(); return m_data.ProgressionUnlockableComponent; } }
    public AttackLowestDefenseAbilityComponent AttackLowestDefenseAbilityComponent { get { if (m_data != null) { return m_data.AttackLowestDefenseAbilityComponent; } AssignReference(); return m_data.AttackLowestDefenseAbilityComponent; } }
    public DefenseType OriginalDefenseType { get { return AttackLowestDefenseAbilityComponent.OriginalDefenseType; } }
    public DefenseType ChangeToDefenseType { get { return AttackLowestDefenseAbilityComponent.ChangeToDefenseType; } }
    #region DataTypeIDs
    /// <summary>
    /// GetDataTypes reports only this ability's type ID.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[]
		{
new Guid("cdb8ef71-2b3a-4734-9f09-6356ead2cee6")  //ATTACK_LOWEST_DEFENSE_ABILITY_DATA_TYPE
		};
    #endregion
    }
}
