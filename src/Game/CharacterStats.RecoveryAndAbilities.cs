/*
 * Extends the character stats component with recovery, interrupt handling, unarmed attacks,
 * ability and talent bookkeeping, ability-use history, rest handling, combat event relays and
 * defense reveals. Interrupt pushes recovery time through StartRecovery and
 * AdjustRemainingRecovery, which share RecoveryTimer and m_totalRecoveryTime. The progression
 * refresh runs ClearAllProgressionAbilitiesAndTalents, then AddGlobalAbilities, then
 * AddNewAutoGrants, then RefreshLevel1Abilities on respec. Proficiency add and remove share
 * m_activeProficiencyAbilities, which holds the data of abilities whose active or queued state
 * should come back when they are re-added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Onyx;
using Game;
using Game.GameData;
using Game.UI;

namespace Game
{
	/// <summary>
	/// Manages the attributes, level, and other misc stats associated with a character.
	/// </summary>
	public partial class CharacterStats : OnyxBehavior, Onyx.IPersistentData, Onyx.IPersistentDataJson,
		IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		/// <summary>
		/// Builds a standalone snapshot of level, class levels, identity data, base attributes,
		/// skill totals and known unlockables, with the class level data deep-copied into the new
		/// object.
		/// </summary>
		public CharacterStats.CoreData GetCopyOfCoreData()
		{
			CharacterStats.CoreData copy = new CharacterStats.CoreData();
			copy.CharacterLevel = Level;
			m_allClassLevelData.DeepCopyTo(copy.AllClassLevelData);
			copy.Gender = CustomGameDataLookup.GetGenderDataObject(Gender);
			copy.Race = RaceData;
			copy.Subrace = SubraceData;
			copy.Culture = Culture;
			copy.Speaker = Speaker;
			copy.Background = Background;

			copy.IsPlayerCharacter = GetComponent<Player>() != null;
			// A hired adventurer is any non-player character without a CompanionInstanceID
			// component.
			copy.IsHiredAdventurer = !copy.IsPlayerCharacter && GetComponent<CompanionInstanceID>() == null;
			copy.IsPartyMember = GetComponent<PartyMember>() != null;

			// generic to copy data
			copy.BaseAttributes[(int)AttributeType.Dexterity] = BaseDexterity;
			copy.BaseAttributes[(int)AttributeType.Might] = BaseMight;
			copy.BaseAttributes[(int)AttributeType.Resolve] = BaseResolve;
			copy.BaseAttributes[(int)AttributeType.Intellect] = BaseIntellect;
			copy.BaseAttributes[(int)AttributeType.Perception] = BasePerception;
			copy.BaseAttributes[(int)AttributeType.Constitution] = BaseConstitution;

			// skills
			IList<SkillGameData> skills = CustomGameDataLookup.GetAllSkills();
			for (int i = 0; i < skills.Count; ++i)
			{
				SkillGameData skillData = skills[i];
				// Each stored skill value is the base level plus the class and background bonus,
				// so a base of 2 with a bonus of 1 is stored as 3.
				int totalValue = GetBaseSkillLevel(skillData, null) + GetClassBackgroundSkillBonus(skillData, null);
				copy.SkillValues.Add(skillData, totalValue);
			}

			// add the permanently held abilities
			foreach (GenericAbility ability in AbilityList.Abilities)
			if (AbilityList.HasAbilityPermanently(ability.GenericAbilityData))
			{
				copy.KnownUnlockables.Add(ability.GenericAbilityData);
			}
			// Talents, known chanter phrases and animal companion abilities go into the same
			// KnownUnlockables collection as the permanent abilities.
			copy.KnownUnlockables.AddRange(m_talents);
			ChanterTrait chanterTrait = AbilityList.FindAbilityByType<ChanterTrait>();
			if (chanterTrait != null)
			{
				foreach (PhraseGameData phrase in chanterTrait.GetKnownPhrases())
				{
					copy.KnownUnlockables.Add(phrase);
				}
			}

			var animalCompanionManager = ComponentUtils.GetComponent<AnimalCompanionManager>(gameObject);
			if (animalCompanionManager)
			{
				foreach (var animalCompanionAbility in animalCompanionManager.Abilities)
				{
					copy.KnownUnlockables.Add(animalCompanionAbility);
				}
			}

			copy.CharacterStatsData = CharacterStatsData;
			return copy;
		}
		
		#region Attacking
		#region Recovery
		/// <summary>
		/// Adjusts recovery timer to base time and sets the attack the character is recovering from.
		/// </summary>
		public void StartRecovery(AttackBase attack, float time)
		{
			// Sets the remaining timer and the total it started from; AdjustRemainingRecovery
			// later caps against that total.
			RecoveryTimer = time;
			
			m_totalRecoveryTime = time;

			// A null attack marks recovery that came from an interrupt rather than from an attack.
			m_recoveringFromAttack = attack;
		}

		public void AdjustRemainingRecovery(float newRecoveryTime)
		{
			// Remaining recovery can never exceed twice the total recovery time: with a total of 2
			// and a requested 5, the timer becomes 4.
			RecoveryTimer = Mathf.Min(m_totalRecoveryTime * 2, newRecoveryTime);
		}

		/// <summary>
		/// Returns true only when the interrupt takes effect, after recovery time, AI cancellation,
		/// combat log and attacker event have been handled; it returns false early for negated
		/// damage, a PreventInterrupts effect or a successful concentration check.
		/// </summary>
		public bool Interrupt(DamageInfo damageInfo, HitReactType interruptType, 
			StatusEffectType statusEffectType = StatusEffectType.None)
		{
			if (damageInfo != null && damageInfo.NegateEffects)
			{
				return false;
			}

			//check status effects to see if any prevent interrupts
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.PreventInterrupts))
			{
				return false;
			}

			if (IsPartyMember)
			{
				TutorialManager.STriggerTutorialsOfType(Game.GameData.TutorialEventType.PartyMemberInterrupted);
			}

			// If concentration is expended the interrupt is absorbed: a combat log line is written
			// when there is damage info, and no recovery is added.
			if (ExpendConcentration())
			{
				if (damageInfo != null)
				{
					Console.AddBatchedMessage(
						Console.Format(
							GuiStringTable.GetTextWithLinks(2848), 
							CharacterStatsUtility.NameColored(this),
							CharacterStatsUtility.NameColored(damageInfo.Attacker)
					    ), 
						gameObject, 
						AttackBase.GetMessageColor(damageInfo.Attacker.GetComponent<Faction>(), GetComponent<Faction>()),
						damageInfo.Attack
					);
				}

				return false;
			}

			// The base interrupt recovery is scaled by the difficulty multiplier before use, so a
			// base of 1.0 with a multiplier of 1.5 gives 1.5.
			AdjustedValue interruptRecoveryTime = GlobalGameSettingsGameData.Instance.InterruptRecoveryTime;
			interruptRecoveryTime.Multiply(DifficultyRecoveryTimeMult);

			// Interrupts that land while m_interruptTimer is still positive add only the
			// difference: with a full time of 1.5 and 0.5 left on m_interruptTimer, only 1.0 is
			// added and m_interruptTimer resets to 1.5.
			if (m_interruptTimer <= 0)
			{
				m_interruptTimer = interruptRecoveryTime;
			}
			else
			{
				float tempTimer = interruptRecoveryTime;
				interruptRecoveryTime = Mathf.Max(0, interruptRecoveryTime - m_interruptTimer);
				m_interruptTimer = tempTimer;
			}

			// An ongoing recovery is extended, subject to the twice-total cap: a total of 2, 1.5
			// remaining and 1.5 added gives min(4, 3) = 3.
			if (RecoveryTimer > 0)
			{
				AdjustRemainingRecovery(RecoveryTimer + interruptRecoveryTime);
			}
			else
			{
				// With no recovery running, a new one starts with no attack attached.
				StartRecovery(null, interruptRecoveryTime);
			}

			//fire interrupt log entry
			string forceName = string.Empty;
			bool isReactingToAction = false;
			// Before cancelling, the name of the current ability or, failing that, the current
			// attack is captured for the log line.
			if (m_aiController != null)
			{
                m_aiController.CancelAllThreatsAndDelayReengagement();

				if (m_aiController.GetCurrentAbility() != null)
				{
					isReactingToAction = true;
					forceName = m_aiController.GetCurrentAbility().GetName();
				}
				else if (m_aiController.GetCurrentAttack() != null)
				{
					isReactingToAction = true;
					forceName = m_aiController.GetCurrentAttack().GetName();
				}


				// The lost-action notice and the party sound play only when an action was actually
				// cancelled.
				if (m_aiController.CancelAndLoseCurrentAction())
				{
					UIPopcornTextManager.ShowNotice(
						GuiStringTable.GetText(2937),
						gameObject,
						1.0f);

					if (IsPartyMember)
					{
						UIAudioManager.Instance.Play(UIAudioEventType.ActionInterrupted);
					}
				}
				m_aiController.NotifyHitReact(interruptType);
			}

			if (damageInfo != null)
			{
				string buffDebuff = string.Empty;
				string reason = string.Empty;
				if (isReactingToAction)
				{
					buffDebuff = GuiStringTable.Format(1731, forceName);
				}

				// When a status effect type is given, the reason shown is a matching effect on the
				// attacker; otherwise, or when none is found, it falls back to the damage info
				// name.
				if (statusEffectType != StatusEffectType.None)
				{
					StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Attacker);
					if (statusEffectManager != null)
					{
						StatusEffectInstance statusEffect =
							statusEffectManager.GetRandomEffectWithStatMod(statusEffectType, damageInfo);
						if (statusEffect != null)
						{
							reason = statusEffect.GetName();
						}
					}
				}

				if (string.IsNullOrEmpty(reason))
				{
					reason = damageInfo.GetName();
				}

				Console.AddBatchedMessage(
					Console.Format(
						GuiStringTable.GetTextWithLinks(3236), 
						CharacterStatsUtility.NameColored(this),
						CharacterStatsUtility.NameColored(damageInfo.Attacker), 
						buffDebuff,
						GuiStringTable.Format(1731, reason)
				    ), 
					gameObject, 
					AttackBase.GetMessageColor(damageInfo.Attacker.GetComponent<Faction>(), GetComponent<Faction>()),
					damageInfo.Attack
				);
			}
			
			// The attacker's OnSuccessfulInterrupt event fires only when the interrupt broke an
			// ability or attack in progress.
			if (isReactingToAction && damageInfo != null && damageInfo.Attacker != null)
			{
				damageInfo.Attacker.GetComponent<CharacterStats>().OnSuccessfulInterrupt.Trigger(damageInfo.Attacker, damageInfo);
			}

			return true;
		}
		#endregion
		#region Unarmed Attack Attachment
		/// <summary>
		/// Allocates primary and secondary unarmed attacks for characters with race data, skipping
		/// pets, and picks the monk attack when the character has the improved unarmed class or the
		/// monastic ability.
		/// </summary>
		public void HandleAttackMeleeAttachment(bool removeExisting)
		{
			if (!DataObject.IsNullOrEmpty(RaceData))
			{
				if (m_aiController && m_aiController.IsPet)
				{
					return;
				}

				AttackBaseGameData generic = null;
				if (IHasCharacterClassesUtility.HasClass(this, CharacterClassGameData.ImprovedUnarmedAttackLambda) ||
				    HasAbility(GlobalReferencesGameData.Instance.MonasticUnarmedAbility))
				{
					generic = GlobalReferencesGameData.Instance.MonkUnarmedAttack;
				}
				else
				{
					generic = GlobalReferencesGameData.Instance.NormalUnarmedAttack;
				}

				// Existing unarmed attacks are kept unless removeExisting is true, so a class or
				// ability change needs a call with true to swap the attack type.
				if (m_primaryUnarmedAttack == null || removeExisting)
				{
					m_primaryUnarmedAttack = AttackManager.AllocateAttack(generic, gameObject);
				}

				if (m_secondaryUnarmedAttack == null || removeExisting)
				{
					m_secondaryUnarmedAttack = AttackManager.AllocateAttack(generic, gameObject);
				}
				UpdateUnarmedProficiency();
			}
		}
		#endregion
		#endregion

		#region Abilities
		public bool HasAbility(GenericAbilityGameData abilityData)
		{
			return AbilityList.HasAbility(abilityData);
		}
		
		public bool HasTalent(GenericTalentGameData talentData)
		{
			// Checks membership in m_talents only; talents live apart from AbilityList.
			return m_talents.Contains(talentData);
		}

		/// <summary>
		/// Removes progression talents and abilities that come from the class tables of classes the
		/// character has, for example before a respec or a progression refresh.
		/// </summary>
		public void ClearAllProgressionAbilitiesAndTalents(bool respec)
		{
			List<BaseProgressionTableGameData> classProgressionTables = new List<BaseProgressionTableGameData>();
			
			var classGameDatas = CustomGameDataLookup.GetAllClasses();
			foreach (var kvp in classGameDatas)
			{
				if (this.HasClass(kvp))
				{
					BaseProgressionTableGameData classProgressionTable =
						ProgressionTableManagerGameData.Instance.GetClassProgressionTable(kvp);
					if (!DataObject.IsNullOrEmpty(classProgressionTable))
					{
						classProgressionTables.Add(classProgressionTable);
					}
				}
			}

			// Strip Talents
			for (int i = m_talents.Count - 1; i >= 0; --i)
			{
				for (int j = 0; j < classProgressionTables.Count; ++j)
				{
					if (classProgressionTables[j].HasAbility(m_talents[i]))
					{
						RemoveTalent(m_talents[i]);
						break;
					}
				}
			}

			classProgressionTables.Add(ProgressionTableManagerGameData.Instance.ProficienciesProgressionTable);

			var animalCompanionMgr = GetComponent<AnimalCompanionManager>();
			if (animalCompanionMgr)
			{
				animalCompanionMgr.ClearAllProgressionAbilities();
			}

			// Strip Abilities
			for (int i = AbilityList.Abilities.Count - 1; i >= 0; --i)
			{
				// Clamps the index in case an earlier removal shrank the list by more than one
				// entry.
				i = Mathf.Min(i, AbilityList.Abilities.Count - 1);
				GenericAbility ability = AbilityList.Abilities[i];

				// Only abilities with Progression as their source are candidates; racial,
				// equipment and other sources are left alone.
				if (ability.Source != AbilitySource.Progression)
				{
					continue;
				}

				// First, make sure Chants are removed (they cannot be associated to any tables)
				if (ability is Chant)
				{
					AbilityList.Remove(ability);
					continue;
				}

				// Known phrases are cleared even when the trait itself is kept by the respec rule
				// below.
				if (ability is ChanterTrait)
				{
					ChanterTrait chanterTrait = ability as ChanterTrait;

					chanterTrait.ClearKnownPhrases(respec);
				}

				// On respec, abilities marked as added at level 1 by RefreshLevel1Abilities are
				// kept.
				if (respec && ability.m_characterLevelAdded == 1)
				{
					continue;
				}

				for (int j = 0; j < classProgressionTables.Count; ++j)
				{
					if (classProgressionTables[j].HasAbility(ability))
					{
						AbilityList.Remove(ability);
						break;
					}
				}
			}

			// Unarmed attacks are reallocated because the monk or normal choice depends on classes
			// and abilities that may just have been removed.
			HandleAttackMeleeAttachment(true);

			m_activeProficiencyAbilities.Clear();
		}
		
		/// <summary>
		/// Wipes every ability, the modal stack and all talents; level-1 choices survive only on
		/// respec so RefreshLevel1Abilities can restore them.
		/// </summary>
		public void ClearAllAbilities(bool respec)
		{
			if (m_aiController)
			{
				m_aiController.ModalStack.Clear();
			}

			AbilityList.Clear();

			if (!respec)
			{
				AbilityList.AbilitiesLevel1.Clear();
			}
			m_talents.Clear();
			// Clearing this flag records that starting abilities must be re-added;
			// AddGlobalAbilities sets it again.
			m_hasStartingAbilities = false;
		}

		/// <summary>
		/// Order matters: progression content is cleared first, global and racial abilities are
		/// re-added, then class auto-grants, and on respec the saved level-1 choices last.
		/// </summary>
		public void RefreshProgressionAbilities(bool respec)
		{
			ClearAllProgressionAbilitiesAndTalents(respec);
			AddGlobalAbilities();

			// Then Level > 1
			AddNewAutoGrants();

			// Finally, Level 1
			if (respec)
			{
				RefreshLevel1Abilities();
			}
		}

		/// <summary>
		/// Sets the starting-abilities flag and re-adds preset and racial abilities.
		/// </summary>
		public void AddGlobalAbilities()
		{
			m_hasStartingAbilities = true;
			AddPresetAbilities();
			RefreshRacialAbilities();
		}

		public void AddPresetAbilities()
		{
			AddPartyMemberAbilities();
		}

		/// <summary>
		/// Only primary party members get Second Wind and any god-challenge party abilities, and
		/// each is added only if not already held.
		/// </summary>
		public void AddPartyMemberAbilities()
		{
			if (Onyx.SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(gameObject) != PartyMemberStatus.NotPartyMember &&
			    Onyx.SingletonBehavior<PartyManager>.Instance.GetPartyMemberType(gameObject) == PartyMemberType.Primary)
			{	
				if (!HasAbility(GlobalReferencesGameData.Instance.SecondWindAbility))
				{
					AddAbility(GlobalReferencesGameData.Instance.SecondWindAbility, AbilitySource.Attribute);
				}

				foreach (GodChallengeGameData godChallenge in GameState.Option.EnabledGodChallenges)
				{
					if (!DataObject.IsNullOrEmpty(godChallenge.AddAbilityToParty) && !HasAbility(godChallenge.AddAbilityToParty))
					{
						AbilityList.AddAbility(godChallenge.AddAbilityToParty, AbilitySource.Undefined);
					}
				}
			}
		}

		/// <summary>
		/// Removes Second Wind and every enabled god-challenge ability without checking party
		/// status.
		/// </summary>
		public void RemovePartyMemberAbilities()
		{
			AbilityList.RemoveAbility(GlobalReferencesGameData.Instance.SecondWindAbility);

			foreach (GodChallengeGameData godChallenge in GameState.Option.EnabledGodChallenges)
			{
				if (!DataObject.IsNullOrEmpty(godChallenge.AddAbilityToParty))
				{
					AbilityList.RemoveAbility(godChallenge.AddAbilityToParty);
				}
			}
		}

		/// <summary>
		/// Adds the equipment's proficiency ability once, restores its cached active state, then
		/// rechecks unarmed proficiency since equipment may have changed the primary attack.
		/// </summary>
		public void AddProficiencyAbility(Equippable equippable)
		{
			if (FindAbilityInstance(equippable.EquippableGameData.ProficientAbility) == null)
			{
				GenericAbility ability = AbilityList.AddAbility(equippable.EquippableGameData.ProficientAbility, AbilitySource.WeaponOrShield);
				ActivateCachedProficiencyAbility(ability);
			}

			UpdateUnarmedProficiency();
		}

		public void RemoveProficiencyAbility(Equippable equippable)
		{
			// The proficiency stays while another equipped item grants the same one, or when the
			// item has no owner equipment.
			if (equippable.OwnerEquipment != null && !equippable.OwnerEquipment.HasDuplicateProficiencies(equippable))
			{
				// The active state is cached before removal so AddProficiencyAbility can push it
				// back onto the modal stack.
				CacheActiveProficiencyAbility(equippable.EquippableGameData.ProficientAbility);
				AbilityList.RemoveAbility(equippable.EquippableGameData.ProficientAbility);
			}

			UpdateUnarmedProficiency();
		}

		/// <summary>
		/// Unarmed proficiency is kept only while the primary attack is the unarmed attack and a
		/// WeaponProficiency effect for unarmed is present; in every other case its state is cached
		/// and it is removed.
		/// </summary>
		public void UpdateUnarmedProficiency()
		{
			if (PrimaryUnarmedAttack != null && PrimaryAttack == PrimaryUnarmedAttack)
			{
				if (StatusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams { WeaponType = WeaponType.Unarmed }))
				{
					if (FindAbilityInstance(GlobalReferencesGameData.Instance.UnarmedProficiencyAbility) == null)
					{
						GenericAbility ability = AbilityList.AddAbility(GlobalReferencesGameData.Instance.UnarmedProficiencyAbility, AbilitySource.WeaponOrShield);
						ActivateCachedProficiencyAbility(ability);
					}
					return;
				}
			}
			
			CacheActiveProficiencyAbility(GlobalReferencesGameData.Instance.UnarmedProficiencyAbility);
			AbilityList.RemoveAbility(GlobalReferencesGameData.Instance.UnarmedProficiencyAbility);
		}

		/// <summary>
		/// Records the ability data when the instance's IsActive differs from whether it is queued
		/// on the modal stack; does nothing without an AI controller.
		/// </summary>
		protected void CacheActiveProficiencyAbility(GenericAbilityGameData abilityData)
		{
			if (m_aiController == null)
			{
				return;
			}

			GenericAbility ability = AbilityList.FindAbilityInstance(abilityData);
			if (ability != null && ability.IsActive != m_aiController.ModalStack.IsAbilityQueued(ability))
			{
				m_activeProficiencyAbilities.Add(abilityData);
			}
		}

		/// <summary>
		/// Pushes the ability onto the modal stack if its data was cached, removing only the first
		/// matching cache entry.
		/// </summary>
		protected void ActivateCachedProficiencyAbility(GenericAbility ability)
		{
			if (m_aiController == null)
			{
				return;
			}

			for (int i = 0; i < m_activeProficiencyAbilities.Count; ++i)
			{
				if (ability.GenericAbilityData == m_activeProficiencyAbilities[i])
				{
					m_aiController.ModalStack.Push(ability);
					m_activeProficiencyAbilities.RemoveAt(i);
					break;
				}
			}
		}

		#endregion

		#region AbilityRecentUsage Handling

		public bool HasAbilityHistory
		{
			get { return AbilityHistory.Count > 0; }
		}
		
		/// <summary>
		/// The listener is notified before trimming, then the oldest entry is dropped so the
		/// history holds at most 50 IDs.
		/// </summary>
		public void RecordAbilityUsed(GenericAbility ability)
		{
			AbilityHistory.Add(ability.GetUniqueID());
			OnAbilityHistoryChanged.Trigger();
			if (AbilityHistory.Count > 50)
			{
				AbilityHistory.RemoveAt(0);
			}
		}

		/// <summary>
		/// Returns each distinct ID once, most used first; for a history of A, B, A, C, B, A the
		/// result is A, B, C, and ties keep first-appearance order because GroupBy and
		/// OrderByDescending preserve it.
		/// </summary>
		public List<System.Guid> GetFrequentlyUsedAbilities()
		{
			List<System.Guid> mostFrequentlyUsedAbilities = new List<System.Guid>(); 
			
			mostFrequentlyUsedAbilities =
					AbilityHistory
						.GroupBy(i => i) // group by unique value
						.OrderByDescending(i => i.Count()) // sort by count descending
					.Select(grp => grp.Key) // transform to unique values
					.ToList()
			        ;

			return mostFrequentlyUsedAbilities;
		}

		/// <summary>
		/// Returns Guid.Empty when no ability has been used.
		/// </summary>
		public System.Guid GetLastUsedAbility()
		{
			if (HasAbilityHistory)
			{
				return AbilityHistory[AbilityHistory.Count - 1];
			}
			else
			{
				return System.Guid.Empty;
			}
		}
		#endregion

		#region Unlockables
		
		#region Add
		/// <summary>
		/// A null table does nothing; otherwise every auto-grant ability the table yields for this
		/// character is added with Progression as its source.
		/// </summary>
		public void AddNewUnlockables(BaseProgressionTableGameData progressionTable)
		{
			if (progressionTable != null)
			{
				List<UnlockableAbility> abilities = new List<UnlockableAbility>();
				progressionTable.GetAbilities(abilities, this, BaseProgressionTableGameData.AllCategoryFlags, BaseProgressionTableGameData.DefaultAutoGrantFilterFlags);

				foreach (UnlockableAbility ability in abilities)
				{
					BaseProgressionTableGameData.AddAbilityToCharacter(ability, this, AbilitySource.Progression);
				}
			}
		}
		
		/// <summary>
		/// Adds any new unlockables that have been added to the progression table, since the last time CharacterStats refreshed them.
		/// </summary>
		public void AddNewAutoGrants()
		{
			var classLevelDataEnumerable = m_allClassLevelData;
			foreach (var kvp in classLevelDataEnumerable)
			{
				if (kvp.Value.HasClass())
				{
					AddNewUnlockables(ProgressionTableManagerGameData.Instance.GetClassProgressionTable(kvp.Key));
				}
			}
		}
		#endregion
		
		#region Refresh
		/// <summary>
		/// Refreshes the racial abilities based upon current character level.  Can be called to set initial
		/// or to update abilities when a race changes or all abilities are cleared.
		/// </summary>
		public void RefreshRacialAbilities()
		{
			// Walks backwards with the same clamp as the progression stripping loop, in case a
			// removal takes more than one entry.
			for (int i = AbilityList.Abilities.Count - 1; i >= 0; --i)
			{
				i = Mathf.Min(i, AbilityList.Abilities.Count - 1);
				GenericAbility ability = AbilityList.Abilities[i];

				if (ability.Source == AbilitySource.Racial)
				{
					AbilityList.Remove(ability);
				}
			}

			BaseProgressionTableGameData raceTable = ProgressionTableManagerGameData.Instance.RacialProgressionTable;

			if (!DataObject.IsNullOrEmpty(raceTable))
			{
				List<UnlockableAbility> abilities = new List<UnlockableAbility>();
				raceTable.GetAbilities(abilities, this, BaseProgressionTableGameData.AllCategoryFlags, BaseProgressionTableGameData.DefaultAutoGrantFilterFlags);

				foreach (UnlockableAbility ability in abilities)
				{
					BaseProgressionTableGameData.AddAbilityToCharacter(ability, this, AbilitySource.Racial);
				}
			}
		}

		/// <summary>
		/// When the first four level-1 entries match these four IDs they are dropped and an error
		/// is logged; then every level-1 choice not already held is re-added.
		/// </summary>
		public void RefreshLevel1Abilities()
		{
			if (AbilityList.AbilitiesLevel1.Count >= 4 && 
				AbilityList.AbilitiesLevel1[0].ID == new Guid("6498a46a-15d2-45b6-89bd-a2550355f9af") &&
				AbilityList.AbilitiesLevel1[1].ID == new Guid("fa55ed74-c4b8-4a8b-a548-bac4e7350099") &&
				AbilityList.AbilitiesLevel1[2].ID == new Guid("d75bd92f-b77d-4b48-903e-22ce0fde1d1d") &&
				AbilityList.AbilitiesLevel1[3].ID == new Guid("defaf578-53b7-48bf-9292-16c62fa74c59"))
			{
				Debug.LogError("Found and removed Player_VS starting abilities from player.");
				AbilityList.AbilitiesLevel1.RemoveRange(0, 4);
			}

			for (int i = 0; i < AbilityList.AbilitiesLevel1.Count; ++i)
			{
				if (AbilityList.HasAbility(AbilityList.AbilitiesLevel1[i]))
				{
					continue;
				}

				GenericAbility newAbility = AbilityList.AddAbility(AbilityList.AbilitiesLevel1[i], AbilitySource.Progression);
				if (newAbility != null)
				{
					// Marks the ability as added at level 1, which is what lets respec in
					// ClearAllProgressionAbilitiesAndTalents keep it.
					newAbility.m_characterLevelAdded = 1;
				}
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// Consumes resources on the first matching ability instance that passes the instance-level
		/// check and returns true; a known chanter phrase also returns true but consumes nothing.
		/// </summary>
		public bool UseAbilityForScript(GameDataObject ability)
		{
			for (int i = 0; i < AbilityList.Abilities.Count; ++i)
			{
				if (GameDataUtility.IsInstanceOf(AbilityList.Abilities[i], ability) && 
				    CanUseAbilityForScript(AbilityList.Abilities[i]))
				{
					AbilityList.Abilities[i].ConsumeResources();
					return true;
				}
			}

			ChanterTrait chanterTrait = AbilityList.FindAbilityByType<ChanterTrait>();
			return chanterTrait != null && chanterTrait.HasKnownPhrase(ability);
		}

		/// <summary>
		/// Same search as UseAbilityForScript but with no resource use.
		/// </summary>
		public bool CanUseAbilityForScript(GameDataObject ability)
		{
			for (int i = 0; i < AbilityList.Abilities.Count; ++i)
			{
				if (GameDataUtility.IsInstanceOf(AbilityList.Abilities[i], ability) && 
				    CanUseAbilityForScript(AbilityList.Abilities[i]))
				{
					return true;
				}
			}

			ChanterTrait chanterTrait = AbilityList.FindAbilityByType<ChanterTrait>();
			return chanterTrait != null && chanterTrait.HasKnownPhrase(ability);
		}



		public GenericAbility AddAbility(GenericAbilityGameData abilityData, AbilitySource source)
		{
			return AbilityList.AddAbility(abilityData, source);
		}
		
		public GenericAbility FindAbilityInstance(GenericAbilityGameData abilityPrefab)
		{
			return AbilityList.FindAbilityInstance(abilityPrefab);
		}

		/// <summary>
		/// Applies the talent to every ability already in the list.
		/// </summary>
		public void AddTalent(GenericTalentGameData talent)
		{
			m_talents.Add(talent);

			for (int i = 0; i < AbilityList.Abilities.Count; ++i)
			{
				talent.Apply(AbilityList.Abilities[i]);
			}
		}

		public bool RemoveTalent(GenericTalentGameData talent)
		{
			// Effects are reverted from each ability only when the talent was actually held;
			// otherwise returns false with nothing changed.
			if (m_talents.Remove(talent))
			{
				for (int i = 0; i < AbilityList.Abilities.Count; ++i)
				{
					talent.Remove(AbilityList.Abilities[i]);
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Applies effects to the character based on whether the rest is a full restore or not.
		/// </summary>
		public void HandleGameOnResting(bool isFullRestore)
		{
			// Reset character spell usage:
			GlobalGameSettingsGameData gameSettings = GlobalGameSettingsGameData.Instance;
			// Spell uses reset on a full restore under PerRest, or on any rest under PerEncounter.
			bool shouldResetSpellUsage = false;
			if (gameSettings.SpellUsageType == ConsumableUsageType.PerRest && isFullRestore)
			{
				shouldResetSpellUsage = true;
			}
			else if (gameSettings.SpellUsageType == ConsumableUsageType.PerEncounter)
			{
				shouldResetSpellUsage = true;
			}
			if (shouldResetSpellUsage)
			{
				ResetSpellCastCounts();
			}

			// Reset class ability pools:
			bool shouldResetClassAbilityPool = false;
			if (gameSettings.PowerPoolUsageType == ConsumableUsageType.PerRest && isFullRestore)
			{
				shouldResetClassAbilityPool = true;
			}
			else if (gameSettings.PowerPoolUsageType == ConsumableUsageType.PerEncounter)
			{
				shouldResetClassAbilityPool = true;
			}
			if (shouldResetClassAbilityPool)
			{
				ResetClassAbilityPoolPoints();
			}

			// Empower points reset on every rest, full or not.
			EmpowerPointsUsed = 0;

			// Injuries, found by the configured injury keywords, and fatigue are cleared only on a
			// full restore.
			if (isFullRestore)
			{
				// Remove Injuries
				for (int i = 0; i < GlobalReferencesGameData.Instance.InjuryKeywords.Count; ++i)
				{
					StatusEffectManager.ClearStatusEffectsByKeyword(GlobalReferencesGameData.Instance.InjuryKeywords[i]);
				}

				SetFatigueLevel(FatigueLevel.None);
			}

			if (m_health != null)
			{
				m_health.HandleGameOnResting();
			}

			OnResting.Trigger(gameObject, new RestEventArgs(isFullRestore));

			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.PlayerResting(isFullRestore);
			}
		}

		#region Events
		/// <summary>
		/// Builds a zero-amount DamageInfo for the event; targets a point when there is no enemy,
		/// otherwise the enemy object.
		/// </summary>
		public void TriggerWhenEntersAttack(GameObject enemy, AttackBase attack, Vector3 location)
		{
			if (OnAttackEnter != null)
			{
				DamageInfo damage = new DamageInfo(enemy, 0, attack);
				if (enemy == null)
				{
					OnAttackEnter(gameObject, new CombatEventArgs(damage, gameObject, location));
				}
				else
				{
					OnAttackEnter(gameObject, new CombatEventArgs(damage, gameObject, enemy));
				}
			}

			// Analytics are reported even when no listener is attached.
			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.CharacterAttack(gameObject, attack);
			}
		}

		public void TriggerOnHitFrame(GameObject enemy, DamageInfo damage)
		{
			if (OnAttackHitFrame != null)
				OnAttackHitFrame(gameObject, new CombatEventArgs(damage, gameObject, enemy));	
		}
		public void TriggerWhenHits(GameObject enemy, DamageInfo damage)
		{
			if (OnAttackHits != null)
				OnAttackHits(gameObject, new CombatEventArgs(damage, gameObject, enemy));	
		}
		public void TriggerWhenMiss(GameObject enemy, DamageInfo damage)
		{
			if (OnAttackMiss != null)
				OnAttackMiss(gameObject, new CombatEventArgs(damage, gameObject, enemy));	
		}
		
		public void TriggerWhenBeamHits(GameObject enemy)
		{
			if (OnBeamHits != null)
				OnBeamHits(gameObject, new CombatEventArgs(gameObject, enemy));	
		}
		#endregion

		/// <summary>
		/// DefenseType.None is ignored, so it never sets a flag.
		/// </summary>
		public void RevealDefense(DefenseType type)
		{
			if (type != DefenseType.None)
			{
				DefensesKnown[(int) type] = true;
			}
		}

		/// <summary>
		/// DamageType.All marks every entry from Slash up to index 7; other types are marked only
		/// when DamageData counts them as normal damage types.
		/// </summary>
		public void RevealArmorRating(DamageType type)
		{
			if (type == DamageType.All)
			{
				for (DamageType i = DamageType.Slash; (int) i < 8; ++i)
				{
					ArmorRatingsKnown[(int) i] = true;
				}
			}
			else if (DamageData.IsNormalDamageType(type))
			{
				ArmorRatingsKnown[(int) type] = true;
			}
		}

		/// <summary>
		/// Gets the defense value of this character for the given defense type.
		/// </summary>
		/// <returns>The perceived defense.</returns>
		public int GetPerceivedDefense(DefenseType type, out BestiaryCertainty known)
		{
			// DefenseType.None reports Unknown and 0; any other type returns the real calculated
			// defense as exact.
			if (type == DefenseType.None)
			{
				known = BestiaryCertainty.Unknown;
				return 0;
			}

			known = BestiaryCertainty.Exact;
			return CalculateDefense(type, null, null, false, false, null);
		}

		/// <summary>
		/// Gets the armor rating value, but only takes into account what's known about
		/// this character's stats.  If the stat is not known, will
		/// use the perceived value, otherwise uses the actual value.
		/// </summary>
		/// <returns>The perceived armor rating.</returns>
		public float GetPerceivedArmorRating(DamageType type, out BestiaryCertainty known)
		{
			bool isHostile = true;
			if (isHostile || IsPartyMember)
			{
				// Reports the value as exact and computes it from this character's own stats.
				known = BestiaryCertainty.Exact;
				return CalculateArmorRating(type, null, null, null);
			}

			// Uses the bestiary entry's stats as an estimate when the bestiary allows armor rating
			// to be seen.
			if (BestiaryManager.Instance.CanSeeStat(CharacterStatsData.BestiaryEntry, IndexableStat.ArmorRating))
			{
				known = BestiaryCertainty.Estimated;
				return CharacterStatsData.BestiaryEntry.CharacterStats.CalculateArmorRating(type, null);
			}
			else
			{
				known = BestiaryCertainty.Unknown;
				return 0;
			}
		}
	}
}
