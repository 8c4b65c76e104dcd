/*
 * Wraps a serialized Guid so that attack base game data is looked up lazily. The first read of
 * Data or AttackBaseComponent calls AssignReference, which asks ResourceManager for the object
 * with that ID and caches it in m_data. A missing or wrongly typed object is replaced by the
 * shared AttackBaseGameData.Empty, and during play the stored ID is also cleared; because the
 * cache is then non-null, later reads return the empty object without trying the lookup again.
 * Every read-only property forwards a value from the cached object's AttackBaseComponent, so any
 * of them can be the call that triggers the lookup. GetDataTypes reports the fixed list of type
 * IDs this reference accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
	[System.Serializable]
	public class AttackBaseGameDataReference : GameDataReference
	{
	    #region Cached Data
	    /// <summary>
	    /// Cache filled by AssignReference. It is null until the first lookup and is never null
	    /// afterwards, because a failed lookup stores the empty object instead.
	    /// </summary>
	    private AttackBaseGameData m_data;
	    #endregion

        public AttackBaseGameDataReference()
	        : base()
	    {
	    }

	    /// <summary>
	    /// Returns the shared static array itself, not a copy, so writing into it changes the
	    /// accepted types for every reference of this class.
	    /// </summary>
	    public override Guid[] GetDataTypes()
	    {
	        return s_dataTypeIDs;
	    }

	    /// <summary>
	    /// Gives the base class the typed object through Data, so a read from the base class also
	    /// triggers the lazy lookup when nothing is cached yet.
	    /// </summary>
	    protected override GameDataObject GetGameDataObject()
	    {
	        return this.Data;
	    }
	    
		/// <summary>
		/// Returns the cached object when there is one; otherwise it resolves the object once
		/// through AssignReference. Because the fallback is AttackBaseGameData.Empty, a reference
		/// with an unknown ID still yields a usable object.
		/// </summary>
		public AttackBaseGameData Data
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
		/// Lets a reference be passed where AttackBaseGameData is expected. The reference itself
		/// must not be null, since Data is read from it.
		/// </summary>
		public static implicit operator AttackBaseGameData(AttackBaseGameDataReference reference)
		{
		    return reference.Data;
		}

        /// <summary>
        /// Runs the base step first, then resolves ID through ResourceManager. The as cast gives
        /// null both when no object is found and when the object is not an AttackBaseGameData. A
        /// record of a subclass such as AttackBeamGameData passes the cast.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
            
            m_data = ResourceManager.GetGameDataObject(ID) as AttackBaseGameData;

            // Falling back to the shared empty object keeps the forwarding properties below from
            // dereferencing a null record.
            if (m_data == null)
            {
                m_data = AttackBaseGameData.Empty;

                // Only in play mode is the unresolved ID reset; outside play mode the stored ID is
                // left unchanged.
                if (Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    

    /// <summary>
    /// Uses the same lazy pattern as Data: reading it first forces AssignReference when nothing is
    /// cached. Every forwarding property below goes through this getter.
    /// </summary>
    public AttackBaseComponent AttackBaseComponent { get { if (m_data != null) { return m_data.AttackBaseComponent; } AssignReference(); return m_data.AttackBaseComponent; } }
    public List<KeywordGameData> Keywords { get { return AttackBaseComponent.Keywords; } }
    public float AttackDistance { get { return AttackBaseComponent.AttackDistance; } }
    public float MinAttackDistance { get { return AttackBaseComponent.MinAttackDistance; } }
    public AttackVariationGameData AttackVariation { get { return AttackBaseComponent.AttackVariation; } }
    public Guid AttackVariationID { get { return AttackBaseComponent.AttackVariationID; } }
    public bool UseParentEquippableHand { get { return AttackBaseComponent.UseParentEquippableHand; } }
    public CastSpeedGameData CastSpeed { get { return AttackBaseComponent.CastSpeed; } }
    public Guid CastSpeedID { get { return AttackBaseComponent.CastSpeedID; } }
    public RecoveryTimeGameData RecoveryTime { get { return AttackBaseComponent.RecoveryTime; } }
    public Guid RecoveryTimeID { get { return AttackBaseComponent.RecoveryTimeID; } }
    public float ImpactDelay { get { return AttackBaseComponent.ImpactDelay; } }
    public AttackForcedTarget ForcedTarget { get { return AttackBaseComponent.ForcedTarget; } }
    public TargetType AffectedTargetType { get { return AttackBaseComponent.AffectedTargetType; } }
    public PrerequisiteData AffectedTargetConditional { get { return AttackBaseComponent.AffectedTargetConditional; } }
    public DeathState AffectedTargetDeathState { get { return AttackBaseComponent.AffectedTargetDeathState; } }
    public HostilityType HostilityOverride { get { return AttackBaseComponent.HostilityOverride; } }
    public float PushDistance { get { return AttackBaseComponent.PushDistance; } }
    public bool FaceTarget { get { return AttackBaseComponent.FaceTarget; } }
    public float AccuracyBonus { get { return AttackBaseComponent.AccuracyBonus; } }
    public float PenetrationRating { get { return AttackBaseComponent.PenetrationRating; } }
    public DamageData DamageData { get { return AttackBaseComponent.DamageData; } }
    public bool RequiresHitObject { get { return AttackBaseComponent.RequiresHitObject; } }
    public List<KeywordGameData> StatusEffectKeywords { get { return AttackBaseComponent.StatusEffectKeywords; } }
    public List<StatusEffectGameData> StatusEffects { get { return AttackBaseComponent.StatusEffects; } }
    public bool RandomizeStatusEffect { get { return AttackBaseComponent.RandomizeStatusEffect; } }
    public bool CanGraze { get { return AttackBaseComponent.CanGraze; } }
    public bool CanCrit { get { return AttackBaseComponent.CanCrit; } }
    public DefenseType DefendedBy { get { return AttackBaseComponent.DefendedBy; } }
    public DefenseType AfflictionsDefendedBy { get { return AttackBaseComponent.AfflictionsDefendedBy; } }
    public AfflictionModifier AfflictionApplicationModifier { get { return AttackBaseComponent.AfflictionApplicationModifier; } }
    public string SubstituteHitVisualEffect { get { return AttackBaseComponent.SubstituteHitVisualEffect; } }
    public AttackBaseVisualEffect[] VisualEffects { get { return AttackBaseComponent.VisualEffects; } }
    /// <summary>
    /// AttackOnImpact and ExtraAttack return other AttackBaseGameData records, and each is paired
    /// with its Guid in the matching ID property.
    /// </summary>
    public AttackBaseGameData AttackOnImpact { get { return AttackBaseComponent.AttackOnImpact; } }
    public Guid AttackOnImpactID { get { return AttackBaseComponent.AttackOnImpactID; } }
    public AttackBaseGameData ExtraAttack { get { return AttackBaseComponent.ExtraAttack; } }
    public Guid ExtraAttackID { get { return AttackBaseComponent.ExtraAttackID; } }
    public EffectAttachType LaunchBone { get { return AttackBaseComponent.LaunchBone; } }
    public EffectAttachType HitBone { get { return AttackBaseComponent.HitBone; } }
    public ScreenShakeType OnHitShakeDuration { get { return AttackBaseComponent.OnHitShakeDuration; } }
    public ScreenShakeType OnHitShakeStrength { get { return AttackBaseComponent.OnHitShakeStrength; } }
    public NoiseLevelGameData NoiseLevel { get { return AttackBaseComponent.NoiseLevel; } }
    public Guid NoiseLevelID { get { return AttackBaseComponent.NoiseLevelID; } }
    public bool AllReactNoise { get { return AttackBaseComponent.AllReactNoise; } }
    public HitType InterruptsOn { get { return AttackBaseComponent.InterruptsOn; } }
    public HitReactType InterruptType { get { return AttackBaseComponent.InterruptType; } }
    public float TargetAngle { get { return AttackBaseComponent.TargetAngle; } }
    public bool ApplyOnceOnly { get { return AttackBaseComponent.ApplyOnceOnly; } }
    public bool PathsToTarget { get { return AttackBaseComponent.PathsToTarget; } }
    public bool HideFromCombatLog { get { return AttackBaseComponent.HideFromCombatLog; } }
    public bool AdditionalAttackOnTooltip { get { return AttackBaseComponent.AdditionalAttackOnTooltip; } }
    public bool DoesNotApplyDamage { get { return AttackBaseComponent.DoesNotApplyDamage; } }
    public bool TreatAsWeapon { get { return AttackBaseComponent.TreatAsWeapon; } }
    public BounceAttackData BounceData { get { return AttackBaseComponent.BounceData; } }
    /// <summary>
    /// This is the last forwarding property. A value added to AttackBaseComponent needs its own
    /// line in this list to be reachable through the reference.
    /// </summary>
    public PrerequisiteData AttackValidityConditional { get { return AttackBaseComponent.AttackValidityConditional; } }
    #region DataTypeIDs
    /// <summary>
    /// Accepted type IDs, base types first and then each subclass with its component type.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[]
		{
new Guid("78969bd4-db6f-4684-8cb5-c55f8758c36f"), //BASE_ATTACK_DATA_TYPE
new Guid("415f1393-b3fb-4d3b-84bd-fbba593d607e"), //BASE_ATTACK_COMPONENT_DATA_TYPE
new Guid("d6326a25-b739-41a5-89a5-61d86b726818"), //REGION_ATTACK_COMPONENT_DATA_TYPE
new Guid("84332dc5-cf4d-4e44-8641-4837c5795043"), //STAT_ATTACK_COMPONENT_DATA_TYPE
new Guid("464913a1-dea9-4cd1-b431-044d9c53e772"), //OFFENSIVE_ABILITY_ATTACK_DATA_TYPE
new Guid("1d7bfda0-6a63-4659-b117-a3bdd2ee656a"), //OFFENSIVE_ABILITY_ATTACK_COMPONENT_DATA_TYPE
new Guid("4bf636a3-9ee8-44f6-b1ae-5fc664419bef"), //CHARACTER_TRANSFORM_ATTACK_DATA_TYPE
new Guid("50f126b7-2fd5-41a9-a357-2bef574dada5"), //CHARACTER_TRANSFORM_ATTACK_COMPONENT_DATA_TYPE
new Guid("f895abaa-3ddf-4075-b6b3-0fbefdd6e5ec"), //ATTACK_BEAM_DATA_TYPE
new Guid("b0e1f51f-b146-42bf-bba4-b9c7b58e1571"), //ATTACK_BEAM_COMPONENT_DATA_TYPE
new Guid("74b69548-1ef2-46c1-a551-2d988c006eb3"), //ATTACK_GRAPPLE_DATA_TYPE
new Guid("0dc6d0c3-fd70-41f0-a556-d2e45ea2e06c"), //ATTACK_GRAPPLE_COMPONENT_DATA_TYPE
new Guid("cdb8ef71-2b3a-4734-9f09-6356ead2cee6"), //ATTACK_LOWEST_DEFENSE_ABILITY_DATA_TYPE
new Guid("264e4564-e23c-468c-982c-d0a0962dbf2b"), //ATTACK_LOWEST_DEFENSE_ABILITY_COMPONENT_DATA_TYPE
new Guid("3a5027b5-a8e7-40b6-8366-de4c97c9ba14"), //ATTACK_MELEE_DATA_TYPE
new Guid("582b0240-3cb5-4b48-9a12-9dbb81bcf1f2"), //ATTACK_MELEE_COMPONENT_DATA_TYPE
new Guid("8d62b7eb-ecbe-4289-ae66-a271e6db496d"), //ATTACK_FIREARM_DATA_TYPE
new Guid("d503a3c1-1848-4305-9315-6be18aa6caf4"), //ATTACK_FIREARM_COMPONENT_DATA_TYPE
new Guid("1f464e63-6f1a-4c61-9690-1bb097a59c73"), //ATTACK_RANGED_DATA_TYPE
new Guid("e0fa32c0-c4a9-4a27-91f5-111c3a88319f")  //ATTACK_RANGED_COMPONENT_DATA_TYPE

		};
    #endregion
    }
}
