/*
 * Defines the firearm attack record, a ranged attack with clip size, reload time, reload animation
 * end time and firearm type taken from an AttackFirearmComponent, and a Guid-based reference that
 * resolves it lazily. GetReloadTime multiplies the base reload time by GetReloadTimeMultiplier.
 * That multiplier folds in the owner's recovery-time adjustments, starting reload multiplier and
 * reload status effects. An optional StatBreakdown collects each step. AddRecoveryTimeString
 * builds one to show the reload time, together with its breakdown, on the recovery-time line.
 */
using System;
using System.Text;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
	public class AttackFirearmGameData : AttackRangedGameData
	{
		public new const string DataTypeID = "8d62b7eb-ecbe-4289-ae66-a271e6db496d";
		public new const string BundleName = "attacks";

		#region Static Data
		private static AttackFirearmGameData s_empty;
		#endregion

		public AttackFirearmGameData()
			: base()
		{
        
		}
		
		public new static AttackFirearmGameData Empty
		{
		    get
		    {
		        if (s_empty == null)
		        {
		            s_empty = new AttackFirearmGameData();
		            s_empty.InitEmptyGameDataObject();
		        }
		        
		        return s_empty;
		    }
		}
		
		/// <summary>
		/// Null until AssignComponentLinks runs; after that it is never null, because a missing
		/// component is replaced by the empty one.
		/// </summary>
		public AttackFirearmComponent AttackFirearmComponent { get; private set; }

		public int ClipSize { get { return AttackFirearmComponent.ClipSize; } }
		public float ReloadTime { get { return AttackFirearmComponent.ReloadTime; } }
		public float ReloadAnimationEndTime { get { return AttackFirearmComponent.ReloadAnimationEndTime; } }
		public FirearmType FirearmType { get { return AttackFirearmComponent.FirearmType; } }

		public override void AssignComponentLinks()
		{
		    base.AssignComponentLinks();
		    
		    AttackFirearmComponent = GetComponent(typeof(AttackFirearmComponent)) as AttackFirearmComponent;
		    if (AttackFirearmComponent == null)
		    {
		        AttackFirearmComponent = Game.GameData.AttackFirearmComponent.Empty;
		    }
		}

		/// <summary>
		/// The flag is set on the breakdown before any multiplier is recorded into it. When
		/// breakdown is null, the flag step is skipped. With a base reload time of 4 and a
		/// multiplier of 0.75, the result is 3.
		/// </summary>
		public float GetReloadTime(AttackBase attack, GameObject owner, StatBreakdown breakdown = null)
		{
			if (breakdown != null)
			{
				breakdown.InvertIncomingMultipliers = true;
			}

			return StatBreakdown.SetBaseValue(breakdown, ReloadTime) * GetReloadTimeMultiplier(attack, owner, breakdown);
		}

		public float GetReloadTimeMultiplier(AttackBase attack, GameObject owner, StatBreakdown breakdown = null)
		{
			// Starts at a neutral 1.0. If the owner has no CharacterStats, this value is returned
			// unchanged.
			var mult = (AdjustedValue)1.0f;
			var stats = ComponentUtils.GetComponent<CharacterStats>(owner);
			if (stats != null)
			{
				// The order matters: the recovery-time adjustment comes first, then the starting
				// reload multiplier, and the status-effect step receives the product. For example,
				// 0.9 from the first step times a starting multiplier of 1.2 gives 1.08 before
				// status effects are applied.
				mult = stats.AdjustRecoveryTime(mult, attack, this, true, breakdown);
				mult.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, stats.CharacterStatsData.StartingReloadTimeMultiplier, StringTableType.Gui, -1));
				mult = stats.StatusEffectManager.CalculateStatValueForAttack(mult, StatusEffectType.ReloadTimeMultiplier, attack, this, breakdown);
			}
			return mult;
		}

		protected override void AddRecoveryTimeString(StringBuilder stringBuilder, AttackBase instance, GameObject character, bool isWeapon, StatBlockUtils.StringKeyColors color)
		{
			// The breakdown is labelled with GUI string 3796, the same string used for the line's
			// caption, and formats in seconds. GetReloadTime fills it, its total becomes the shown
			// value, and its base value and total feed the adjusted-value link.
			var breakdown = new StatBreakdown(StringTableType.Gui, 3796);
			breakdown.SetFormatSeconds();
			breakdown.Total = GetReloadTime(instance, character, breakdown);

			stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(3796), color, 
				StatBlockUtils.FormatBase(GuiStringTable.Seconds(breakdown.Total), breakdown.GetString(GuiStringTable.Comma(), false), 
				StatBlockUtils.GetAdjustedValueLinkProtocol(breakdown.BaseValue, breakdown.Total, true))));
		}
	}

	[System.Serializable]
	public class AttackFirearmGameDataReference : GameDataReference
	{
	    #region Cached Data
	    private AttackFirearmGameData m_data;
	    #endregion

        public AttackFirearmGameDataReference()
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
	    
		public AttackFirearmGameData Data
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
		
		public static implicit operator AttackFirearmGameData(AttackFirearmGameDataReference reference)
		{
		    return reference.Data;
		}

        public override void AssignReference()
        {
            base.AssignReference();
            
            m_data = ResourceManager.GetGameDataObject(ID) as AttackFirearmGameData;

            if (m_data == null)
            {
                m_data = AttackFirearmGameData.Empty;

                if (Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    
    /// <summary>
    /// Each component getter forces the lazy lookup, so reading ClipSize on an unresolved reference
    /// resolves the record first.
    /// </summary>
    public AttackBaseComponent AttackBaseComponent { get { if (m_data != null) { return m_data.AttackBaseComponent; } AssignReference(); return m_data.AttackBaseComponent; } }
    public AttackRangedComponent AttackRangedComponent { get { if (m_data != null) { return m_data.AttackRangedComponent; } AssignReference(); return m_data.AttackRangedComponent; } }
    public AttackFirearmComponent AttackFirearmComponent { get { if (m_data != null) { return m_data.AttackFirearmComponent; } AssignReference(); return m_data.AttackFirearmComponent; } }
    public int ClipSize { get { return AttackFirearmComponent.ClipSize; } }
    public float ReloadTime { get { return AttackFirearmComponent.ReloadTime; } }
    public float ReloadAnimationEndTime { get { return AttackFirearmComponent.ReloadAnimationEndTime; } }
    public FirearmType FirearmType { get { return AttackFirearmComponent.FirearmType; } }
    #region DataTypeIDs
    /// <summary>
    /// GetDataTypes reports only the firearm type ID.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[]
		{
new Guid("8d62b7eb-ecbe-4289-ae66-a271e6db496d")  //ATTACK_FIREARM_DATA_TYPE
		};
    #endregion
    }
}
