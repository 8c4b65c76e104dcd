using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An ability a character owns, made from its game data by the character's AbilityList. An
	/// ability is activated on a target: it launches its attack, and the attack's hit frame
	/// (HitFrame) uses up the ability's resources. Modal and passive abilities stay active until
	/// deactivated; the others deactivate themselves after their hit frame.
	/// </summary>
	[Serializable]
	public class GenericAbility : OnyxObject, IStatusEffectOrigin, IGameDataInstance, IAbilityTooltipContent
	{
		public static readonly Guid TypeID = new Guid("1b0f5c1e-7d2a-4b6e-9a53-3f0e2d8c4a71");

		public const int SaveVersion = 1;

		[NonSerialized]
		private GenericAbilityGameData m_genericAbilityData = GenericAbilityGameData.Empty;
		[NonSerialized]
		private GameObject m_owner;
		[NonSerialized]
		private CharacterStats m_ownerStats;
		[NonSerialized]
		private AttackBase m_attack;
		[NonSerialized]
		private bool m_isActive;
		[NonSerialized]
		private int m_usesThisEncounter;

		/// <summary>
		/// The character level at which the ability was added; 1 for abilities known from the start.
		/// </summary>
		public int m_characterLevelAdded;

		public GenericAbility()
		{
			ShapeAdjust = 1f;
			RespectGrimoireCooldown = true;
		}

		#region Persistence

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		public override void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);
			PersistentUtils.WriteGuid(writer, m_genericAbilityData != null ? m_genericAbilityData.ID : Guid.Empty);
			PersistentUtils.WriteInt(writer, (int)Source);
			PersistentUtils.WriteInt(writer, m_characterLevelAdded);
			PersistentUtils.WriteBool(writer, m_isActive);
			PersistentUtils.WriteInt(writer, m_usesThisEncounter);
		}

		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);
			PersistentUtils.WriteJsonGuid(writer, "GenericAbilityData", m_genericAbilityData != null ? m_genericAbilityData.ID : Guid.Empty);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Source", (int)Source);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "CharacterLevelAdded", m_characterLevelAdded);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsActive", m_isActive);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "UsesThisEncounter", m_usesThisEncounter);
		}

		public override void Load(BinaryReader reader, int version)
		{
			switch (version)
			{
				case SaveVersion:
					base.Load(reader, PersistentUtils.ReadInt(reader));
					m_genericAbilityData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData;
					if (m_genericAbilityData == null)
					{
						m_genericAbilityData = GenericAbilityGameData.Empty;
					}
					Source = (AbilitySource)PersistentUtils.ReadInt(reader);
					m_characterLevelAdded = PersistentUtils.ReadInt(reader);
					m_isActive = PersistentUtils.ReadBool(reader);
					m_usesThisEncounter = PersistentUtils.ReadInt(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into GenericAbility.");
			}
		}

		public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
		}

		#endregion

		#region Setup

		/// <summary>
		/// Makes this the owner's ability of the given data: allocates its attack and hooks the
		/// owner's stat events.
		/// </summary>
		public virtual void Initialize(GenericAbilityGameData data, GameObject owner, AbilitySource source)
		{
			m_genericAbilityData = data ?? GenericAbilityGameData.Empty;
			Source = source;
			SetOwner(owner);
			if (m_attack == null && m_genericAbilityData.Attack != null)
			{
				m_attack = AttackManager.AllocateAttack(m_genericAbilityData.Attack, owner);
				if (m_attack != null)
				{
					m_attack.Origin = this;
				}
			}
		}

		/// <summary>
		/// Lets go of the owner: the ability is deactivated and its hooks removed.
		/// </summary>
		public virtual void Release()
		{
			if (m_isActive)
			{
				Deactivate(true);
			}
			SetOwner(null);
		}

		private void SetOwner(GameObject owner)
		{
			if (m_ownerStats != null)
			{
				m_ownerStats.OnBeamHits -= OnStatsBeamHits;
				m_ownerStats.OnPreAttackRollCalculated.Unsubscribe(OnStatsPreAttackRollCalculated);
			}
			m_owner = owner;
			m_ownerStats = owner != null ? owner.GetComponent<CharacterStats>() : null;
			if (m_ownerStats != null)
			{
				m_ownerStats.OnBeamHits += OnStatsBeamHits;
				m_ownerStats.OnPreAttackRollCalculated.Subscribe(OnStatsPreAttackRollCalculated);
			}
			if (m_attack != null)
			{
				m_attack.Owner = owner;
			}
		}

		#endregion

		#region Properties

		public GameObject Owner
		{
			get { return m_owner; }
		}

		public CharacterStats OwnerStats
		{
			get { return m_ownerStats; }
		}

		public GenericAbilityGameData GenericAbilityData
		{
			get { return m_genericAbilityData; }
		}

		public AbilitySource Source { get; set; }

		/// <summary>
		/// The consumable item this ability was made for, or null.
		/// </summary>
		public Consumable ConsumableOrigin { get; set; }

		public AttackBase Attack
		{
			get { return m_attack; }
		}

		/// <summary>
		/// The second attack of a full attack; plain abilities have none.
		/// </summary>
		public virtual AttackBase SecondaryAttack
		{
			get { return null; }
		}

		/// <summary>
		/// Whether the ability fires the owner's weapon attack (both weapons for a full attack)
		/// instead of an attack of its own.
		/// </summary>
		public virtual bool UsePrimaryOrFullAttack
		{
			get { return false; }
		}

		public bool Empowered { get; set; }

		/// <summary>
		/// A free ability costs nothing to use.
		/// </summary>
		public bool IsFree { get; set; }

		/// <summary>
		/// Whether a spell cast from a grimoire waits for the grimoire's cooldown.
		/// </summary>
		public bool RespectGrimoireCooldown { get; set; }

		/// <summary>
		/// The status effect that granted the ability for its duration; null for abilities the
		/// character has for good.
		/// </summary>
		public StatusEffectInstance StatusEffectGrantingAbility { get; set; }

		public float ShapeAdjust { get; set; }

		/// <summary>
		/// When set, the next hit frame does not use up the ability's resources.
		/// </summary>
		public bool IgnoreNextResourceCost { get; set; }

		public bool IsActive
		{
			get { return m_isActive; }
		}

		public bool IsModal
		{
			get { return m_genericAbilityData.IsModal; }
		}

		public bool IsPassive
		{
			get { return m_genericAbilityData.IsPassive; }
		}

		/// <summary>
		/// Whether the ability is a spell: it belongs to a class and is cast from that class's
		/// spell casts.
		/// </summary>
		public virtual bool IsSpell
		{
			get { return m_genericAbilityData.IsSpell; }
		}

		public CharacterClassGameData AbilityClass
		{
			get { return m_genericAbilityData.AbilityClass; }
		}

		public int AbilityLevel
		{
			get { return m_genericAbilityData.AbilityLevel; }
		}

		public bool HasLevelScaling
		{
			get { return m_genericAbilityData.PowerLevelScaling.ScalingType != ScalingType.Never; }
		}

		/// <summary>
		/// Abilities that are neither modal nor passive end after they hit.
		/// </summary>
		public virtual bool ShouldAutoDeactivate
		{
			get { return !IsModal && !IsPassive; }
		}

		/// <summary>
		/// Whether the ability's uses come back only on resting rather than each encounter.
		/// </summary>
		public bool UsesLongTermResource
		{
			get { return m_genericAbilityData.UsesPerRest > 0; }
		}

		public bool OutOfResources
		{
			get { return MaxUses > 0 && m_usesThisEncounter >= MaxUses; }
		}

		private int MaxUses
		{
			get { return m_genericAbilityData.UsesPerRest > 0 ? m_genericAbilityData.UsesPerRest : m_genericAbilityData.UsesPerEncounter; }
		}

		#endregion

		#region Readiness

		public static int NotReadyMask(NotReadyValue value)
		{
			return 1 << (int)value;
		}

		/// <summary>
		/// The reasons the ability cannot be used now, as NotReadyMask bits; 0 when it is ready.
		/// </summary>
		public int WhyNotReady
		{
			get
			{
				int result = 0;
				if (m_owner == null)
				{
					result |= NotReadyMask(NotReadyValue.Disabled);
				}
				if (m_ownerStats != null && AbilityLevel > 0 && AbilityClass != null && m_ownerStats.Level < AbilityLevel)
				{
					result |= NotReadyMask(NotReadyValue.InvalidLevel);
				}
				if (OutOfResources)
				{
					result |= NotReadyMask(NotReadyValue.AtMaxPer);
				}
				if (m_genericAbilityData.IsCombatOnly && !GameState.InCombat)
				{
					result |= NotReadyMask(NotReadyValue.OnlyInCombat);
				}
				return result;
			}
		}

		public bool Ready
		{
			get { return WhyNotReady == 0; }
		}

		/// <summary>
		/// Uses one use of the ability, unless the next cost is to be ignored.
		/// </summary>
		public void ConsumeResources()
		{
			if (IgnoreNextResourceCost || IsFree)
			{
				return;
			}
			m_usesThisEncounter++;
		}

		#endregion

		#region Activation

		/// <summary>
		/// Starts the ability on a target object. The owner's AI plays its attack; the hit frame of
		/// that attack comes back through HitFrame. Returns false when the ability is not ready.
		/// </summary>
		public virtual bool Activate(GameObject target)
		{
			if (!Ready)
			{
				return false;
			}
			m_isActive = true;
			m_hideActivateEffects = false;
			if (m_ownerStats != null)
			{
				m_ownerStats.NotifyActivateAbility(this, target);
			}
			return true;
		}

		public virtual bool Activate(Vector3 target)
		{
			if (!Ready)
			{
				return false;
			}
			m_isActive = true;
			m_hideActivateEffects = false;
			if (m_ownerStats != null)
			{
				m_ownerStats.NotifyActivateAbility(this, target);
			}
			return true;
		}

		/// <summary>
		/// Applies the ability at once, without an attack animation: used when a weapon attack
		/// carries the ability, at that attack's hit frame.
		/// </summary>
		public virtual void CastImmediately(GameObject target)
		{
			m_isActive = true;
			HitFrame(target, false, false);
			if (m_ownerStats != null)
			{
				m_ownerStats.NotifyActivateAbility(this, target);
			}
			if (ShouldAutoDeactivate)
			{
				Deactivate(false);
			}
		}

		/// <summary>
		/// The ability's attack reached its hit frame: the use is paid for and recorded. Child and
		/// reflected attacks (isChildAttack) are not the owner's own use.
		/// </summary>
		public virtual void HitFrame(GameObject target, bool fromAttack, bool isChildAttack)
		{
			OnHitFrame(isChildAttack);
		}

		public virtual void HitFrame(Vector3 target, bool fromAttack, bool isChildAttack)
		{
			OnHitFrame(isChildAttack);
		}

		private void OnHitFrame(bool isChildAttack)
		{
			if (isChildAttack)
			{
				return;
			}
			ConsumeResources();
			if (m_ownerStats != null)
			{
				m_ownerStats.RecordAbilityUsed(this);
			}
		}

		/// <summary>
		/// Ends the ability. A forced deactivation ends even an ability that cannot be turned off
		/// by the player.
		/// </summary>
		public virtual void Deactivate(bool force)
		{
			if (!m_isActive || (!force && IsPassive))
			{
				return;
			}
			m_isActive = false;
			if (m_ownerStats != null)
			{
				m_ownerStats.DeactivateAbility(this);
			}
		}

		/// <summary>
		/// Speaks the owner's cast line.
		/// </summary>
		public void PlayVocalization()
		{
			if (m_owner != null && ChatterManager.Instance != null)
			{
				ChatterManager.Instance.StartSoundSetChatter(IsSpell ? ChatterEventType.SpellCast : ChatterEventType.AbilityCast, m_owner, false);
			}
		}

		/// <summary>
		/// Hides the effects shown when the ability activates (for abilities the AI turns on by
		/// itself); the effects show again on the next manual activation.
		/// </summary>
		public void HideActivateEffects()
		{
			m_hideActivateEffects = true;
		}

		[NonSerialized]
		private bool m_hideActivateEffects;

		#endregion

		#region Adjustments

		/// <summary>
		/// Changes a value by the ability's mods of the given type. Mods come from ability upgrades;
		/// an ability without upgrades leaves the value as it is.
		/// </summary>
		public AdjustedValue AdjustValueByAbilityMods(AdjustedValue value, AbilityModType modType, StatBreakdown breakdown)
		{
			return value;
		}

		public virtual void AdjustDamage(DamageInfo damage, StatBreakdown breakdown)
		{
		}

		public virtual AdjustedValue AdjustDamage(AdjustedValue damage, GameObject owner, bool empowered, float shapeAdjust, StatBreakdown breakdown)
		{
			return AdjustValueByAbilityMods(damage, AbilityModType.AttackDamageMultiplier, breakdown);
		}

		public virtual AdjustedValue AdjustAccuracy(AdjustedValue accuracy, GameObject owner, bool empowered, float shapeAdjust, StatBreakdown breakdown)
		{
			return accuracy;
		}

		public virtual AdjustedValue AdjustPenetration(AdjustedValue penetration, GameObject owner, bool empowered, float shapeAdjust, StatBreakdown breakdown)
		{
			return AdjustValueByAbilityMods(penetration, AbilityModType.AttackPenetrationBonus, breakdown);
		}

		public virtual AdjustedValue AdjustBounceCount(int bounceCount, int powerLevel, StatBreakdown breakdown)
		{
			return AdjustValueByAbilityMods(bounceCount, AbilityModType.BounceCountBonus, breakdown);
		}

		/// <summary>
		/// The accuracy bonus the ability gives the owner's attacks, for the character sheet.
		/// </summary>
		public virtual int UIGetBonusAccuracyOnAttack(GameObject owner, DamageInfo attackInfo, StatBreakdown breakdown)
		{
			return 0;
		}

		public bool HasAbilityModAttackStatusEffect(StatusEffectType effectType)
		{
			return false;
		}

		public void ApplyAbilityModAttackStatusEffects(GameObject target, DamageInfo hitInfo, List<StatusEffectAddResult> appliedEffects)
		{
		}

		/// <summary>
		/// Applies the effects the ability puts on its owner each time it hits once.
		/// </summary>
		public virtual void ApplyOneHitUseStatusEffects(GameObject owner, bool empowered, float shapeAdjust)
		{
		}

		#endregion

		#region Owner events

		public virtual void HandleOnCombatStart()
		{
		}

		/// <summary>
		/// Per-encounter uses come back when combat ends.
		/// </summary>
		public virtual void HandleOnCombatEnd()
		{
			if (!UsesLongTermResource)
			{
				m_usesThisEncounter = 0;
			}
		}

		/// <summary>
		/// All uses come back on resting.
		/// </summary>
		public virtual void HandleOnRest()
		{
			m_usesThisEncounter = 0;
		}

		public virtual void HandleStatusEffectsChanged()
		{
		}

		public virtual void HandleOwnerStartsMoving()
		{
		}

		public virtual void HandleOwnerStopsMoving()
		{
		}

		public virtual void HandleOnMyEffectApplied(StatusEffectInstance effect)
		{
		}

		public virtual void HandleOnMyEffectRemoved(StatusEffectInstance effect)
		{
		}

		/// <summary>
		/// A beam hit carries no damage, so the beam is this ability's while its attack is out.
		/// </summary>
		private void OnStatsBeamHits(GameObject source, CombatEventArgs args)
		{
			if (m_attack != null && m_attack.CurrentState == AttackBase.State.Independent)
			{
				HandleStatsOnBeamHits(source, args);
			}
		}

		private void OnStatsPreAttackRollCalculated(CombatEventArgs args)
		{
			if (IsMyAttack(args))
			{
				HandleStatsOnPreAttackRollCalculated(args);
			}
		}

		private bool IsMyAttack(CombatEventArgs args)
		{
			return args != null && args.Damage != null && args.Damage.Ability == this;
		}

		/// <summary>
		/// One of this ability's beams hit (args.Victim).
		/// </summary>
		protected virtual void HandleStatsOnBeamHits(GameObject source, CombatEventArgs args)
		{
		}

		/// <summary>
		/// One of this ability's attacks is about to roll against args.Victim.
		/// </summary>
		protected virtual void HandleStatsOnPreAttackRollCalculated(CombatEventArgs args)
		{
		}

		#endregion

		#region Interfaces

		public GameDataObject GetGameData()
		{
			return m_genericAbilityData;
		}

		public string GetName(Gender gender)
		{
			return m_genericAbilityData.GetName(gender);
		}

		/// <summary>
		/// The name as the owner's gender has it.
		/// </summary>
		public string GetName()
		{
			return GetName(m_ownerStats != null ? m_ownerStats.Gender : Gender.Neuter);
		}

		public SpriteKey GetSpriteIcon()
		{
			return m_genericAbilityData.GetSpriteIcon();
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return m_genericAbilityData.GetTooltipContent(owner, advancedMode);
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			return m_genericAbilityData.HasKeyword(keyword);
		}

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			return m_genericAbilityData.GetKeywords();
		}

		public IStatusEffectOrigin GetOrigin()
		{
			return ConsumableOrigin;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
			return m_owner;
		}

		public float GetStatusEffectDurationOverride()
		{
			return 0f;
		}

		public void OnEffectClear(StatusEffectInstance statusEffect)
		{
		}

		public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
		{
			return false;
		}

		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			yield break;
		}

		public FormattableTarget GetSelfTarget()
		{
			return m_genericAbilityData.GetSelfTarget();
		}

		public override string ToString()
		{
			return m_genericAbilityData.ToString() + (m_isActive ? " (active)" : string.Empty);
		}

		#endregion
	}
}
