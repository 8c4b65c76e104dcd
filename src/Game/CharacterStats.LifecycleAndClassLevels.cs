/*
 * Runs the character's per-frame and lifecycle work and holds its class-level, power-pool,
 * spell-count, power-level and effect-scaling rules. OnyxStart subscribes to global combat,
 * level-scaling and equipment events, and OnyxDestroy removes them, along with the mover handlers
 * that CacheComponents attaches. Each frame, OnyxUpdate ticks timers. Out of combat it counts down
 * the per-encounter timer, which ConsumeClassAbilityPoolPoints restarts and which ends in
 * ResetPerEncounter. Class data lives in m_allClassLevelData, which the level, subclass and health
 * methods all read. Power pools store points used per class and clamp them against a maximum taken
 * from a power-level table plus status effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Game.GameData;

using Onyx;

using Game.AI;
using Game.UI;

namespace Game
{
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		#region EventHandlers

		/// <summary>
		/// Only objects with an NPCAppearance react; their appearance is rebuilt after a game data
		/// reference is selected.
		/// </summary>
		public void OnGameDataReferenceSelected()
		{
			NPCAppearance appearance = GetComponent<NPCAppearance>();
			if (appearance)
			{
				appearance.Regenerate();
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Global abilities are added only when the character has no starting abilities.
			if (!m_hasStartingAbilities)
			{
				AddGlobalAbilities();
			}
			m_notifiedLevel = Level;
			// OnyxDestroy removes these three subscriptions with UnsubscribeSafe, so any
			// subscription added here needs a matching removal there.
			GameState.OnCombatStart.Subscribe(HandleOnCombatStart);
			GameState.OnCombatEnd.Subscribe(HandleOnCombatEnd);
			GameState.OnLevelScalingChanged.Subscribe(OnLevelScalingChanged);
			// Only the player character's own stats listen to OnLevelUp. OnyxDestroy runs the same
			// null-checked test before removing the handler.
			if (GameState.PlayerCharacter != null)
			{
				if (GameState.PlayerCharacter.Stats != null)
				{
					if (GameState.PlayerCharacter.Stats == this)
					{
						OnLevelUp += OnPlayerLeveledUp;
					}
				}
			}
			if (m_equipment)
			{
				m_equipment.OnEquipmentChanged += HandleOnEquipmentChanged;
			}
			HandleAttackMeleeAttachment(false);
			// Blood data comes from the creature type when one is set, otherwise from the global
			// kith blood. Each non-empty pierce, crush and slash effect name is then passed to
			// ResourceManager, and the returned prefab is discarded.
			BloodGameData bloodData = null;
			if (!DataObject.IsNullOrEmpty(CharacterStatsData.CreatureTypeGD))
			{
				bloodData = CharacterStatsData.CreatureTypeGD.BloodData;
			}
			else
			{
				bloodData = GlobalReferencesGameData.Instance.KithBlood;
			}
			if (!string.IsNullOrEmpty(bloodData.PierceEffect))
			{
				ResourceManager.GetEffectsPrefab(bloodData.PierceEffect, bloodData);
			}
			if (!string.IsNullOrEmpty(bloodData.CrushEffect))
			{
				ResourceManager.GetEffectsPrefab(bloodData.CrushEffect, bloodData);
			}
			if (!string.IsNullOrEmpty(bloodData.SlashEffect))
			{
				ResourceManager.GetEffectsPrefab(bloodData.SlashEffect, bloodData);
			}
			// The start event fires before m_initialized is set, so listeners still see it as
			// false.
			if (OnCharacterStatsStart != null)
			{
				OnCharacterStatsStart(this, null);
			}
			m_initialized = true;
		}

		protected override void OnyxEnable()
		{
			if (Speaker != null)
			{
				// The object is taken out of the speaker cache under its speaker ID and then added
				// back. OnyxDisable only removes it.
				string speakerId = Speaker.ID.ToString();
				ConversationManager.RemoveObjectFromActiveSpeakerGuidCache(speakerId, gameObject);
				ConversationManager.AddObjectToActiveSpeakerGuidCache(speakerId, gameObject);
			}
			base.OnyxEnable();
		}

		protected override void OnyxDisable()
		{
			if (Speaker != null)
			{
				string speakerId = Speaker.ID.ToString();
				ConversationManager.RemoveObjectFromActiveSpeakerGuidCache(speakerId, gameObject);
			}
			base.OnyxDisable();
		}

		public override void CacheComponents()
		{
			base.CacheComponents();
			// Handlers are first removed from the previously cached mover, so calling this again
			// does not leave them on an old mover or subscribe them twice.
			if (m_mover)
			{
				m_mover.OnMovementStarted.Unsubscribe(HandleStartsMoving);
				m_mover.OnMovementStopped.Unsubscribe(HandleStopsMoving);
			}
			m_mover = GetComponent<Mover>();
			m_equipment = GetComponent<Equipment>();
			m_scaledContent = GetComponent<ScaledContent>();
			m_aiController = GetComponent<AIController>();
			m_health = GetComponent<Health>();
			m_partyMember = GetComponent<PartyMember>();
			// Party membership depends only on whether a PartyMember component is present.
			IsPartyMember = m_partyMember != null;
			if (m_mover)
			{
				m_mover.OnMovementStarted.Subscribe(HandleStartsMoving);
				m_mover.OnMovementStopped.Subscribe(HandleStopsMoving);
				// The matching handler is called at once, so the moving state follows the mover's
				// current state instead of waiting for the next start or stop event.
				if (m_mover.IsMoving)
				{
					HandleStartsMoving(m_mover);
				}
				else
				{
					HandleStopsMoving(m_mover);
				}
			}
		}

		protected override void OnyxDestroy()
		{
			// Clears abilities and talents, then removes the subscriptions made in OnyxStart and
			// CacheComponents, plus the status-effect handler.
			if (this.AbilityList)
			{
				this.AbilityList.Clear();
			}
			m_talents.Clear();
			OnyxEventUtility.UnsubscribeSafe(GameState.OnCombatStart, HandleOnCombatStart);
			OnyxEventUtility.UnsubscribeSafe(GameState.OnCombatEnd, HandleOnCombatEnd);
			OnyxEventUtility.UnsubscribeSafe(GameState.OnLevelScalingChanged, OnLevelScalingChanged);
			if (GameState.PlayerCharacter != null)
			{
				if (GameState.PlayerCharacter.Stats != null)
				{
					if (GameState.PlayerCharacter.Stats == this)
					{
						OnLevelUp -= OnPlayerLeveledUp;
					}
				}
			}
			if ((m_mover) != null)
			{
				OnyxEventUtility.UnsubscribeSafe(m_mover.OnMovementStarted, HandleStartsMoving);
				OnyxEventUtility.UnsubscribeSafe(m_mover.OnMovementStopped, HandleStopsMoving);
			}
			if ((m_statusEffectManager) != null)
			{
				OnyxEventUtility.UnsubscribeSafe(m_statusEffectManager.OnStatusEffectsChanged, HandleStatusEffectsChanged);
			}
			base.OnyxDestroy();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			UpdateDetection();
			TrapCooldownTimerUpdate(Time.deltaTime);
			// These three timers count down only while non-negative, so they stop just below zero;
			// for example, 0.01 minus a 0.016 frame leaves -0.006, and the timer stops there.
			if (m_weaponSwitchingTimer >= 0f)
			{
				m_weaponSwitchingTimer -= Time.deltaTime;
			}
			if (m_interruptTimer >= 0f)
			{
				m_interruptTimer -= Time.deltaTime;
			}
			if (m_invisibleLingerDuration >= 0f)
			{
				m_invisibleLingerDuration -= Time.deltaTime;
			}
			// The grimoire cooldown is clamped so it rests at exactly zero.
			if (CurrentGrimoireCooldown > 0f)
			{
				CurrentGrimoireCooldown -= Time.deltaTime;
				if (CurrentGrimoireCooldown < 0f)
				{
					CurrentGrimoireCooldown = 0f;
				}
			}
			// Out of combat, the per-encounter timer pauses while the AI's current state is an
			// AttackIntroState with time left. That state is only read when the AI has behaviors
			// and the character is neither dead nor unconscious. When the timer reaches zero,
			// ResetPerEncounter sets it to 0, which stops this branch.
			if (!GameState.InCombat && m_perEncounterResetTimer > 0f)
			{
				AttackIntroState attackIntroState = null;
				if (m_aiController != null && m_aiController.BehaviorStack.BehaviorCount > 0 && !m_health.IsDeadOrUnconscious)
				{
					attackIntroState = (m_aiController.BehaviorStack.CurrentBehavior.CurrentState as AttackIntroState);
				}
				if (attackIntroState == null || attackIntroState.GetRemainingTime() <= 0f)
				{
					m_perEncounterResetTimer -= Time.deltaTime;
					if (m_perEncounterResetTimer <= 0f)
					{
						ResetPerEncounter();
					}
				}
			}
			UpdateRecovery();
			// Out of combat, for party members with a level-up available and no UI window open,
			// the effect plays once real time reaches m_notifyLevelUpAt.
			if (!GameState.InCombat && IsPartyMember && Time.realtimeSinceStartup >= m_notifyLevelUpAt && LevelUpAvailable() && !SingletonBehavior<UIWindowManager>.Instance.AnyWindowShowing())
			{
				PlayLevelUpEffect();
			}
			// The flag is static, so the first character to update while no interstitial is active
			// and nothing is loading handles fatigue sounds for the whole party, then clears it
			// for everyone.
			if (s_PlayFatigueSoundWhenNotLoading && UISingletonHudWindow<UIInterstitialManager>.Instance != null && !UISingletonHudWindow<UIInterstitialManager>.Instance.WindowActive() && !GameState.IsLoading)
			{
				IEnumerable<PartyMember> activeMembers = SingletonBehavior<PartyManager>.Instance.GetActivePrimaryPartyMembers();
				if (activeMembers != null)
				{
					CharacterStats memberStats = null;
					List<PartyMember> fatiguedMembers = new List<PartyMember>();
					using (IEnumerator<PartyMember> enumerator = activeMembers.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							PartyMember p = enumerator.Current;
							if (p == null)
							{
								continue;
							}
							memberStats = p.GetComponent<CharacterStats>();
							if (memberStats != null && memberStats.GetFatigueLevel() != FatigueLevel.None)
							{
								fatiguedMembers.Add(p);
							}
						}
					}
					// Random fatigued members get a sound and are removed from the list. The
					// travel fatigue timer is re-read on each pass, so the loop stops once it is
					// above zero or the list is empty.
					while (fatiguedMembers.Count > 0 && AfflictionData.Instance.TravelFatigueSoundTimer <= 0f)
					{
						PartyMember fatiguedMember = OEIRandom.Element(fatiguedMembers);
						PlayPartyMemberFatigueSound(fatiguedMember);
						fatiguedMembers.Remove(fatiguedMember);
					}
					if (fatiguedMembers != null)
					{
						fatiguedMembers.Clear();
						fatiguedMembers = null;
					}
				}
				s_PlayFatigueSoundWhenNotLoading = false;
			}
			// The count is read once. Any modal ability whose group must be active is pushed onto
			// the AI modal stack, with activate effects hidden, if the group has no active modal,
			// nothing queued for that group, and the ability is ready.
			List<GenericAbility> abilities = AbilityList.Abilities;
			int abilityCount = abilities.Count;
			for (int i = 0; i < abilityCount; i++)
			{
				GenericAbility ability = abilities[i];
				GenericAbilityGameData abilityData = ability.GenericAbilityData;
				if (abilityData.IsModal)
				{
					ModalGroupGameData modalGroup = abilityData.ModalGroup;
					if (modalGroup.MustBeActive && GetActiveModal(modalGroup) == null && !m_aiController.ModalStack.IsAbilityQueued(modalGroup) && ability.Ready)
					{
						ability.HideActivateEffects();
						m_aiController.ModalStack.Push(ability);
					}
				}
			}
			// For the selected party member with a character under the cursor, the first flanking
			// ability able to sneak attack that character with the primary attack upgrades a plain
			// Attack cursor to AttackAdvantage. The player character flag is set even when the
			// cursor is of another type.
			if (IsPartyMember && GameCursor.CharacterUnderCursor && m_equipment && SingletonBehavior<PartyManager>.Instance.IsSelectedPartyMember(m_partyMember))
			{
				for (int j = 0; j < abilityCount; j++)
				{
					FlankingAbility flankingAbility = abilities[j] as FlankingAbility;
					if (flankingAbility != null && flankingAbility.CanSneakAttackEnemy(GameCursor.CharacterUnderCursor, m_equipment.PrimaryAttack))
					{
						if (GameCursor.DesiredCursor == GameCursor.CursorType.Attack)
						{
							GameCursor.DesiredCursor = GameCursor.CursorType.AttackAdvantage;
						}
						GameState.PlayerCharacter.WantsAttackAdvantageCursor = true;
						break;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// A creature type takes precedence over classes. Otherwise base and per-level health are
		/// averaged over the class count; with no classes, both stay 0. For example, classes with
		/// 40 and 30 base and 10 and 12 per level give 35 and 11, so at Level 5 the value is 35 + 4
		/// × 11 = 79 before difficulty.
		/// </summary>
		private void RecalculateBaseMaxHealthFromClass(StatBreakdown breakdown = null)
		{
			m_baseMaxHealthFromClassDirty = false;
			float baseMaxHealth = 0f;
			float healthPerLevel = 0f;
			int classCount = IHasCharacterClassesUtility.GetClassCount(this);
			if (!DataObject.IsNullOrEmpty(CreatureType))
			{
				baseMaxHealth = CreatureType.BaseStats.MaxHealth;
				healthPerLevel = CreatureType.BaseStats.HealthPerLevel;
			}
			else if (classCount == 0)
			{
				baseMaxHealth = 0f;
				healthPerLevel = 0f;
			}
			else
			{
				foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> cc in GetAllClassLevelData())
				{
					CharacterClassGameData characterClass = cc.Key;
					if (!DataObject.IsNullOrEmpty(characterClass) && cc.Value.HasClass())
					{
						baseMaxHealth += characterClass.BaseStats.MaxHealth;
						healthPerLevel += characterClass.BaseStats.HealthPerLevel;
					}
				}
				baseMaxHealth /= classCount;
				healthPerLevel /= classCount;
			}
			if (breakdown != null)
			{
				// When a class title string ID exists, the breakdown labels the base value with
				// the class title.
				if (IHasCharacterClassesUtility.GetClassTitleStringID(this) >= 0)
				{
					breakdown.OverrideBaseValueString = CharacterClassTitle;
				}
			}
			m_baseMaxHealthFromClass = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, baseMaxHealth);
			// The per-level bonus uses Level - 1, so a level-1 character gets base health only.
			m_baseMaxHealthFromClass.Add(StatBreakdown.AddAdditiveBonus(breakdown, (float)(Level - 1) * healthPerLevel, StringTableType.Gui, 373, StatBreakdown.AdditiveStage.AddPreMultiply), StatBreakdown.AdditiveStage.AddPreMultiply);
		}

		protected float GetBaseMaxHealth(StatBreakdown breakdown = null)
		{
			// Passing a breakdown forces a recalculation so the breakdown gets filled in.
			// Otherwise the cached class value is reused until it is marked dirty.
			if (m_baseMaxHealthFromClassDirty || breakdown != null)
			{
				RecalculateBaseMaxHealthFromClass(breakdown);
			}
			AdjustedValue maxHealth = m_baseMaxHealthFromClass;
			maxHealth.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStatsUtility.GetDifficultyHealthMult(IsPartyMember), GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));
			// After the difficulty multiplier, which depends on party membership, the result never
			// drops below 1.
			return Mathf.Max(1f, (float)maxHealth);
		}

		public int GetPowerPointsUsed(CharacterClassGameData characterClass)
		{
			int pointsUsed = 0;
			// A class with no entry counts as 0 points used.
			m_classAbilityPoolPointsUsed.TryGetValue(characterClass, out pointsUsed);
			return pointsUsed;
		}

		public void ConsumeClassAbilityPoolPoints(CharacterClassGameData characterClass, int numPoints)
		{
			// Spending is negative adding. It also restarts the per-encounter timer at
			// PostCombatRefreshTime, which OnyxUpdate counts down out of combat.
			AddClassAbilityPoolPoints(characterClass, -numPoints);
			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
		}

		public void AddClassAbilityPoolPoints(CharacterClassGameData characterClass, int numPoints)
		{
			int pointsUsed = 0;
			if (m_classAbilityPoolPointsUsed.TryGetValue(characterClass, out pointsUsed))
			{
				// The dictionary holds points used, so adding points subtracts from it, clamped to
				// 0 through the maximum. With 3 used and a maximum of 5, adding 2 leaves 1, and
				// consuming 4 gives 7, clamped to 5.
				m_classAbilityPoolPointsUsed[characterClass] = Mathf.Clamp(pointsUsed - numPoints, 0, Mathf.Min(new int[1] { GetMaxPowerPoolPoints(characterClass) }));
				OnPowerPoolChanged.Trigger(characterClass);
			}
			else
			{
				// A missing entry counts as 0 used, so adding points to a new class stores 0 and
				// consuming stores the amount, clamped.
				m_classAbilityPoolPointsUsed[characterClass] = Mathf.Clamp(-numPoints, 0, Mathf.Min(new int[1] { GetMaxPowerPoolPoints(characterClass) }));
				OnPowerPoolChanged.Trigger(characterClass);
			}
		}

		public int GetBaseMaxPowerPoolPoints(CharacterClassGameData characterClass)
		{
			int powerLevel = IHasCharacterClassesUtility.GetClassPowerLevel(this, characterClass);
			List<int> maxPowerPoolByPowerLevel = CharacterProgressionGameData.Instance.BaseMaxPowerPoolByPowerLevel;
			// The power level is clamped to the table's index range; power level 9 with 8 entries
			// reads index 7.
			return maxPowerPoolByPowerLevel[Mathf.Clamp(powerLevel, 0, maxPowerPoolByPowerLevel.Count - 1)];
		}

		public int GetMaxPowerPoolPoints(CharacterClassGameData characterClass, StatBreakdown breakdown = null)
		{
			int maxPoints = StatBreakdown.SetBaseValue(breakdown, GetBaseMaxPowerPoolPoints(characterClass));
			// AbilityPowerPoolMaximum status effects for this class are added to the table value
			// and truncated to an int.
			maxPoints += (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.AbilityPowerPoolMaximum, new StatusEffectQueryParams
			{
				Class = characterClass
			}, breakdown);
			return maxPoints;
		}

		public OnyxInt GetClassPowerPoolPointsAvailable(CharacterClassGameData characterClass)
		{
			// With resource limits ignored, availability is infinite regardless of points used.
			if (GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}
			int maxPoints = GetMaxPowerPoolPoints(characterClass);
			return (OnyxInt)(maxPoints - GetPowerPointsUsed(characterClass));
		}

		public void ResetClassAbilityPoolPoints()
		{
			m_classAbilityPoolPointsUsed.Clear();
			// The change event is raised once, with CharacterClassGameData.Empty as its class,
			// rather than once per class.
			OnPowerPoolChanged.Trigger(CharacterClassGameData.Empty);
		}

		public void ResetSpellCastCounts()
		{
			using (Dictionary<CharacterClassGameData, int[]>.Enumerator enumerator = m_spellCastCounts.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Each count is zeroed, and the event receives the 1-based position i + 1.
					for (int i = 0; i < enumerator.Current.Value.Length; i++)
					{
						enumerator.Current.Value[i] = 0;
						OnSpellcastsChanged.Trigger(enumerator.Current.Key, i + 1);
					}
				}
			}
		}

		public void ResetEmpower()
		{
			m_empowerUsedPerEncounterCount = 0;
		}

		public void ComsumeEmpowerPoint()
		{
			// ResetEmpower clears only the per-encounter count, not EmpowerPoints.
			EmpowerPoints--;
			m_empowerUsedPerEncounterCount++;
		}

		public void ResetPerEncounter()
		{
			GlobalGameSettingsGameData settings = GlobalGameSettingsGameData.Instance;
			// Power pool and spell counts reset only when the settings mark them per-encounter.
			// The empower count always resets, and zeroing the timer stops OnyxUpdate's countdown.
			if (settings.PowerPoolUsageType == ConsumableUsageType.PerEncounter)
			{
				ResetClassAbilityPoolPoints();
			}
			if (settings.SpellUsageType == ConsumableUsageType.PerEncounter)
			{
				ResetSpellCastCounts();
			}
			ResetEmpower();
			m_perEncounterResetTimer = 0f;
		}

		public void ClearClassLevelData()
		{
			// Entries are cleared but their keys stay, and the character level is then recomputed
			// from them.
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> data in m_allClassLevelData)
			{
				data.Value.Clear();
			}
			RecalculateCharacterLevel();
		}

		public Dictionary<CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData()
		{
			// Returns the live dictionary, so a caller that changes it changes this character's
			// class data.
			return m_allClassLevelData;
		}

		public IEnumerable<CharacterClassGameData> GetClassesByLevelDescending()
		{
			Dictionary<CharacterClassGameData, CharacterClassLevelData> classLevelData = m_allClassLevelData;
			// The query is lazy, so it reflects the dictionary at enumeration time. Classes
			// without HasClass are left out.
			return from kv in classLevelData
				where kv.Value.HasClass()
				orderby kv.Value.GetClassLevel() descending
				select kv.Key;
		}

		public void CopyClassLevelData(Dictionary<CharacterClassGameData, CharacterClassLevelData> classLevelData)
		{
			// The level is recalculated and the title string ID cached only after the copy,
			// because both read the new data.
			m_allClassLevelData.Clear();
			DictionaryHelper.DeepCopyTo(classLevelData, m_allClassLevelData);
			RecalculateCharacterLevel();
			m_classTitleStringID = IHasCharacterClassesUtility.GetClassTitleStringID(this);
		}

		public void CopyClassLevelData(CharacterStats stats)
		{
			CopyClassLevelData(stats.m_allClassLevelData);
		}

		public void SetClassData(CharacterClassGameData characterClass, CharacterSubClassGameData characterSubClass, int classLevel)
		{
			// SetSubclass does nothing when the class has no entry, while SetClassLevel still
			// runs.
			SetSubclass(characterClass, characterSubClass);
			SetClassLevel(characterClass, classLevel);
		}

		public void SetSubclass(CharacterClassGameData characterClass, CharacterSubClassGameData characterSubClass)
		{
			CharacterClassLevelData classLevelData = null;
			if (m_allClassLevelData.TryGetValue(characterClass, out classLevelData))
			{
				classLevelData.CharacterSubClass = characterSubClass;
			}
		}

		public void DownlevelCharacter(int level)
		{
			// This only lowers the level. Every class drops to 1 and Experience is set to the
			// amount for the target; for example, Level 8 to 5 leaves classes at 1 with level-5
			// experience. Abilities, skills (when mutable), level-1 abilities and temporary
			// abilities are then rebuilt or cleared.
			if (level >= Level)
			{
				return;
			}
			SetCharacterLevel(1);
			Experience = CharacterStatsUtility.ExperienceNeededForLevel(level);
			ClearAllAbilities(true);
			CharacterStatsMutable mutableStats = this as CharacterStatsMutable;
			if (mutableStats != null)
			{
				mutableStats.ResetAllSkills();
			}
			RefreshLevel1Abilities();
			this.AbilityList.RemoveTemporaryAbilities();
		}

		private bool BackOutMostRecentAbility(List<ClassProgressionTableGameData> progressionTables)
		{
			return false;
		}

		public void SetCharacterLevel(int level)
		{
			// Every class that has HasClass gets the same level; entries without a class are
			// skipped.
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> pair in m_allClassLevelData)
			{
				if (!pair.Value.HasClass())
				{
					continue;
				}
				SetClassLevel(pair.Key, level);
			}
		}

		public void SetClassLevel(CharacterClassGameData characterClass, int level)
		{
			int currentLevel = GetClassLevel(characterClass);
			if (level > currentLevel)
			{
				// The level moves one step at a time, so per-level work runs at each step. Going
				// from 2 to 5 calls IncrementClassLevel three times, from 5 to 2
				// DecrementClassLevel three times, and an equal level does nothing.
				for (int i = currentLevel; i < level; i++)
				{
					IncrementClassLevel(characterClass);
				}
				return;
			}
			if (level >= currentLevel)
			{
				return;
			}
			for (int classLevel = currentLevel; classLevel > level; classLevel--)
			{
				DecrementClassLevel(characterClass);
			}
		}

		public bool HasSubClass(CharacterSubClassGameData characterSubClass)
		{
			using (Dictionary<CharacterClassGameData, CharacterClassLevelData>.Enumerator enumerator = m_allClassLevelData.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<CharacterClassGameData, CharacterClassLevelData> pair = enumerator.Current;
					// A matching subclass counts only when its entry also has the class.
					if (pair.Value.CharacterSubClass != characterSubClass)
					{
						continue;
					}
					if (enumerator.Current.Value.HasClass())
					{
						return true;
					}
				}
			}
			return false;
		}

		public int GetClassLevel(CharacterClassGameData characterClass)
		{
			CharacterClassLevelData classLevelData = null;
			if (m_allClassLevelData.TryGetValue(characterClass, out classLevelData))
			{
				return classLevelData.GetClassLevel();
			}
			return 0;
		}

		public int GetStatusEffectPowerLevelBonuses()
		{
			// Sums PowerLevel status effects with no class or keyword filter.
			return (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.PowerLevel, (StatBreakdown)null);
		}

		public int GetRelatedPowerLevel(AttackBase attack, bool empowered = false)
		{
			// The triggering ability takes precedence over the ability origin, and the attack's
			// own Empowered and ShapeAdjust are passed on.
			if (attack != null)
			{
				if (attack.TriggeringAbility != null)
				{
					return GetRelatedPowerLevel(attack.TriggeringAbility, attack.Empowered, attack.ShapeAdjust);
				}
				if (attack.AbilityOrigin != null)
				{
					return GetRelatedPowerLevel(attack.AbilityOrigin, attack.Empowered, attack.ShapeAdjust);
				}
			}
			return 0;
		}

		public int GetRelatedPowerLevel(GenericAbility ability, bool empowered = false, float shapeAdjust = 1f)
		{
			if (ability != null)
			{
				return GetRelatedPowerLevel(ability.GenericAbilityData, empowered, shapeAdjust);
			}
			return 0;
		}

		public int GetRelatedPowerLevel(GenericAbilityGameData ability, bool empowered, float shapeAdjust = 1f)
		{
			if (ability != null)
			{
				int powerLevel = 0;
				// Never scaling returns 0 with no bonuses. PerCharacter uses the class power
				// level, and for classless abilities at 0 it falls back to the progression power
				// level for Level. Other types start from 0. Class and keyword PowerLevel effects,
				// the empower bonus and the spell-shaping bonus are then added.
				if (ability.PowerLevelScaling.ScalingType == ScalingType.Never)
				{
					return powerLevel;
				}
				if (ability.PowerLevelScaling.ScalingType == ScalingType.PerCharacter)
				{
					powerLevel = IHasCharacterClassesUtility.GetClassPowerLevel(this, ability.AbilityClass);
					if (DataObject.IsNullOrEmpty(ability.AbilityClass) && powerLevel == 0)
					{
						powerLevel = CharacterProgressionGameData.Instance.GetClassPowerLevel(false, Level);
					}
				}
				powerLevel += (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.PowerLevel, new StatusEffectQueryParams
				{
					Class = ability.AbilityClass,
					KeywordSource = ability
				}, (StatBreakdown)null);
				if (empowered)
				{
					powerLevel += GlobalGameSettingsGameData.Instance.CombatSettingsComponent.EmpowerLevelBonus;
				}
				powerLevel += AttackUtils.GetPowerLevelBonusFromSpellShaping(shapeAdjust);
				return powerLevel;
			}
			return 0;
		}

		public AdjustedValue AdjustDuration(AdjustedValue duration, StatBreakdown breakdown = null)
		{
			// The breakdown labels this multiplier with the Intellect attribute.
			return duration.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatEffectDurationMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Intellect)));
		}

		public AdjustedValue AdjustDuration(AdjustedValue duration, AttackBase attack, StatBreakdown breakdown = null)
		{
			return AdjustDuration(duration, (attack == null) ? null : attack.AbilityOrigin, breakdown);
		}

		public AdjustedValue AdjustDuration(AdjustedValue duration, GenericAbility ability, StatBreakdown breakdown = null)
		{
			// Abilities that come from a consumable keep their base duration; a null ability still
			// gets the multiplier.
			if (ability == null || ability.ConsumableOrigin == null)
			{
				return AdjustDuration(duration, breakdown);
			}
			return duration;
		}

		public AdjustedValue AdjustDurationWithAdditionalEffect(AdjustedValue duration, StatusEffectType statusEffectType, StatBreakdown breakdown = null)
		{
			// The duration multiplier is applied first, then the given status effect's value.
			return AdjustDuration(duration, breakdown).Multiply(StatusEffectManager.CalculateValueForStat(statusEffectType, breakdown));
		}

		public AdjustedValue AdjustEffectRadius(AdjustedValue radius, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			// Multipliers act on area, so radius changes by their square root: radius 2 gives area
			// 4, times 1.44 gives 5.76, which returns radius 2.4.
			float areaValue = (float)(radius * (float)radius);
			AdjustedValue area = (AdjustedValue)areaValue;
			area = AdjustEffectArea(area, attack, attackData, breakdown);
			return (AdjustedValue)Mathf.Sqrt((float)area);
		}

		public AdjustedValue AdjustEffectArea(AdjustedValue area, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			// Consumable-origin attacks skip the stat area multiplier but still get AoEMult status
			// effects.
			if (attack == null || attack.AbilityOrigin == null || attack.AbilityOrigin.ConsumableOrigin == null)
			{
				area.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatEffectAreaMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Intellect)));
			}
			area.Multiply(StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AoEMult, attackData, breakdown));
			return area;
		}

		public void LockEquipment()
		{
			// The lock is a counter, so each LockEquipment needs its own UnlockEquipment.
			// Unlocking never goes below zero.
			m_EquipmentLock++;
		}

		public void UnlockEquipment()
		{
			if (m_EquipmentLock > 0)
			{
				m_EquipmentLock--;
			}
		}
	}
}
