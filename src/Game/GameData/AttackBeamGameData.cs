/*
 * Defines the beam attack record, which extends the base attack with timing, targeting, offset and
 * visual-effect values read from an AttackBeamComponent. It also defines a serialized reference
 * type that resolves such records by Guid. AssignComponentLinks must run before any beam property
 * is read, because it is what sets the component, and it falls back to a shared empty component.
 * The record adds beam targets to the effect text, adds the beam duration to the duration text,
 * and reports the main target as unaffected when the beam excludes it. The reference resolves
 * lazily and falls back to the empty record in the same way as the base attack reference.
 */
using System;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
	public class AttackBeamGameData : AttackBaseGameData
	{
		/// <summary>
		/// Hides the base constant with the beam type's own ID string. The same value is the only
		/// entry in the reference's accepted type list.
		/// </summary>
		public new const string DataTypeID = "f895abaa-3ddf-4075-b6b3-0fbefdd6e5ec";
		public new const string BundleName = "attacks";

		#region Static Data
		private static AttackBeamGameData s_empty;
		#endregion

		public AttackBeamGameData()
			: base()
		{
        
		}
		
		/// <summary>
		/// Created on first read and then reused, so every caller shares one empty beam record.
		/// </summary>
		public new static AttackBeamGameData Empty
		{
		    get
		    {
		        if (s_empty == null)
		        {
		            s_empty = new AttackBeamGameData();
		            s_empty.InitEmptyGameDataObject();
		        }
		        
		        return s_empty;
		    }
		}
		
		/// <summary>
		/// Null until AssignComponentLinks runs, and the forwarding properties below dereference it
		/// directly.
		/// </summary>
		public AttackBeamComponent AttackBeamComponent { get; private set; }

		public float BeamDuration { get { return AttackBeamComponent.BeamDuration; } }
		public float BeamInterval { get { return AttackBeamComponent.BeamInterval; } }
		public TargetType BeamTargets { get { return AttackBeamComponent.BeamTargets; } }
		public bool BeamExcludesMainTarget { get { return AttackBeamComponent.BeamExcludesMainTarget; } }
		public string LoopingBeamVisualEffect { get { return AttackBeamComponent.LoopingBeamVisualEffect; } }
		public string CasterSustainedVisualEffect { get { return AttackBeamComponent.CasterSustainedVisualEffect; } }
		public string TargetSustainedVisualEffect { get { return AttackBeamComponent.TargetSustainedVisualEffect; } }
		public string BeamEmitterVisualEffect { get { return AttackBeamComponent.BeamEmitterVisualEffect; } }
		public float CasterOffset { get { return AttackBeamComponent.CasterOffset; } }
		public float TargetOffset { get { return AttackBeamComponent.TargetOffset; } }

		public override void AssignComponentLinks()
		{
		    base.AssignComponentLinks();
		    
		    // The base links are set first. Then this type's component is looked up by type, and
		    // the as cast gives null when it is missing.
		    AttackBeamComponent = GetComponent(typeof(AttackBeamComponent)) as AttackBeamComponent;
		    if (AttackBeamComponent == null)
		    {
		        // The type is fully qualified because, inside this class, the name
		        // AttackBeamComponent also refers to the property.
		        AttackBeamComponent = Game.GameData.AttackBeamComponent.Empty;
		    }
		}

		/// <summary>
		/// The main target is affected only when BeamExcludesMainTarget is false.
		/// </summary>
		protected override bool AffectsTarget()
		{
			return !BeamExcludesMainTarget;
		}

		public override void GetAdditionalEffects(AttackBase instance, StringEffects stringEffects, GameObject character)
		{
		    // Beam-target effects are added before the base entries, using BeamTargets as the
		    // target type and a factor of 1.0.
		    AddEffects(instance, StatBlockUtils.BEAM_TARGET, character, 1.0f, stringEffects, BeamTargets, null);
			base.GetAdditionalEffects(instance, stringEffects, character);
		}

		public override string GetDurationString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color)
		{
		    // Formats GUI string 1634 with BeamDuration as seconds, then appends it on a new line
		    // after the base class's duration text.
		    string duration = StatBlockUtils.FormatWC(GuiStringTable.GetText(1634), color, GuiStringTable.Seconds(BeamDuration));
		    return TextUtils.Join("\n", base.GetDurationString(instance, character, color), duration);
		}
  }

	[System.Serializable]
	public class AttackBeamGameDataReference : GameDataReference
	{
	    #region Cached Data
	    private AttackBeamGameData m_data;
	    #endregion

        public AttackBeamGameDataReference()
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
	    
		public AttackBeamGameData Data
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
		
		public static implicit operator AttackBeamGameData(AttackBeamGameDataReference reference)
		{
		    return reference.Data;
		}

        public override void AssignReference()
        {
            base.AssignReference();
            
            m_data = ResourceManager.GetGameDataObject(ID) as AttackBeamGameData;

            if (m_data == null)
            {
                m_data = AttackBeamGameData.Empty;

                if (Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    
    public AttackBaseComponent AttackBaseComponent { get { if (m_data != null) { return m_data.AttackBaseComponent; } AssignReference(); return m_data.AttackBaseComponent; } }
    /// <summary>
    /// Each component getter forces the lazy lookup, so reading BeamDuration on an unresolved
    /// reference resolves the record first.
    /// </summary>
    public AttackBeamComponent AttackBeamComponent { get { if (m_data != null) { return m_data.AttackBeamComponent; } AssignReference(); return m_data.AttackBeamComponent; } }
    public float BeamDuration { get { return AttackBeamComponent.BeamDuration; } }
    public float BeamInterval { get { return AttackBeamComponent.BeamInterval; } }
    public TargetType BeamTargets { get { return AttackBeamComponent.BeamTargets; } }
    public bool BeamExcludesMainTarget { get { return AttackBeamComponent.BeamExcludesMainTarget; } }
    public string LoopingBeamVisualEffect { get { return AttackBeamComponent.LoopingBeamVisualEffect; } }
    public string CasterSustainedVisualEffect { get { return AttackBeamComponent.CasterSustainedVisualEffect; } }
    public string TargetSustainedVisualEffect { get { return AttackBeamComponent.TargetSustainedVisualEffect; } }
    public string BeamEmitterVisualEffect { get { return AttackBeamComponent.BeamEmitterVisualEffect; } }
    public float CasterOffset { get { return AttackBeamComponent.CasterOffset; } }
    public float TargetOffset { get { return AttackBeamComponent.TargetOffset; } }
    #region DataTypeIDs
    /// <summary>
    /// Only the beam type ID is listed here, unlike the longer list in the base attack reference.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[]
		{
new Guid("f895abaa-3ddf-4075-b6b3-0fbefdd6e5ec")  //ATTACK_BEAM_DATA_TYPE
		};
    #endregion
    }
}
