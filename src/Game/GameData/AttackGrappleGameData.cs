/*
 * Defines the grapple attack record, a melee attack extended with a knockdown time and a separate
 * damage attack taken from an AttackGrappleComponent. It also defines a reference type that
 * resolves grapple records by Guid on first use. The record links its component after the
 * inherited links and substitutes a shared empty component when none is present. The reference
 * likewise substitutes the shared empty record when the lookup fails, and clears the ID during
 * play.
 */
using System;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
	public class AttackGrappleGameData : AttackMeleeGameData
	{
		public new const string DataTypeID = "74b69548-1ef2-46c1-a551-2d988c006eb3";
		public new const string BundleName = "attacks";

		#region Static Data
		private static AttackGrappleGameData s_empty;
		#endregion

		public AttackGrappleGameData()
			: base()
		{
        
		}
		
		/// <summary>
		/// Created once on first read and shared by every caller that needs an empty grapple
		/// record.
		/// </summary>
		public new static AttackGrappleGameData Empty
		{
		    get
		    {
		        if (s_empty == null)
		        {
		            s_empty = new AttackGrappleGameData();
		            s_empty.InitEmptyGameDataObject();
		        }
		        
		        return s_empty;
		    }
		}
		
		/// <summary>
		/// Set only by AssignComponentLinks. Reading the three properties below before that call
		/// throws on null.
		/// </summary>
		public AttackGrappleComponent AttackGrappleComponent { get; private set; }

		public float KnockdownTime { get { return AttackGrappleComponent.KnockdownTime; } }
		/// <summary>
		/// The damage is carried by another attack record, exposed both as the object and as its
		/// Guid.
		/// </summary>
		public AttackBaseGameData DamageAttack { get { return AttackGrappleComponent.DamageAttack; } }
		public Guid DamageAttackID { get { return AttackGrappleComponent.DamageAttackID; } }

		public override void AssignComponentLinks()
		{
		    base.AssignComponentLinks();
		    
		    // The inherited links are set first through the base call, and a missing grapple
		    // component becomes the shared empty one.
		    AttackGrappleComponent = GetComponent(typeof(AttackGrappleComponent)) as AttackGrappleComponent;
		    if (AttackGrappleComponent == null)
		    {
		        AttackGrappleComponent = Game.GameData.AttackGrappleComponent.Empty;
		    }
		}
 }

	[System.Serializable]
	public class AttackGrappleGameDataReference : GameDataReference
	{
	    #region Cached Data
	    private AttackGrappleGameData m_data;
	    #endregion

        public AttackGrappleGameDataReference()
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
	    
		public AttackGrappleGameData Data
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
		
		public static implicit operator AttackGrappleGameData(AttackGrappleGameDataReference reference)
		{
		    return reference.Data;
		}

        public override void AssignReference()
        {
            base.AssignReference();
            
            // A record of any other type fails this cast, which leads to the empty grapple record.
            m_data = ResourceManager.GetGameDataObject(ID) as AttackGrappleGameData;

            if (m_data == null)
            {
                m_data = AttackGrappleGameData.Empty;

                if (Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    
    /// <summary>
    /// The component getters for each level of the hierarchy share the lazy lookup of Data.
    /// </summary>
    public AttackBaseComponent AttackBaseComponent { get { if (m_data != null) { return m_data.AttackBaseComponent; } AssignReference(); return m_data.AttackBaseComponent; } }
    public AttackMeleeComponent AttackMeleeComponent { get { if (m_data != null) { return m_data.AttackMeleeComponent; } AssignReference(); return m_data.AttackMeleeComponent; } }
    public AttackGrappleComponent AttackGrappleComponent { get { if (m_data != null) { return m_data.AttackGrappleComponent; } AssignReference(); return m_data.AttackGrappleComponent; } }
    public float KnockdownTime { get { return AttackGrappleComponent.KnockdownTime; } }
    public AttackBaseGameData DamageAttack { get { return AttackGrappleComponent.DamageAttack; } }
    public Guid DamageAttackID { get { return AttackGrappleComponent.DamageAttackID; } }
    #region DataTypeIDs
    private static Guid[] s_dataTypeIDs = new Guid[]
		{
new Guid("74b69548-1ef2-46c1-a551-2d988c006eb3")  //ATTACK_GRAPPLE_DATA_TYPE
		};
    #endregion
    }
}
