/*
 * Tracks a character's hit points and its life state (alive, unconscious or dead), and turns heals
 * and damage into health changes, state changes and notifications. Damage enters through the
 * DoDamage overloads, which build a DamageInfo, let CharacterStats compute the damage taken and
 * pass it as a negative amount to AddHealth. AddHealth applies modifiers, clamps through
 * SetCurrentHealth and raises heal or damage events. When health reaches zero, TryKillOrKnockOut
 * sends the character to HandleDeath or HandleKnockOut, and injuries pile up as status effects
 * until one more knockout kills. The mutable state lives in one PersistentData object that is
 * written and read in a fixed field order. OnyxUpdate runs the per-frame timers: summon lifetime,
 * the delayed party-death check and out-of-combat regeneration.
 */
using Game.GameData;
using Game.UI;
using Newtonsoft.Json;
using Onyx;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;

// any object that can take damage and die
namespace Game
{
	/// <summary>
	/// Script events this component fires: OnAttacked and OnAttackedByParty from NotifyDamaged, the
	/// three health-percent events when NotifyDamaged sees a threshold crossed, OnUnconscious from
	/// HandleKnockOut and OnDeath from HandleDeath.
	/// </summary>
	[ScriptEventType(new ScriptEvent.ScriptEvents[] {
		ScriptEvent.ScriptEvents.OnAttacked,
		ScriptEvent.ScriptEvents.OnAttackedByParty,
		ScriptEvent.ScriptEvents.OnHealthPercent75,
		ScriptEvent.ScriptEvents.OnHealthPercent50,
		ScriptEvent.ScriptEvents.OnHealthPercent25,
		ScriptEvent.ScriptEvents.OnUnconscious,
		ScriptEvent.ScriptEvents.OnDeath })]
	[RequireComponent(typeof(CharacterStats))]
	[Serializable]
	public class Health : OnyxBehavior, IPersistentData, IPersistentDataJson
	{
		// Load accepts versions 1 and 2. Version 1 streams carry one extra float, which
		// LoadVersion1 skips.
		public const int SaveVersion = 2;
		
		// Set by Load before it dispatches on the version. It is not serialized by Unity.
		[NonSerialized]
		private int m_loadVersion = 0;
		
		// Returned by GetTypeID so the save system can match stored records to this component
		// type.
		public static readonly Guid TypeID = new Guid("ef0b9244-8ee7-4e7d-b65d-12109b24769f");

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}


		
		// Static flags shared by every Health instance and cleared by OnGameStateReset. NoDamage
		// makes AddHealth skip negative changes, HideGrazes suppresses popoffs for grazes in
		// DoDamage, and PartyInvisible makes active party members fail MeetsTargetingRequirements.
		public static bool NoDamage = false;
		public static bool BloodyMess = false;
		public static bool HideGrazes = false;
		public static bool PartyInvisible = false;

		// Runs once before the type is first used, so there is a single reset subscription no
		// matter how many components exist.
		static Health()
		{
			GameState.OnReset.Subscribe(OnGameStateReset);
		}

		// Only ShouldDecay is serialized by Unity, so it can hold a scene default. The other
		// fields carry runtime values that persist only through Save and Load. The 100 starting
		// health is replaced by MaxHealth in InitializeDefaultValues.
		[Serializable]
		class PersistentData
		{
			public bool ShouldDecay = true;
			[NonSerialized] public float Lifetime = 0;
			[NonSerialized] public float m_currentHealth = 100.0f;

			[NonSerialized] public float m_checkPartyDeathTimer = 0;
			[NonSerialized] public GameData.DeathState DeathState = GameData.DeathState.Alive;
		}
		
		// The properties below forward to this one object, so a single place holds everything Save
		// writes and Load restores.
		[SerializeField]
		private PersistentData m_persistentHealth = new PersistentData();
		
		/// <summary>
		/// If set, this character will never gib.
		/// </summary>
		[Tooltip("If set, this character will never gib.")]
		public bool NeverGib = false;

		/// <summary>
		/// If set, this character will always gib when killed.
		/// </summary>
		[Tooltip("If set, this character will always gib when killed.")]
		public bool AlwaysGib = false;
		
		/// <summary>
		/// If set, the character can passively regenerate health outside of combat.
		/// </summary>
		[Tooltip("If set, the character can passively regenerate health outside of combat.")]
		[HideInInspector]
		[FormerlySerializedAs("CanRegenerateStamina")] public bool CanRegenerateHealth = true;

		// Filled in by CacheComponents. GetMaxHealth and BaseMaxHealth also fetch m_stats lazily
		// when it is still null.
		protected CharacterStats m_stats;
		protected AnimationController m_animationController;
		protected AIController m_aiController;
		// Refreshed every update from the stats, so OnDifficultyChanged can measure how much base
		// max health grew.
		private float m_lastBaseMaxHealth;
		// Set when a player-faction source deals hostile or negative changes, and by
		// ApplyDamageDirectlyAsPlayer and KillAsPlayer. It lets zero-damage hits still reach
		// NotifyDamaged, enables the OnAttackedByParty script event, and gates the bestiary kill
		// record.
		protected bool m_attackedByPlayer = false;
		
		[SerializeField]
		[Tooltip("Can this character be attacked?")]
		[FormerlySerializedAs("CanBeTargeted")]
		private bool m_canBeTargeted = true;
		// Flipped or set by animation events. It is one of the conditions checked in
		// MeetsTargetingRequirements.
		private bool m_animationTargetable = true;
		// Number of outstanding SetIsTargetable(false) calls. Any value above zero makes the
		// character untargetable.
		private int m_untargetableCounter;

		private float m_reactionTimer;
		// Out-of-combat regeneration starts only once this counts down to zero.
		// ResetHealthRegenTimer restarts it after damage, knockout or death.
		private float m_canRegenTimer;
		private float m_injuredTimer;
		public float HitReactInterval = 1.3f;

		public OnyxEvent<GameObject, CombatEventArgs> OnDamaged = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject, CombatEventArgs> OnAttacked = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject, CombatEventArgs> OnHealed = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject, CombatEventArgs> OnDeath = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject, CombatEventArgs> OnUnconscious = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject, CombatEventArgs> OnRevived = new OnyxEvent<GameObject, CombatEventArgs>();
		public OnyxEvent<GameObject> OnGibbed = new OnyxEvent<GameObject>();

		
		public bool ShouldDecay
		{
			get { return m_persistentHealth.ShouldDecay; }
			set { m_persistentHealth.ShouldDecay = value; }
		}
		public float Lifetime
		{
			get { return m_persistentHealth.Lifetime; }
			set { m_persistentHealth.Lifetime = value; }
		}
		// Private property named like a field. It forwards to the persistent object so
		// CurrentHealth can read and write saved state.
		private float m_currentHealth
		{
			get { return m_persistentHealth.m_currentHealth; }
			set { m_persistentHealth.m_currentHealth = value; }
		}
		private float m_checkPartyDeathTimer
		{
			get { return m_persistentHealth.m_checkPartyDeathTimer; }
			set { m_persistentHealth.m_checkPartyDeathTimer = value; }
		}
		private GameData.DeathState DeathState
		{
			get { return m_persistentHealth.DeathState; }
			set { m_persistentHealth.DeathState = value; }
		}
		
		public virtual void PreSave()
		{

		}

		// Always opts in, so every Health is included when saving.
		public virtual bool ShouldSave()
		{
			return true;
		}

		// Field order here must match LoadVersion2 exactly, because the binary stream carries no
		// field names.
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteBool(writer, m_persistentHealth.ShouldDecay);
			PersistentUtils.WriteFloat(writer, m_persistentHealth.Lifetime);
			PersistentUtils.WriteFloat(writer, m_persistentHealth.m_currentHealth);
			PersistentUtils.WriteFloat(writer, m_persistentHealth.m_checkPartyDeathTimer);
			PersistentUtils.WriteEnum(writer, m_persistentHealth.DeathState);
		}
		
		// Writes the same five values as named entries, with a comma between each pair and none
		// after the last.
		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonBool(writer, "ShouldDecay", m_persistentHealth.ShouldDecay);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "Lifetime", m_persistentHealth.Lifetime);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "m_currentHealth", m_persistentHealth.m_currentHealth);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "m_checkPartyDeathTimer", m_persistentHealth.m_checkPartyDeathTimer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "DeathState", m_persistentHealth.DeathState);
		}

		// Registers with SaveLoadManager before reading any fields. A version other than 1 or 2
		// throws, which aborts loading this object.
		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			
			switch (m_loadVersion)
			{
				case 2:
					LoadVersion2(reader);
					break;
				case 1:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into Health.");
			}
		}
		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}
		// Reads the five fields in the same order Save writes them.
		private void LoadVersion2(BinaryReader reader)
		{
			m_persistentHealth.ShouldDecay = PersistentUtils.ReadBool(reader);
			m_persistentHealth.Lifetime = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.m_currentHealth = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.m_checkPartyDeathTimer = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.DeathState = (GameData.DeathState)PersistentUtils.ReadEnum(reader, typeof(GameData.DeathState));
		}
		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentHealth.ShouldDecay = PersistentUtils.ReadBool(reader);
			m_persistentHealth.Lifetime = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.m_currentHealth = PersistentUtils.ReadFloat(reader);
			// Version 1 stored an extra float in this slot. It is read and discarded so the
			// following fields line up.
			var m_staminaRegenDelay = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.m_checkPartyDeathTimer = PersistentUtils.ReadFloat(reader);
			m_persistentHealth.DeathState = (GameData.DeathState)PersistentUtils.ReadEnum(reader, typeof(GameData.DeathState));
		}

		// Uses the creature type's gib data when stats and a non-empty creature type exist.
		// Otherwise it falls back to the global kith gibs.
		public GameData.GibGameData GibData			// Used to override the default gib data.
		{
			get
			{
				if (m_stats != null && !DataObject.IsNullOrEmpty(m_stats.CharacterStatsData.CreatureTypeGD))
				{
					return m_stats.CharacterStatsData.CreatureTypeGD.GibData;
				}
				else
				{
					return GlobalReferencesGameData.Instance.KithGibs;
				}
			}
		}

		// Gibbing needs all three: NeverGib off, the GIBS game option on, and non-empty gib data.
		public bool CanGib
		{
			get
			{
				if (NeverGib)
				{
					return false;
				}

				if (!GameState.Option.GetOption(GameOption.BoolOption.GIBS))
				{
					return false;
				}
				
				if (DataObject.IsNullOrEmpty(GibData))
				{
					return false;
				}

				return true;
			}
		}
		
		// True only after Gib has set m_shouldGib and CanGib still holds.
		public bool WillGib
		{
			get { return m_shouldGib && CanGib; }
		}
		
		private bool m_shouldGib = false;

		// The request flag is set even when CanGib is false. In that case no OnGibbed event or
		// combat notification is sent.
		public void Gib()
		{
			m_shouldGib = true;

			if (WillGib)
			{
				OnGibbed.Trigger(gameObject);

				if (SingletonBehavior<CombatEventManager>.Instance != null)
				{
					SingletonBehavior<CombatEventManager>.Instance.OnCharacterGibbed(gameObject);
				}
			}
		}

		// When set, AddHealth zeroes incoming negative amounts and no flinch animation plays.
		public bool Invulnerable { get; set; }

		private static void OnGameStateReset(GameState.ResetStyle resetStyle)
		{
			NoDamage = false;
			BloodyMess = false;
			HideGrazes = false;
			PartyInvisible = false;
		}

		// A dead body that should decay, for example one restored from a save, is removed as soon
		// as the component is enabled.
		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			if (IsDead && ShouldDecay)
			{
				DestroyBody();
			}
		}

		// Replays death or knockout handling with no killer for states restored before start, so
		// listeners and visuals match the loaded state. It then preloads every named gib effect
		// prefab and subscribes to difficulty changes, which OnyxDestroy undoes.
		protected override void OnyxStart()
		{
			base.OnyxStart();

			if ((IsDead == true))
			{
				HandleDeath(null, null);

				if (ShouldDecay)
				{
					DestroyBody();
				}
			}
			else if (IsUnconscious)
			{
				HandleKnockOut(null, null);
			}

			if (!DataObject.IsNullOrEmpty(GibData))
			{
				for (int i = 0; i < GibData.Effects.Length; ++i)
				{
					if (!String.IsNullOrEmpty(GibData.Effects[i].Effect))
					{
						ResourceManager.GetEffectsPrefab(GibData.Effects[i].Effect, GibData);
					}
				}
			}

			GameState.OnDifficultyChanged.Subscribe(OnDifficultyChanged);
		}

		// New characters start at full health for their current stats.
		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();
			
			CurrentHealth = MaxHealth;
		}

		// Loot gets to handle its body first, then the character object manager destroys the
		// character.
		private void DestroyBody()
		{
			Loot loot = GetComponent<Loot>();
			if (loot != null)
			{
				loot.DestroyBody();
			}

			SingletonBehavior<CharacterObjectManager>.Instance.DestroyCharacter(gameObject);
		}
		
		protected override void OnyxDestroy()
		{
			UnsubscribeComponentEvents();
			base.OnyxDestroy();
			
			GameState.OnDifficultyChanged.UnsubscribeSafe<Action<GameDifficulty>>(OnDifficultyChanged);
		}

		// Unsubscribes from the previously cached components first, so calling this again does not
		// register the handlers twice.
		public override void CacheComponents()
		{
			base.CacheComponents();

			UnsubscribeComponentEvents();

			m_stats = GetComponent<CharacterStats>();
			m_animationController = GetComponent<AnimationController>();
			m_aiController = GetComponent<AIController>();

			if (m_animationController != null)
			{
				m_animationController.OnTargetableToggled += OnAnimationTargetableToggled;
				m_animationController.OnTargetableOn += OnAnimationTargetableOn;
				m_animationController.OnTargetableOff += OnAnimationTargetableOff;
			}

			if (m_stats != null)
			{
				m_stats.OnLevelUp += OnLevelUp;
			}
		}
		
		private void UnsubscribeComponentEvents()
		{
			if ((m_animationController != null) == true)
			{
				m_animationController.OnTargetableToggled -= OnAnimationTargetableToggled;
				m_animationController.OnTargetableOn -= OnAnimationTargetableOn;
				m_animationController.OnTargetableOff -= OnAnimationTargetableOff;
			}

			if (m_stats != null)
			{
				m_stats.OnLevelUp -= OnLevelUp;
			}
		}
		
		// Levelling up drops the cached health value, then heals to the new maximum.
		private void OnLevelUp(object sender, EventArgs e)
		{
			ResetCachedStats();
			SetCurrentHealth(MaxHealth, null, null);
		}

		// Only flips the animation flag. Unlike the On and Off handlers, it leaves the
		// untargetable counter and the Faction component alone.
		void OnAnimationTargetableToggled(object sender, System.EventArgs e)
		{
			m_animationTargetable = !m_animationTargetable;
		}

		// Each Off raises the untargetable counter by one and disables the Faction. A matching On
		// is needed to bring the counter back down.
		void OnAnimationTargetableOff(object sender, System.EventArgs e)
		{
			m_animationTargetable = false;
			SetIsTargetable(false);
			
			Faction faction = GetComponent<Faction>();
			if (faction)
			{
				faction.enabled = false;
			}
		}

		void OnAnimationTargetableOn(object sender, System.EventArgs e)
		{
			m_animationTargetable = true;
			SetIsTargetable(true);
			
			Faction faction = GetComponent<Faction>();
			if (faction)
			{
				faction.enabled = true;
			}
		}

		// Order matters: an expiring summon is unsummoned and the method returns before any other
		// timer or regeneration runs that frame.
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (Lifetime > 0.0f)
			{
				Lifetime -= Time.deltaTime;

				// A summon also expires when combat ends. For example, with Lifetime 0.05 and
				// deltaTime 0.1 the value reaches -0.05, is reset to 0 and Unsummon runs.
				if ((Lifetime <= 0.0f) || (GameState.InCombat == false))
				{
					Lifetime = 0.0f;
					Unsummon();
					return;
				}
			}

			if (m_stats != null)
			{
				m_lastBaseMaxHealth = m_stats.BaseMaxHealth;
			}
			
			m_reactionTimer -= Time.deltaTime;
			m_injuredTimer -= Time.deltaTime;

			// HandleKnockOut sets this to 0.5 seconds, so the party-wipe check runs once, half a
			// second after a party member goes down.
			if (m_checkPartyDeathTimer > 0)
			{
				m_checkPartyDeathTimer -= Time.deltaTime;

				if (m_checkPartyDeathTimer <= 0)
				{
					CheckPartyDeath();
					m_checkPartyDeathTimer = 0;
				}
			}

			var maxHealth = MaxHealth;
			var currentHealth = CurrentHealth;

			// Regeneration needs health below max, no combat, no conversation or scripted
			// interaction, no cutscene, and an expired delay timer. It heals rate × deltaTime each
			// frame without a popoff; for example, a rate of 2 per second over a 0.02 second frame
			// heals 0.04.
			if (CanRegenerateHealth && GameState.InCombat == false && currentHealth < maxHealth && !SingletonBehavior<ConversationManager>.Instance.IsConversationOrSIRunning()
				&& !Cutscene.CutsceneActive)
			{
				m_canRegenTimer -= Time.deltaTime;
				if (m_canRegenTimer <= 0)
				{
					AddHealth((AdjustedValue)(GetOutOfCombatRegenerationRate() * Time.deltaTime), reportingBehavior: ReportingBehavior.Hide);
				}
			}

			if (m_animationController)
			{
				// Passes the health fraction, 0 to 1 in normal use, to the animation controller.
				m_animationController.Health = currentHealth / maxHealth;
			}
		}

		// Chooses string id 126 for non-negative changes and 122 for negative ones, and always
		// passes the absolute amount.
		public void Report(string target, float amount, GameObject source, StatusEffectInstance sourceEffect)
		{
			Report(amount >= 0 ? 126 : 122, target, Mathf.Abs(amount), source, sourceEffect);
		}

		// When a source exists, the next string id (stringId + 1) is used with a source name as an
		// extra argument. The amount is formatted with "#0", so 12.6 prints as 13. Any exception
		// is logged to the console and the Unity log instead of interrupting the health change.
		private void Report(int stringId, string target, float absamount, GameObject source, StatusEffectInstance sourceEffect)
		{
			try
			{
				if (source != null)
				{
					var sourceName = "*SourceError*";
					if (sourceEffect != null)
					{
						sourceName = sourceEffect.GetName();
					}
					if (string.IsNullOrEmpty(sourceName) && source)
					{
						sourceName = source.NameColored();
					}

					Console.AddMessage(Console.Format(
						GuiStringTable.GetTextWithLinks(stringId + 1), target, absamount.ToString("#0"), sourceName), gameObject);
				}
				else
				{
					Console.AddMessage(Console.Format(
						GuiStringTable.GetTextWithLinks(stringId), target, absamount.ToString("#0")), gameObject);
				}
			}
			catch (System.Exception e)
			{				
				var error = "Health.Report Error: " + e.Message;
				Console.AddMessage(error, gameObject, Color.red);
				Debug.LogException(e, this);
			}		
		}

		public void ResetHealthRegenTimer()
		{
			m_canRegenTimer = GlobalGameSettingsGameData.Instance.HealthRechargeDelay;
		}

		// A running lifetime can only be shortened: with 10 seconds left, a call with 15 keeps 10
		// and a call with 5 sets 5. A zero or negative lifetime takes the new value as given. When
		// one is configured, the summon-duration status effect is added with its duration
		// overridden to match.
		public void SetLifetime(float lifetime)
		{
			if (Lifetime <= 0.0f)
			{
				Lifetime = lifetime;
			}
			else
			{
				Lifetime = Mathf.Min(Lifetime, lifetime);
			}

			if (!DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.SummonDurationEffect) && Lifetime > 0.0f)
			{
				var statusEffect = m_stats.StatusEffectManager.AddNewEffect(GlobalReferencesGameData.Instance.SummonDurationEffect, null, false, 1);
				statusEffect.StatusEffect.OverrideTotalDuration = Lifetime;
			}
		}
		
		// Effects that get played when the character dies
		private readonly System.Collections.Generic.List<GameObject> m_onDeathVfx = new System.Collections.Generic.List<GameObject>();
		// Effects registered here are launched at the character's position by PlayDeathEffects,
		// which both Unsummon and HandleDeath call.
		public void AddDeathVisualEffect(GameObject effect)
		{
			m_onDeathVfx.Add(effect);
		}

		public void PlayDeathEffects()
		{
			for (int i = 0; i < m_onDeathVfx.Count; ++i)
			{
				GameUtilities.LaunchEffect(m_onDeathVfx[i], 1.0f, transform.position);
			}
		}
		
		// Party membership is checked first because the character is destroyed before the
		// party-death check runs. The state is set to Dead directly, without HandleDeath, so no
		// OnDeath event, kill credit or kill log is produced.
		public void Unsummon()
		{
			bool isPartyMember = false;
			if (SingletonBehavior<PartyManager>.Instance != null && SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				isPartyMember = true;
			}

			if (m_aiController != null)
			{
				// Its own summons are removed first. The character is then detached from its
				// summoner, through the animal-companion manager when the summoner has one and
				// otherwise through the summoner's AIController.
				m_aiController.KillSummonedCreatures();

				if (m_aiController.Summoner != null)
				{
					var animalCompanion = m_aiController.Summoner.GetComponent<AnimalCompanionManager>();
					if (animalCompanion)
					{
						animalCompanion.RemoveAnimalCompanion(gameObject);
					}
					else
					{
						var summoner = m_aiController.Summoner.GetComponent<AIController>();
						if (summoner != null)
						{
							summoner.RemoveChildSummon(gameObject);
						}
					}
				}
			}

			// Play special effect.
			PlayDeathEffects();

			DeathState = GameData.DeathState.Dead;

			if (SingletonBehavior<CharacterObjectManager>.Instance)
			{
				SingletonBehavior<CharacterObjectManager>.Instance.DestroyCharacter(gameObject);
			}

			if (isPartyMember)
			{
				CheckPartyDeath();
			}
		}
		
		// The healer's stats adjust the amount. If the result is zero or negative and the healer
		// is not an active party member, the difficulty's enemy damage multiplier is applied and
		// recorded in the breakdown; for example, -10 with a multiplier of 1.25 becomes -12.5.
		private AdjustedValue AdjustDirectHealthChange(AdjustedValue amount, GameObject healer, StatBreakdown breakdown = null)
		{
			//Healing...
			var healerStats = ComponentUtils.GetComponent<CharacterStats>(healer);
			if (healerStats != null)
			{
				amount = healerStats.AdjustHealing(null, amount, breakdown: breakdown);
				
				if ((float) amount <= 0 && !SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(healer))
				{
					amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStats.GetEnemyDamageMultiplierForDifficulty(this), StringTableType.Gui, 166));
				}
			}

			return amount;
		}
		
		public AdjustedValue AddHealthWithStatAdjustments(AdjustedValue amount, GameObject source = null, DamageInfo damageInfo = null, 
			StatusEffectInstance sourceEffect = null, 
			StatBreakdown breakdown = null,
			HealBehavior healBehavior = HealBehavior.DoNotRevive,
			ReportingBehavior reportingBehavior = ReportingBehavior.PopoffOnly)
		{
			return AddHealth(AdjustDirectHealthChange(amount, source, breakdown), source, damageInfo: damageInfo, sourceEffect: sourceEffect, healBehavior: healBehavior, reportingBehavior: reportingBehavior);
		}
		
		// Central path for every health change: positive amounts heal and negative amounts damage.
		// It returns the change actually applied after clamping, which DoDamage negates into
		// damage dealt.
		public AdjustedValue AddHealth(AdjustedValue amount, GameObject source = null, DamageInfo damageInfo = null, StatusEffectInstance sourceEffect = null, 
			HealBehavior healBehavior = HealBehavior.DoNotRevive, 
			ReportingBehavior reportingBehavior = ReportingBehavior.PopoffOnly)
		{
			// Disabled or dead characters ignore the change entirely and fire nothing.
			if (enabled == false)
			{
				return AdjustedValue.Zero;
			}
			
			if (IsDead)
			{
				return AdjustedValue.Zero;
			}
			
			// An unconscious character is revived first only when Revive is requested. Otherwise
			// the heal or damage is discarded.
			if (IsUnconscious)
			{
				if (healBehavior == HealBehavior.Revive)
				{
					Revive(source);
				}
				else
				{
					return AdjustedValue.Zero;
				}
			}

			var faction = ComponentUtils.GetComponent<Faction>(source);
			if (faction && faction.IsInPlayerFaction)
			{
				if ((damageInfo != null && damageInfo.AttackIsHostile) || amount < 0)
				{
					m_attackedByPlayer = true;
				}
			}
			
			var isParty = SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject);
			var isPartyCutsceneControlled = isParty && Cutscene.CutsceneActive;
			// Active party members during a cutscene, and invulnerable characters, take no damage.
			// The call still goes on, so a player-caused zero hit can still notify.
			if (amount < 0 && (isPartyCutsceneControlled || Invulnerable))
			{
				amount = AdjustedValue.Zero;
			}
			
			// Over-max health is clamped first, so initialHealth and the later correction start
			// from a valid value.
			if (CurrentHealth > MaxHealth)
			{
				SetCurrentHealth(MaxHealth);
				ResetHealthRegenTimer();
			}

			var initialHealth = CurrentHealth;
			// With no DamageInfo given, one is built with the amount negated so damage reads as
			// positive. It is marked hostile for damage or for a hostile source effect.
			if (damageInfo == null)
			{
				damageInfo = new DamageInfo(gameObject, -(float) amount);
				damageInfo.AttackIsHostile = damageInfo.AttackIsHostile || amount < 0 || (sourceEffect != null && sourceEffect.GameData.IsHostile);
			}
			
			bool fadedHealing = false;
			bool blockedHealing = false;
			// Heals are scaled by the BonusHealMult stat. For example, a 20 heal with a 0.5 bonus
			// becomes 10 and shows the faded-healing warning, while a bonus of exactly 0 blocks
			// the heal and shows the blocked warning.
			if (amount > 0)
			{
				if (m_stats != null)
				{
					float bonus = 1f;
					bonus = m_stats.StatusEffectManager.CalculateValueForStat(StatusEffectType.BonusHealMult);
					amount.Multiply(bonus);

					if (bonus > 0 && bonus < 1)
					{
						fadedHealing = true;
					}
					else if (bonus == 0)
					{
						blockedHealing = true;
					}
				}
			}
			else if (amount < 0)
			{
				ResetHealthRegenTimer();
			}
			
			if (amount < 0 && NoDamage)
			{
				// No change in health because "no damage.
			}
			else
			{
				SetCurrentHealth((float)((AdjustedValue) CurrentHealth + amount), source, damageInfo);
				
				// Correct amount in case the health has been clamped.
				if (CurrentHealth >= MaxHealth)
				{
					amount = (AdjustedValue) (CurrentHealth - initialHealth);
				}
				else if(CurrentHealth <= 0)
				{
					amount = (AdjustedValue) (CurrentHealth - initialHealth);
				}
			}

			// Stored negated, so damage is positive and heals are negative.
			damageInfo.FinalAdjustedDamage = -(float) amount;

			// Heals raise OnHealed. Damage raises NotifyDamaged with a positive amount, and so
			// does a zero change when the player caused it, so aggro and script events still fire.
			if ((float) amount > 0)
			{
				NotifyHealed((float)amount, source, damageInfo);
			}
			else if ((float) amount < 0 || m_attackedByPlayer)
			{
				NotifyDamaged(-(float) amount, source, damageInfo);
			}

			// Zero changes show nothing. Otherwise the popoff and the combat log are each shown
			// when the reporting behaviour includes them.
			if ((float)amount != 0.0f)
			{
				if (reportingBehavior == ReportingBehavior.PopoffOnly || reportingBehavior == ReportingBehavior.PopoffAndCombatLog)
				{
					if (fadedHealing)
					{
						Game.UI.UIPopcornTextManager.ShowWarning(GuiStringTable.GetText(4341), gameObject);
					}
					
					if (blockedHealing)
					{
						Game.UI.UIPopcornTextManager.ShowWarning(GuiStringTable.GetText(4342), gameObject);
					}
					
					if (damageInfo != null)
					{
						Game.UI.UIPopcornTextManager.ShowNumber(damageInfo, gameObject);
					}
					else
					{
						Game.UI.UIPopcornTextManager.ShowNumber(-(float) amount, gameObject);
					}
				}

				if (reportingBehavior == ReportingBehavior.CombatLogOnly || reportingBehavior == ReportingBehavior.PopoffAndCombatLog)
				{
					Report(gameObject.NameColored(), (float)amount, source, sourceEffect);
				}
			}

			// A landed hit makes the target flinch unless it is invulnerable. On a miss, there is
			// a 50% chance of a parry when the attacker used one of its equipped armed melee
			// attacks and this character's primary attack is armed melee too.
			if (amount < 0 && m_aiController != null)
			{
				if (damageInfo.IsMiss == false && Invulnerable == false)
				{
					if (m_animationController)
					{
						m_animationController.PlayFlinch();
					}
				}
				else if (damageInfo.IsMiss && OEIRandom.Chance(.5f))
				{
					if (damageInfo.Attack is AttackMelee memberAtk && !memberAtk.AttackMeleeData.IsUnarmed)
					{
						var sourceEquipment = source.GetComponent<Equipment>();
						if (sourceEquipment)
						{
							if (damageInfo.Attack == sourceEquipment.PrimaryAttack
							 || damageInfo.Attack == sourceEquipment.SecondaryAttack)
							{
								var meEquipment = GetComponent<Equipment>();
								if (meEquipment)
								{
									if (meEquipment.PrimaryAttack is AttackMelee meleeAttack && !meleeAttack.AttackMeleeData.IsUnarmed)
									{
										if (m_animationController)
										{
											m_animationController.PlayParry(damageInfo.Attack.WeaponOrigin);
										}
									}
								}
							}
						}
					}
				}
			}

			return amount;
		}

		// Flags the hit as player-caused before dealing raw damage, so kill credit and party
		// script events apply.
		public AdjustedValue ApplyDamageDirectlyAsPlayer(AdjustedValue amount)
		{
			m_attackedByPlayer = true;
			var result = DoDamage(amount, DamageType.Raw, (GameObject) null);
			return result;
		}

		public AdjustedValue DoDamage(AdjustedValue amount)
		{
			return DoDamage(amount, DamageType.Raw, (GameObject) null);
		}
		
		// The source is taken from the status effect's owner, so kill credit goes to whoever
		// applied the effect.
		public AdjustedValue DoDamage(AdjustedValue amount, DamageType damageType, StatusEffectInstance sourceEffect)
		{
			return DoDamage(amount, damageType, sourceEffect.GetStatusEffectOriginGameObjectOwner(), sourceEffect);
		}
		
		public AdjustedValue DoDamage(AdjustedValue amount, DamageType damageType, GameObject source)
		{
			return DoDamage(amount, damageType, source, null);
		}
		
		// Packs the raw amount, attacker and damage type into a DamageInfo and sends it through
		// the stat-aware overload.
		AdjustedValue DoDamage(AdjustedValue amount, DamageType damageType, GameObject source, StatusEffectInstance sourceEffect)
		{
			DamageInfo damageInfo = new DamageInfo(gameObject, (float) amount);
			damageInfo.Attacker = source;
			damageInfo.DamageType = damageType;
			amount.BaseValue = -amount.BaseValue;
			return DoDamage(damageInfo, sourceEffect);
		}
		
		// This function takes into account stats like primary attribute, armor and damage type resists.
		public AdjustedValue DoDamage(DamageInfo damageInfo, StatusEffectInstance sourceEffect = null)
		{
			// A null DamageInfo or one marked to negate effects deals nothing.
			if (damageInfo == null || damageInfo.NegateEffects)
			{
				return AdjustedValue.Zero;
			}
			
			float damage;
			if (m_stats != null)
			{
				damage = m_stats.CalculateDamageTaken(damageInfo);
			}
			else
			{
				damage = (float) damageInfo.DamageAmount;
			}

			// A popoff appears only for hostile attacks that do damage, that are not misses unless
			// an ability caused them, and that are not grazes while HideGrazes is on.
			var showPopoff = damageInfo.AttackIsHostile && (damageInfo.Damage == null || damageInfo.Damage.DoesDamage) && (!damageInfo.IsMiss || damageInfo.Ability != null) && (!damageInfo.IsGraze || !HideGrazes);
			
			// Returns the damage actually dealt by negating AddHealth's applied change. For
			// example, a 15 damage hit on a character with 10 health returns 10.
			return (AdjustedValue) (-(float) AddHealth((AdjustedValue) (-damage), damageInfo.Attacker,
				damageInfo,
				sourceEffect,
				reportingBehavior: showPopoff ? ReportingBehavior.PopoffOnly : ReportingBehavior.Hide));
		}

		// Dead characters are never changed. While unconscious, the value is ignored except during
		// loading. Health is clamped to 0..MaxHealth, or to a floor of 1 when PreventDeath
		// applies. Any ratio drop restarts the regeneration delay, and reaching 0 triggers
		// TryKillOrKnockOut; for example, setting -5 on a 20/50 character gives 0, or 1 under
		// PreventDeath.
		public void SetCurrentHealth(float value, GameObject source = null, DamageInfo damageInfo = null)
		{
			if (IsDead)
			{
				return;
			}
			
			float prevHealthRatio = CurrentHealthRatio;

			if (GameState.IsLoading || !IsUnconscious)
			{
				CurrentHealth = Mathf.Clamp(value, 0.0f, MaxHealth);
			}

			// Some characters can't die
			if (CanDie == false)
			{
				CurrentHealth = Mathf.Clamp(CurrentHealth, 1.0f, MaxHealth);
			}

			if (CurrentHealthRatio < prevHealthRatio)
			{
				ResetHealthRegenTimer();
			}

			if (CurrentHealth <= 0.0f)
			{
				CurrentHealth = 0.0f;
				TryKillOrKnockOut(source, damageInfo);
			}
		}

		private void NotifyHealed(float amount, GameObject source, DamageInfo damageInfo)
		{
			OnHealed.Trigger(gameObject, new CombatEventArgs(damageInfo, source, gameObject));
		}

		// The AI is told first, and hostile attacks fire OnAttacked and their script events even
		// for zero damage. Everything after the zero check (regeneration reset, OnDamaged,
		// analytics, threshold events, auto-pause, grunts and friendly-fire chatter) needs real
		// damage.
		private void NotifyDamaged(float amount, GameObject source, DamageInfo damageInfo)
		{
			if (m_aiController != null)
			{
				m_aiController.NotifyAttacked(source, damageInfo, amount);
			}

			var eventArgs = new CombatEventArgs(damageInfo, source, gameObject);

			if (damageInfo.AttackIsHostile)
			{
				var scriptEvent = GetComponent<ScriptEvent>();
				if (scriptEvent)
				{
					scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAttacked);

					if (m_attackedByPlayer)
					{
						scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAttackedByParty);
					}
				}

				OnAttacked.Trigger(gameObject, eventArgs);
			}

			if (amount == 0.0f)
				return;
			
			ResetHealthRegenTimer();
			OnDamaged.Trigger(gameObject, eventArgs);

			if (!Cutscene.CutsceneActive && m_stats != null && amount > 0 && AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.CharacterReceiveDamage(gameObject, amount, damageInfo);
			}

			bool isActivePartyMember = SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject);

			var sourceStats = ComponentUtils.GetComponent<CharacterStats>(source);
			sourceStats?.NotifyDamageDealt(eventArgs);

			// Each threshold crossed fires, so a drop from 0.8 to 0.2 runs the 25%, 50% and 75%
			// events. The original health is divided by the current max.
			float origHealth = damageInfo.TargetOriginalHealth / MaxHealth;
			float newHealth = CurrentHealthRatio;

			// Only the 25% crossing also auto-pauses and starts the low-health tutorial for party
			// members, and it plays low-health chatter for anyone.
			if (origHealth > 0.25f && newHealth <= 0.25f)
			{
				var scriptEvent = GetComponent<ScriptEvent>();
				if (scriptEvent)
				{
					scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnHealthPercent25);
				}

				if (isActivePartyMember)
				{
					GameState.AutoPause(AutoPauseOptions.PauseEvent.LowHealth, gameObject);
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberLowHealth);
				}

				SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.LowHealth, gameObject);
			}
			if (origHealth > 0.5f && newHealth <= 0.5f)
			{
				var scriptEvent = GetComponent<ScriptEvent>();
				if (scriptEvent)
				{
					scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnHealthPercent50);
				}
			}
			if (origHealth > 0.75f && newHealth <= 0.75f)
			{
				var scriptEvent = GetComponent<ScriptEvent>();
				if (scriptEvent)
				{
					scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnHealthPercent75);
				}
			}

			if (isActivePartyMember)
			{
				GameState.AutoPause(AutoPauseOptions.PauseEvent.CharacterDamaged, gameObject, source);
			}

			PlayDamagedGrunt();

			var relationship = ComponentUtils.GetComponent<Faction>(source);
			var myFaction = GetComponent<Faction>();
			// Friendly-fire chatter plays when the source's faction is friendly toward this
			// character, as long as the character did not hit itself.
			if (relationship != null && myFaction != null && relationship.GetRelationship(myFaction) == GameData.Relationship.Friendly)
			{
				if (gameObject != source.gameObject)
				{
					SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.HitByFriendlyFire, gameObject);
				}
			}
		}
		
		// The damaged-grunt chatter is always requested. When the speaker has no chatter file, the
		// animation audio hit-react sound plays in its place.
		private void PlayDamagedGrunt()
		{
			SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.DamagedGrunt, gameObject);
			SpeakerGameData speaker = null;
			var stats = gameObject.GetComponent<CharacterStats>();
			if (stats != null)
			{
				speaker = stats.Speaker;
				if (speaker.IsEmpty() || speaker.ChatterFile == Guid.Empty)
				{
					var aae = gameObject.GetComponent<AnimationAudioPlayer>();
					if (aae != null)
					{
						aae.PlayAIEventEnter(AnimationAIAudioEventType.HitReact);
					}
				}
			}
		}

		public void KillAsPlayer()
		{
			m_attackedByPlayer = true;
			Kill();
		}
		
		// Characters under PreventDeath ignore this even when destroy is set. An already-dead body
		// is only gibbed and removed when destroy is requested. Otherwise m_destroyed picks the
		// "destroyed" kill message, TryKill runs, and the body is gibbed and removed when destroy
		// or AlwaysGib is set.
		public void Kill(GameObject source = null, DamageInfo damage = null, bool destroy = false)
		{
			if (CanDie == false)
				return;

			if (IsDead)
			{
				if (destroy)
				{
					if (CanGib)
					{
						SpawnGibs(null);
					}

					DestroyBody();
				}
				return;
			}

			m_destroyed = destroy;
			TryKill(source, damage);

			if (destroy || AlwaysGib)
			{
				if (CanGib)
				{
					SpawnGibs(null);
				}

				DestroyBody();
			}
		}

		public void KnockOut(GameObject source, DamageInfo damage)
		{
			if (IsDeadOrUnconscious)
				return;

			TryKnockOut(source, damage);
		}

		// The only thing that stops death here is a PreventDeath status effect.
		public bool CanDie
		{
			get
			{
				if (m_stats != null && m_stats.StatusEffectManager != null)
				{
					if (m_stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.PreventDeath))
					{
						return false;
					}
				}

				return true;
			}
		}

		public bool IsDead
		{
			get { return (DeathState == GameData.DeathState.Dead); }
		}

		public bool IsUnconscious
		{
			get { return (DeathState == GameData.DeathState.Unconscious); }
		}

		public bool IsDeadOrUnconscious
		{
			get { return IsDead || IsUnconscious; }
		}
		public bool IsUnconsciousButNotDead
		{
			get { return IsUnconscious && !IsDead; }
		}

		// Plain targeting requires the character to be alive as well as meet the targeting
		// requirements.
		public bool IsTargetable()
		{
			return IsTargetable(GameData.DeathState.Alive);
		}

		// Active party members are always clickable. While the player is casting, the attack's own
		// validity rule decides; otherwise the plain alive check applies.
		public bool IsTargetableByCursor()
		{
			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				return true;
			}

			if (GameState.PlayerCharacter != null && GameState.PlayerCharacter.CastingAttack != null)
			{
				return IsTargetableByAttack(GameState.PlayerCharacter.CastingAttack);
			}

			return IsTargetable();
		}

		public bool IsTargetable(GameData.DeathState allowedDeathState)
		{
			if (MeetsDeathStateRequirement(allowedDeathState) == false)
				return false;
			return MeetsTargetingRequirements();
		}

		// Skips the death-state check, so a dead or unconscious character can still pass on the
		// targeting rules alone.
		public bool DecisionTreeIsTargetable()
		{
			return MeetsTargetingRequirements();
		}

		// Each allowed state matches only that exact state, with Alive meaning neither dead nor
		// unconscious. Any other enum value throws.
		public bool MeetsDeathStateRequirement(GameData.DeathState allowedDeathState)
		{
			switch (allowedDeathState)
			{
			case GameData.DeathState.Alive:
				return !IsDeadOrUnconscious;
			case GameData.DeathState.Unconscious:
				return IsUnconscious;
			case GameData.DeathState.Dead:
				return IsDead;
			default:
				throw new ArgumentOutOfRangeException("allowedDeathState");
			}
		}

		// Fails when the character is hidden by the counter, the design flag, animation or an
		// inactive component, when the AI is busy or invisible, or when it is an active party
		// member while PartyInvisible is on.
		public bool MeetsTargetingRequirements()
		{
			if (m_untargetableCounter > 0 || !m_canBeTargeted || !m_animationTargetable || !isActiveAndEnabled)
			{
				return false;
			}
			
			if (m_aiController != null)
			{
				if (m_aiController.IsBusy || m_aiController.IsInvisible)
				{
					return false;
				}
			}

			if (PartyInvisible && SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				return false;
			}

			return true;
		}

		// Calls nest like a counter. Two false calls and one true call leave the counter at 1, so
		// the character stays untargetable. An extra true at zero stays at zero.
		public void SetIsTargetable(bool value)
		{
			if (value)
			{
				m_untargetableCounter = Mathf.Max(0, m_untargetableCounter - 1);
			}
			else
			{
				++m_untargetableCounter;
			}
		}
		
		// With no attack, only the plain alive targeting check applies. With an attack, the
		// attack's own validity check decides.
		public bool IsTargetableByAttack(AttackBase attack)
		{
			if (attack == null)
			{
				if (!IsTargetable(GameData.DeathState.Alive))
				{
					return false;
				}
			}
			else
			{
				return attack.IsValidTarget(gameObject);
			}
			
			return true;
		}

		public void Revive(GameObject healer)
		{
			// Transition treatment for unconscious to alive
			if (DeathState == GameData.DeathState.Unconscious)
			{
				DeathState = GameData.DeathState.Alive;
			}
			else
			{
				return;
			}

			// A revived character always has at least 1 health.
			if (CurrentHealth <= 0.0f)
			{
				CurrentHealth = 1.0f;
			}

			// Undoes the grief that HandleKnockOut gave the master and the animal companion, then
			// raises OnRevived.
			RemoveGrief(GameUtilities.FindMaster(gameObject, true));
			RemoveGrief(GameUtilities.FindAnimalCompanion(gameObject));
			OnRevived.Trigger(gameObject, new CombatEventArgs(healer, gameObject));
		}

		// Returns null when injuries are disabled. When the character can die and is already at
		// the maximum, it is killed instead, unless the difficulty is story time, and null is
		// returned either way. With a maximum of 3, a character at 2 injuries gets the last-injury
		// tutorial, and one at 3 dies.
		public StatusEffectInstance AddInjury(GameObject source, DamageInfo damage)
		{
			if (GameState.Option.GetOption(GameOption.BoolOption.DISABLE_INJURIES))
				return null;

			// Count how many injuries we already have. Kill the character if they've reached the limit.
			var injuryCount = CountInjuries();
			if (CanDie && injuryCount >= GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath)
			{
				if (GameState.Instance)
				{
					if (GameState.Instance.IsDifficultyStoryTime == false)
					{
						TryKill(source, damage);

						if (AnalyticsManager.Instance != null)
						{
							AnalyticsManager.Instance.CharacterReceiveInjury(gameObject, source.GetObjectID(), source.name, injuryCount + 1, true);
						}
					}
				}

				return null;
			}

			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				if (injuryCount == 0)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberInjury);
				}
				else if (injuryCount + 1 == GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberMaxInjuries);
				}
			}


			// Apply an injury based on the damage type. There's a list of possible injuries for each DamageType.
			DamageType damageType = (damage == null ? DamageType.None : damage.DamageType);
			// The list is picked by the enum's integer value, so DamageTypeInjuries must be
			// ordered to match the DamageType values. The first injury in the list that is not
			// already present is applied.
			InjuryList injuryList = GlobalReferencesGameData.Instance.DamageTypeInjuries[(int) damageType];

			for (int i = 0; i < injuryList.Injuries.Count; ++i)
			{
				var injury = TryAddInjury(injuryList.Injuries[i]);
				if (injury != null)
					return injury;
			}

			// When every injury for the damage type is already present, fatigue and then maimed
			// are tried before a designer warning is shown.
			var fatigue = TryAddFatigue();
			if (fatigue != null)
				return fatigue;

			UIDebug.LogOnScreenWarning("Could not apply injury for damage type " + damageType, UIDebug.Department.Design, 10.0f);
			return null;
		}

		// When an injury is applied, it is also reported to the UI. The return value tells the
		// script whether an injury landed.
		public bool AddInjuryByScript(GameObject source, AfflictionGameData affliction, bool tryKill)
		{
			var injury = AddInjury(source, affliction, tryKill);
			if (injury != null)
			{
				UIInteractionManager.ReportInjury(injury);
				return true;
			}

			return false;
		}

		// Script variant: it kills at the limit only when tryKill is set, building a minimal
		// DamageInfo for the log. Below the limit, it applies the given affliction, or fatigue and
		// then maimed when that one is already present.
		public StatusEffectInstance AddInjury(GameObject source, AfflictionGameData affliction, bool tryKill)
		{
			if (GameState.Option.GetOption(GameOption.BoolOption.DISABLE_INJURIES))
				return null;

			// Count how many injuries we already have. Kill the character if they've reached the limit.
			var injuryCount = CountInjuries();
			if (CanDie && injuryCount >= GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath)
			{
				if (tryKill && GameState.Instance)
				{
					if (GameState.Instance.IsDifficultyStoryTime == false)
					{
						// Compose a damage info object for the log output.
						var damageInfo = new DamageInfo();
						damageInfo.Attacker = source;
						damageInfo.Target = gameObject;
						TryKill(source, damageInfo);

						if (AnalyticsManager.Instance != null)
						{
							AnalyticsManager.Instance.CharacterReceiveInjury(gameObject,
								(source).GetObjectID(),
								(source).name, CountInjuries() + 1, true);
						}
					}
				}

				return null;
			}

			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				if (injuryCount == 0)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberInjury);
				}
				else if (injuryCount + 1 == GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberMaxInjuries);
				}
			}

			// Apply the specific affliction passed in by the script function.
			var injury = TryAddInjury(affliction) ?? TryAddFatigue();
			return injury;
		}

		// Each fallback is skipped when its global affliction is not set or the character already
		// has it. Null means neither could be added.
		private StatusEffectInstance TryAddFatigue()
		{
			// Try Fatigue first
			if (!DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.FatigueAffliction))
			{
				var fatigueInstance = TryAddInjury(GlobalReferencesGameData.Instance.FatigueAffliction);
				if (fatigueInstance != null)
					return fatigueInstance;
			}

			// Then maim if that doesn't work.
			if (!DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.MaimedAffliction))
			{
				var maimInstance = TryAddInjury(GlobalReferencesGameData.Instance.MaimedAffliction);
				if (maimInstance != null)
					return maimInstance;
			}

			return null;
		}

		// Adds the affliction only when it is not already present. Analytics and the animation's
		// injury count then read the count including the new injury.
		private StatusEffectInstance TryAddInjury(AfflictionGameData affliction)
		{
			if (!m_stats.StatusEffectManager.HasStatusEffect(affliction))
			{
				var afflictionInstance = m_stats.StatusEffectManager.AddNewEffect(affliction);

				if (AnalyticsManager.Instance != null)
				{
					AnalyticsManager.Instance.CharacterReceiveInjury(gameObject, Guid.Empty, affliction.DebugName, CountInjuries(), false);
				}

				if (m_animationController)
				{
					m_animationController.InjuryCount = CountInjuries();
				}

				return afflictionInstance.StatusEffect;
			}

			return null;
		}
		
		// Decides between death and knockout at zero health, in this order. Summons that are not
		// animal companions, and anything with a lifetime, die. Active party members die at the
		// injury limit and are otherwise knocked out. Ship defenders are always knocked out.
		// Player-team ship crew die at the limit or when hit by a party member. Everyone else
		// dies.
		public void TryKillOrKnockOut(GameObject source, DamageInfo damage)
		{
			// Pets or characters who are summoned can be destroyed without any killing going on.
			bool iAmShipCrew = false;
			bool iAmShipDefender = false;
			if (SingletonBehavior<ShipCrewManager>.Instance)
			{
				var faction = GetComponent<Faction>();
				// The crew check only applies to characters on the player's team. The defender
				// check applies to anyone.
				if (faction != null && (DataObject)faction.RealTeam == (DataObject)SingletonBehavior<TeamManager>.Instance.PlayerTeam.Data)
				{
					iAmShipCrew = SingletonBehavior<ShipCrewManager>.Instance.IsCrewMember(gameObject);
				}
				iAmShipDefender = SingletonBehavior<ShipCrewManager>.Instance.IsShipDefender(gameObject);
			}

			if (m_aiController != null && m_aiController.Summoner != null && m_aiController.SummonType != AISummonType.AnimalCompanion || Lifetime > 0)
			{
				TryKill(source, damage);
			}
			else if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				if (CanDie && !GameState.Instance.IsDifficultyStoryTime && CountInjuries() >= GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath)
				{
					TryKill(source, damage);
				}
				else
				{
					TryKnockOut(source, damage);
				}
			}
			else if (iAmShipDefender)
			{
				TryKnockOut(source, damage);
			}
			else if (iAmShipCrew)
			{
				if (CanDie && !GameState.Instance.IsDifficultyStoryTime && (CountInjuries() >= GlobalGameSettingsGameData.Instance.MaximumInjuriesBeforeDeath || SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(source)))
				{
					TryKill(source, damage);
				}
				else
				{
					TryKnockOut(source, damage);
				}
			}
			else
			{
				TryKill(source, damage);
			}
		}

		private void TryKill(GameObject source, DamageInfo damage)
		{
			if (IsDead || !CanDie)
				return;

			HandleDeath(source, damage);
		}
		
		// With DelayUnconsciousness active, the knockout waits for the value of that stat in
		// seconds. Meanwhile the character stays Alive at 0 health.
		private void TryKnockOut(GameObject source, DamageInfo damage)
		{
			if (IsDeadOrUnconscious)
				return;
			
			if (m_stats != null && m_stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.DelayUnconsciousness))
			{
				var delay = m_stats.StatusEffectManager.CalculateValueForStat(StatusEffectType.DelayUnconsciousness);
				StartCoroutine(HandleKnockOutDelayed(source, damage, delay));
			}
			else
			{
				HandleKnockOut(source, damage);
			}
		}
		
		private IEnumerator HandleKnockOutDelayed(GameObject killer, DamageInfo damage, float time)
		{
			yield return new WaitForSeconds(time);
			// If the character was healed during the wait, no knockout happens.
			if (CurrentHealth <= 0.0f)
			{
				HandleKnockOut(killer, damage);
			}
		}

		// Sets health to 0 and moves Alive to Unconscious, never downgrading Dead. It then gives
		// the killer credit, fires events, gives grief to the master and companion, adds an
		// injury, and for party members arms the half-second party-death check. Voice lines and
		// auto-pause are skipped while loading.
		private void HandleKnockOut(GameObject killer, DamageInfo damage)
		{
			// Set to zero if at zero, which is correct.
			CurrentHealth = 0.0f;
			if (DeathState == GameData.DeathState.Alive)
			{
				DeathState = GameData.DeathState.Unconscious;
			}

			ResetHealthRegenTimer();

			var killerStats = ComponentUtils.GetComponent<CharacterStats>(killer);
			if (killerStats != null)
			{
				killerStats.NotifyKill(gameObject, damage);
			}
			
			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject) && !GameState.IsLoading)
			{
				GameState.AutoPause(AutoPauseOptions.PauseEvent.CharacterDown, gameObject);
			}

			if (SingletonBehavior<CombatEventManager>.Instance != null)
			{
				SingletonBehavior<CombatEventManager>.Instance.OnCharacterDowned(gameObject);
			}

			OnUnconscious.Trigger(gameObject, new CombatEventArgs(damage, killer, gameObject));

			SingletonBehavior<TeamManager>.Instance.BroadcastTeamDeathEvent(gameObject);

			// Animal companions get grief too.
			ApplyGrief(GameUtilities.FindMaster(gameObject, true));
			ApplyGrief(GameUtilities.FindAnimalCompanion(gameObject));

			// AddInjury may kill a character already at the limit. TryKill checks only IsDead, so
			// this knockout becomes a death, and LogKnockout then logs nothing because the
			// character is no longer unconscious.
			AddInjury(killer, damage);
			
			LogKnockout(killer);

			var scriptEvent = GetComponent<ScriptEvent>();
			if (scriptEvent != null)
			{
				scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnUnconscious);
			}

			SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.KnockedOut, gameObject);

			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject) && !GameState.IsLoading)
			{
				m_checkPartyDeathTimer = 0.5f;
				PlayPartyMemberIncapacitatedVoiceTrigger(GameData.DeathState.Unconscious);

				if (AnalyticsManager.Instance != null && m_stats != null)
				{
					AnalyticsManager.Instance.CharacterUnconscious(gameObject, killer);
				}
			}
			else if (!GameState.IsLoading)
			{
				PlayFactionIncapacitatedVoiceTrigger(gameObject);
			}
		}

		// Chooses the "destroyed" kill message in LogKill. Kill sets it from its destroy argument,
		// and Destructible objects force it on.
		private bool m_destroyed;
		// The state becomes Dead before CheckPartyDeath and LogKill run, since both depend on it.
		// Party members lose their companion and are removed from the party, while NPCs grieve
		// their master and companion. Summons are destroyed at the end unless they are animal
		// companions with no lifetime.
		private bool HandleDeath(GameObject killer, DamageInfo damageInfo)
		{
			if (damageInfo != null)
			{
				damageInfo.IsKillingBlow = true;
			}

			CurrentHealth = 0.0f;
			DeathState = GameData.DeathState.Dead;

			ResetHealthRegenTimer();

			var killerStats = ComponentUtils.GetComponent<CharacterStats>(killer);
			if (killerStats != null)
			{
				killerStats.NotifyKill(gameObject, damageInfo);
			}

			SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.Death, gameObject);

			// Bestiary record a kill.
			if (m_stats != null && m_attackedByPlayer)
			{
				// Only kills the player took part in are recorded in the bestiary.
				BestiaryManager.Instance.RecordKill(m_stats.CharacterStatsData.BestiaryEntry);
			}

			if (m_aiController != null)
			{
				m_aiController.KillSummonedCreatures();

				if (m_aiController.Summoner != null)
				{
					var summoner = m_aiController.Summoner.GetComponent<AIController>();
					if (summoner != null)
					{
						summoner.RemoveChildSummon(gameObject);
					}
				}
			}

			var partyMemberData = SingletonBehavior<PartyManager>.Instance.GetPartyMemberData(gameObject);
			if (partyMemberData != null)	// Is Party Member
			{
				GameUtilities.KillAnimalCompanion(gameObject);

				PlayPartyMemberIncapacitatedVoiceTrigger(GameData.DeathState.Dead);

				GameState.AutoPause(AutoPauseOptions.PauseEvent.CharacterDown, gameObject);

				HandlePartyMemberPermanentDeath();

				if (AnalyticsManager.Instance != null)
				{
					AnalyticsManager.Instance.CharacterDeath(gameObject, killer);
				}

				if (partyMemberData.MemberType  == GameData.PartyMemberType.Primary)
				{
					TutorialManager.STriggerTutorialsOfType(TutorialEventType.PartyMemberDeath);
				}
			}
			else	// Is NPC
			{
				ApplyGrief(GameUtilities.FindMaster(gameObject, true));
				ApplyGrief(GameUtilities.FindAnimalCompanion(gameObject));

				if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(killer) && AnalyticsManager.Instance != null)
				{
					AnalyticsManager.Instance.KillCreature(gameObject, killer, damageInfo);
				}
			}

			CheckPartyDeath();

			LogKill(killer);

			PlayDeathEffects();

			OnDeath.Trigger(gameObject, new CombatEventArgs(damageInfo, killer, gameObject));
			SingletonBehavior<TeamManager>.Instance.BroadcastTeamDeathEvent(gameObject);

			var scriptEvent = GetComponent<ScriptEvent>();
			if (scriptEvent)
			{
				scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnDeath);
			}

			if (SingletonBehavior<CombatEventManager>.Instance != null)
			{
				SingletonBehavior<CombatEventManager>.Instance.OnCharacterDeath(gameObject);
			}

			if (SingletonBehavior<ShipCrewManager>.Instance)
			{
				
				SingletonBehavior<ShipCrewManager>.Instance.TryKillCrewMember(gameObject);
			}

			if (m_aiController != null && m_aiController.SummonType != AISummonType.None)
			{
				// Get rid of summon
				if (m_aiController.SummonType != AISummonType.AnimalCompanion || Lifetime > 0)
				{
					SingletonBehavior<CharacterObjectManager>.Instance.DestroyCharacter(gameObject);
				}
			}

			return true;
		}
		
		// Counts status effects that carry any of the injury keywords. It needs m_stats and its
		// status effect manager.
		public int CountInjuries()
		{
			return m_stats.StatusEffectManager.CountStatusEffectsWithKeywords(GlobalReferencesGameData.Instance.InjuryKeywords, true);
		}

		// Adds the bonded grief affliction to the given master or companion when it has stats.
		private static void ApplyGrief(GameObject victim)
		{
			var stats = ComponentUtils.GetComponent<CharacterStats>(victim);
			if (stats != null)
			{
				stats.StatusEffectManager.AddNewEffect(GlobalReferencesGameData.Instance.BondedGriefAffliction);
			}
		}

		private static void RemoveGrief(GameObject victim)
		{
			var stats = ComponentUtils.GetComponent<CharacterStats>(victim);
			if (stats != null)
			{
				stats.StatusEffectManager.ClearStatusEffectsByGameData(GlobalReferencesGameData.Instance.BondedGriefAffliction);
			}
		}

		// Logs only for dead characters. A killer with a display name gets the two-name message;
		// otherwise the message names only the victim, with m_destroyed choosing the wording.
		private void LogKill(GameObject killer)
		{
			if (IsDead == false)
				return;
			
			if (gameObject.GetComponent<Destructible>() != null)
			{
				m_destroyed = true;
			}

			if (killer != null && killer.GetComponent<IDisplayName>() != null)
			{
				Console.AddMessage(Console.Format(
					GuiStringTable.GetTextWithLinks(m_destroyed ? 2235 : 98),
					gameObject.NameColored(), killer.NameColored()),
					gameObject, Color.red);
			}
			else
			{
				var message = GuiStringTable.GetTextWithLinks(
					m_destroyed ? 2939 : 2938);

				Console.AddMessage(Console.Format(message, gameObject.NameColored()), gameObject, Color.red);
			}
		}
		
		// Logs nothing unless the character is still unconscious and the killer is known.
		private void LogKnockout(GameObject killer)
		{
			if (IsUnconscious == false)
				return;

			if (killer != null)
			{
				Console.AddMessage(Console.Format(
						GuiStringTable.GetTextWithLinks(99),
						gameObject.NameColored(), killer.NameColored()), gameObject, Color.red);
			}
		}

		// Scans the range manager's slice of factions around this x position, out to the largest
		// perception distance. Each faction friendly to the fallen one plays an ally-death bark.
		private void PlayFactionIncapacitatedVoiceTrigger(GameObject deadObject)
		{
			var deadFaction = ComponentUtils.GetComponent<Faction>(deadObject);
			if (deadFaction)
			{
				RangeManager rm = SingletonBehavior<RangeManager>.Instance;
				RangeManager.Data rmData = rm.GetFactionRange(deadObject.transform.position.x, rm.LargestPerceptionDistance);
				for (int i = rmData.m_start; i < rmData.m_end; ++i)
				{
					var faction = rm.GetFaction(i);
					var relationship = faction.GetRelationship(deadFaction);
					if (relationship == Relationship.Friendly)
					{
						SingletonBehavior<ChatterManager>.Instance.StartNPCReactiveBarkChatter(ChatterEventType.AllyDeathGeneric, faction.gameObject);
					}
				}
			}
		}

		// A random living party member speaks the death or knocked-out line. Alive is ignored.
		private void PlayPartyMemberIncapacitatedVoiceTrigger(GameData.DeathState deathStatus)
		{
			if (deathStatus == GameData.DeathState.Alive)
				return;
			 
			var chatterType = (deathStatus == GameData.DeathState.Dead ? ChatterEventType.Death : ChatterEventType.KnockedOut);
			GameUtilities.HaveRandomAlivePartyMemberSay(gameObject, chatterType);
		}
		
		// Turns on decay, so the body is later removed, before the party manager is notified and
		// the member is removed from the active party.
		private void HandlePartyMemberPermanentDeath()
		{
			ShouldDecay = true;

			GameUtilities.KillAnimalCompanion(gameObject);

			SingletonBehavior<PartyManager>.Instance.NotifyPartyMemberPermanentDeath(gameObject);

			// Tell PartyManager to remove this party member from active party.
			SingletonBehavior<PartyManager>.Instance.RemoveFromParty(gameObject);
		}

		// The party counts as dead when the player character is dead, or when no active party
		// member is conscious, alive and active in the hierarchy. An empty member list also counts
		// as all down. This only ever sets PartyDead to true.
		private static void CheckPartyDeath()
		{
			bool isPartyDead = false;
			bool arePartyMembersUnconsciousOrDead = false;

			// Is the player dead?
			Health playerHealth = ComponentUtils.GetComponent<Health>(GameState.PlayerCharacter);
			if (playerHealth != null && playerHealth.IsDead == true)
			{
				isPartyDead = true;
			}
			else
			{
				arePartyMembersUnconsciousOrDead = true;

				if (SingletonBehavior<PartyManager>.Instance != null)
				{
					foreach (var member in SingletonBehavior<PartyManager>.Instance.GetActivePartyMembers())
					{
						Health health = ComponentUtils.GetComponent<Health>(member);
						if (health != null && (health.IsUnconscious == false) && (health.IsDead == false) && health.gameObject.activeSelf)
						{
							arePartyMembersUnconsciousOrDead = false;
							break;
						}
					}
				}
			}

			if (isPartyDead || arePartyMembersUnconsciousOrDead)
			{
				GameState.PartyDead = true;
			}
		}

		// Dead characters are unaffected, because AddHealth returns early. An unconscious one is
		// revived to 1 health and then healed by the gap measured beforehand, which clamping caps
		// at MaxHealth.
		public void HandleGameOnResting()
		{
			// Heal to max.
			AddHealth((AdjustedValue) (MaxHealth - CurrentHealth), null, null, null, healBehavior: HealBehavior.Revive, reportingBehavior: ReportingBehavior.Hide);

			if (m_animationController)
			{
				m_animationController.InjuryCount = CountInjuries();
			}
		}
		
		public float MaxHealth
		{
			get { return GetMaxHealth(); }
		}

		// Caches the stats lazily so this works before CacheComponents has run. Without stats the
		// maximum is 100.
		public float GetMaxHealth()
		{
			if (m_stats == null)
			{
				m_stats = GetComponent<CharacterStats>();
			}

			if (m_stats)
			{
				return m_stats.GetMaxHealth();
			}

			// Default
			return 100.0f;
		}
		
		public void ResetCachedStats()
		{
			if (m_stats)
			{
				m_stats.ResetCachedHealth();
			}
		}

		public float BaseMaxHealth
		{
			get
			{
				if (m_stats == null)
				{
					m_stats = GetComponent<CharacterStats>();
				}

				if (m_stats)
				{
					return m_stats.BaseMaxHealth;
				}

				// Default
				return 100.0f;
			}
		}

		// Uses the character's stat rate when it has stats, and otherwise the global normal
		// recharge rate.
		public float GetOutOfCombatRegenerationRate()
		{
			return m_stats ? m_stats.HealthRegenerationRate : GlobalGameSettingsGameData.Instance.NormalHealthRechargeRate;
		}

		// Only this class can assign it. Direct assignment skips the clamping and death checks
		// that SetCurrentHealth applies.
		public float CurrentHealth
		{
			get { return m_currentHealth; }
			private set { m_currentHealth = value; }
		}
		
		// Rounds up and never shows a negative number: 12.1 shows as 13 and -0.5 as 0. Hidden
		// health shows a fixed string instead.
		public string CurrentHealthString()
		{
			if (HealthVisible)
			{
				return Mathf.Max(0, Mathf.CeilToInt(CurrentHealth)).ToStringLocal();
			}
			else
			{
				return GuiStringTable.GetText(1980);
			}
		}
		
		public bool HealthVisible
		{
			get { return m_stats.GetHideHealth() == false; }
		}

		// Counts as uninjured while the health ratio is at or above the first HUD health stage's
		// minimum.
		public bool Uninjured
		{
			get
			{
				return (CurrentHealth / MaxHealth) >= SingletonBehavior<InGameHUD>.Instance.CharacterHealthStages[0].HealthRatioMin;
			}
		}

		public float CurrentHealthRatio
		{
			get
			{
				return CurrentHealth / MaxHealth;
			}
		}
		
		// Active party members never gib. An effect whose keyword matches the attack wins
		// immediately. Otherwise the last blank-keyword effect is the default; for example, [blank
		// A, fire B] gives B for a fire attack and A with no attack. Gibs spawn at the attach bone
		// when one exists.
		public void SpawnGibs(AttackBase attack)
		{
			if (SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(this))
			{
				return;
			}

			string gibsPath = string.Empty;

			// Party members should never gib
			Vector3 spawnPosition = transform.position;

			// Attempt to select a custom spawn effect
			if (!DataObject.IsNullOrEmpty(GibData))
			{
				// 1. Look for a keyword match with the triggering attack
				for (int i = 0; i < GibData.Effects.Length; ++i)
				{
					KeywordEffect keywordEffect = GibData.Effects[i];

					if (attack != null && attack.HasKeyword(keywordEffect.Keyword))
					{
						gibsPath = keywordEffect.Effect;
						break;
					}
					// 2. Match an effect with a blank keyword - default effect
					else if (DataObject.IsNullOrEmpty(keywordEffect.Keyword))
					{
						gibsPath = keywordEffect.Effect;
					}
				}

				// Configure custom spawn transform for gibs
				var animMapper = gameObject.GetComponent<AnimationBoneMapper>();
				var spawnLocation = animMapper ? animMapper.GetBone(GibData.AttachPoint) : null;
				if (spawnLocation)
				{
					spawnPosition = spawnLocation.position;
				}
			}

			GameObject prefab = null;
			if (!String.IsNullOrEmpty(gibsPath))
			{
				// Spawn the custom gibs on the target die
				prefab = ResourceManager.GetEffectsPrefab(gibsPath);
			}

			// Custom gibs
			if (prefab != null)
			{
				// Gib runs only once a prefab has been resolved. Its event still depends on
				// CanGib, but the effect is launched either way.
				Gib();

				GameUtilities.LaunchEffect(prefab, 1.0f, spawnPosition);
			}
		}

		private void OnDifficultyChanged(GameDifficulty newDiff)
		{
			if (m_stats != null)
			{
				// Party member starting health changes when difficulty changes. Current health should change to match this.
				float curMaxHealth = m_stats.BaseMaxHealth;

				// Only an increase in base max health adds to current health, scaled by the stat
				// multiplier. For example, going from 80 to 100 with a multiplier of 1.5 adds 30.
				// A decrease only updates the baseline.
				if (m_lastBaseMaxHealth > 0 && curMaxHealth > m_lastBaseMaxHealth)
				{
					CurrentHealth += (curMaxHealth - m_lastBaseMaxHealth) * m_stats.StatHealthMultiplier;
				}

				m_lastBaseMaxHealth = curMaxHealth;
			}
		}

		// Tells AddHealth whether a heal may bring an unconscious character back.
		public enum HealBehavior
		{
			DoNotRevive,
			Revive,
		}
		
		// Hide shows nothing. The others choose between the floating popoff, the combat log line,
		// or both.
		public enum ReportingBehavior
		{
			Hide,
			PopoffOnly,
			CombatLogOnly,
			PopoffAndCombatLog,
		}

		// After loading, unconscious characters become Alive with at least 1 health. Dead and
		// living characters are unchanged.
		public void PostLoad()
		{
			Revive(null);
		}
	}
}
