using System;
using System.Collections.Generic;
using Game.AI;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A character's AI: its behavior stack, run one frame at a time (only UpdateWhenPaused while
	/// the game is paused), and what the rest of the game asks of it: where it is looking, whom it
	/// fights and is engaged with, its summons, and its reactions to being hit, attacked, killed or
	/// knocked out. Idle is the default behavior.
	/// </summary>
	public class AIController : OnyxBehavior
	{
		public enum WeatherReactionType
		{
			None,
			SeekCover
		}

		/// <summary>
		/// How far off the direction to a target, in degrees, still counts as facing it.
		/// </summary>
		public const float FacingToleranceAngle = 15.0f;

		/// <summary>
		/// Seconds a character waits before engaging again after its threats were cancelled by an
		/// interruption.
		/// </summary>
		public const float ReengagementDelay = 1.0f;

		/// <summary>
		/// Seconds a character holds still after a move before it acts on its own again.
		/// </summary>
		public const float HoldDuration = 0.5f;

		[SerializeField]
		private float m_shoutRange = 10.0f;

		[SerializeField]
		private float m_perceptionDistance = 10.0f;

		private readonly List<AIController> m_threatenedBy = new List<AIController>();

		private readonly List<AIController> m_threatening = new List<AIController>();

		private readonly List<AIController> m_engagedBy = new List<AIController>();

		private readonly List<AIController> m_engaging = new List<AIController>();

		private readonly List<GameObject> m_summonedCreatures = new List<GameObject>();

		private readonly Dictionary<KeyValuePair<Guid, int>, ActionCooldown> m_cooldowns = new Dictionary<KeyValuePair<Guid, int>, ActionCooldown>();

		private readonly ModalStack m_modalStack = new ModalStack();

		private readonly AutoAttackSettings m_autoAttackSettings = new AutoAttackSettings();

		private AIBehaviorStack m_behaviorStack;

		private Mover m_mover;

		private Faction m_faction;

		private CharacterStats m_characterStats;

		private Health m_health;

		private AnimationController m_animationController;

		private GameObject m_summoner;

		private AIDecisionTreeCollectionItem[] m_decisionTrees;

		private float m_holdTimer;

		private float m_reengagementTimer;

		private bool m_isAttackingSameTargetAsAlly;

		/// <summary>
		/// The animation variation a conversation asks the character to play.
		/// </summary>
		public event System.Action<int> OnConversationAnimation;

		/// <summary>
		/// A conversation pauses the character where it is, facing the given object.
		/// </summary>
		public event System.Action<FlowChartPlayer, GameObject> OnConversationPauseState;

		public event System.Action<GameObject, bool> OnAttackingSameTargetAsAllyStateChange;

		public AIBehaviorStack BehaviorStack
		{
			get { return m_behaviorStack; }
		}

		public Mover Mover
		{
			get { return m_mover; }
		}

		public Faction Faction
		{
			get { return m_faction; }
		}

		public CharacterStats CharacterStats
		{
			get { return m_characterStats; }
		}

		public PartyMember PartyMember
		{
			get { return GetComponent<PartyMember>(); }
		}

		public AISchedule AISchedule
		{
			get { return GetComponent<AISchedule>(); }
		}

		/// <summary>
		/// The schedule of a townie; null for everyone else.
		/// </summary>
		public AISchedule AITownieSchedule
		{
			get { return IsTownie ? AISchedule : null; }
		}

		public ModalStack ModalStack
		{
			get { return m_modalStack; }
		}

		/// <summary>
		/// The character being fought.
		/// </summary>
		public GameObject CurrentTarget { get; set; }

		/// <summary>
		/// The character this one was summoned by or follows; null for none. The summoner keeps
		/// count of the creatures it summoned.
		/// </summary>
		public GameObject Summoner
		{
			get { return m_summoner; }
			set
			{
				AIController oldSummoner = ComponentUtils.GetComponent<AIController>(m_summoner);
				if (oldSummoner != null)
				{
					oldSummoner.RemoveChildSummon(gameObject);
				}

				m_summoner = value;
				AIController newSummoner = ComponentUtils.GetComponent<AIController>(value);
				if (newSummoner != null && !newSummoner.m_summonedCreatures.Contains(gameObject))
				{
					newSummoner.m_summonedCreatures.Add(gameObject);
				}
			}
		}

		public AISummonType SummonType { get; set; }

		/// <summary>
		/// Set while the character is airborne, held or otherwise unable to take orders.
		/// </summary>
		public bool IsBusy { get; set; }

		public bool IsEmerging { get; set; }

		public bool InCastIntro { get; set; }

		/// <summary>
		/// The character neither threatens nor can be threatened.
		/// </summary>
		public bool ThreatDisabled { get; set; }

		public bool HideStealthViewElements { get; set; }

		public bool ScanForTargetsEnabled { get; set; }

		public bool DetectsStealthedCharacters { get; set; }

		/// <summary>
		/// The character this one is holding in a grapple.
		/// </summary>
		public AIController GrappleTarget { get; set; }

		/// <summary>
		/// Where the character falls back to when it retreats.
		/// </summary>
		public Vector3 RetreatPosition { get; private set; }

		public float ShoutRange
		{
			get { return m_shoutRange; }
		}

		public float PerceptionDistance
		{
			get { return m_perceptionDistance; }
		}

		public List<AIController> ThreatenedBy
		{
			get { return m_threatenedBy; }
		}

		public List<AIController> EngagedBy
		{
			get { return m_engagedBy; }
		}

		public bool IsTownie
		{
			get { return GetComponent<Townie>() != null; }
		}

		public bool IsPet
		{
			get { return SummonType == AISummonType.Pet; }
		}

		public bool IsInvisible
		{
			get { return m_characterStats != null && m_characterStats.IsInvisible(false); }
		}

		/// <summary>
		/// Preparing to act, attacking or casting.
		/// </summary>
		public bool IsFighting
		{
			get
			{
				AIBehaviorType behaviorType = GetCurrentBehaviorType();
				return behaviorType == AIBehaviorType.PreparingToAct || behaviorType == AIBehaviorType.Attack || behaviorType == AIBehaviorType.Cast;
			}
		}

		/// <summary>
		/// Fighting, in a behavior that counts as combat, or a party member while the party fights.
		/// </summary>
		public bool IsInCombat
		{
			get
			{
				if (IsFighting)
				{
					return true;
				}

				AIBehavior behavior = m_behaviorStack != null ? m_behaviorStack.CurrentBehavior : null;
				if (behavior != null && behavior.AIParams != null && behavior.AIParams.InCombat)
				{
					return true;
				}
				return PartyMember != null && GameState.InCombat;
			}
		}

		/// <summary>
		/// Whether an ally of this character is fighting the same target.
		/// </summary>
		public bool IsAttackingSameTargetAsAlly
		{
			get { return m_isAttackingSameTargetAsAlly; }
		}

		/// <summary>
		/// The primary attack of the character on the given object.
		/// </summary>
		public static AttackBase GetPrimaryAttack(GameObject character)
		{
			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(character);
			return stats != null ? stats.PrimaryAttack : null;
		}

		/// <summary>
		/// Ends every threat and, with breakEngagements, every engagement the object's character is
		/// part of, on both sides.
		/// </summary>
		public static void BreakAllThreats(GameObject character, bool breakEngagements)
		{
			AIController aiController = ComponentUtils.GetComponent<AIController>(character);
			if (aiController == null)
			{
				return;
			}

			aiController.BreakThreats();
			if (breakEngagements)
			{
				aiController.BreakEngagements();
			}
		}

		/// <summary>
		/// A noise of the given level at position: characters hostile to the source that hear it,
		/// and are not already fighting, come to look. With onlyHostilesReact unset, every
		/// character in earshot that is not the source's ally reacts.
		/// </summary>
		public static void TriggerNoiseReaction(GameObject source, Vector3 position, NoiseLevelGameData noiseLevel, bool onlyHostilesReact)
		{
			if (source == null || noiseLevel == null || noiseLevel.Radius <= 0.0f)
			{
				return;
			}

			Faction sourceFaction = ComponentUtils.GetComponent<Faction>(source);
			float radiusSq = noiseLevel.Radius * noiseLevel.Radius;
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; ++i)
			{
				Faction faction = factions[i];
				if (faction == null || faction.gameObject == source || faction.IsInPlayerFaction)
				{
					continue;
				}

				AIController listener = faction.AIController;
				if (listener == null || listener.IsFighting || listener.IsBusy)
				{
					continue;
				}

				bool isHostile = sourceFaction != null && faction.IsHostile(sourceFaction);
				bool isAlly = sourceFaction != null && faction.GetRelationship(sourceFaction) == Relationship.Friendly;
				if ((onlyHostilesReact && !isHostile) || isAlly)
				{
					continue;
				}

				if (Onyx.Math.Distance2DSquared(faction.transform.position, position) <= radiusSq)
				{
					listener.Investigate(position);
				}
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_behaviorStack = new AIBehaviorStack(gameObject);
			ScanForTargetsEnabled = true;
			DetectsStealthedCharacters = true;
			RetreatPosition = transform.position;
			CacheControllerComponents();
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			CacheControllerComponents();
			if (m_health != null)
			{
				m_health.OnDeath.Subscribe(HandleDeath);
				m_health.OnUnconscious.Subscribe(HandleUnconscious);
			}

			if (m_behaviorStack.DefaultBehavior == null && !m_behaviorStack.IsDestroyed)
			{
				m_behaviorStack.SetDefaultBehavior(AIBehaviorManager.AllocateIdleBehavior());
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_health != null)
			{
				m_health.OnDeath.Unsubscribe(HandleDeath);
				m_health.OnUnconscious.Unsubscribe(HandleUnconscious);
			}

			BreakThreats();
			BreakEngagements();
			m_behaviorStack.Destroy();
			base.OnyxDestroy();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			bool isPaused = GameState.Paused;
			if (!isPaused)
			{
				if (m_holdTimer > 0.0f)
				{
					m_holdTimer -= Time.deltaTime;
				}
				if (m_reengagementTimer > 0.0f)
				{
					m_reengagementTimer -= Time.deltaTime;
				}

				UpdateModalStack();
			}

			m_behaviorStack.Update(isPaused);
			if (!isPaused)
			{
				AIBehavior behavior = m_behaviorStack.CurrentBehavior;
				UpdateCombat();
				// A behavior that combat pushed is set up in the same frame, before a hit can exit it.
				if (m_behaviorStack.CurrentBehavior != behavior)
				{
					m_behaviorStack.Update(false);
				}
			}
		}

		public AIBehaviorType GetCurrentBehaviorType()
		{
			AIBehavior behavior = m_behaviorStack != null ? m_behaviorStack.CurrentBehavior : null;
			return behavior != null ? behavior.BehaviorType : AIBehaviorType.None;
		}

		/// <summary>
		/// The topmost behavior of the given type on the stack, or null.
		/// </summary>
		public AIBehavior GetBehavior(AIBehaviorType behaviorType)
		{
			return m_behaviorStack.GetBehavior(behaviorType);
		}

		/// <summary>
		/// Pops every ordinary behavior above the default one. A reaction, such as being held or
		/// dying, is not cut short, and neither is anything beneath it.
		/// </summary>
		public void SafePopAllBehaviors()
		{
			AIBehavior behavior = m_behaviorStack.CurrentBehavior;
			while (behavior != null && behavior != m_behaviorStack.DefaultBehavior && behavior.Priority == 0)
			{
				m_behaviorStack.PopCurrentBehavior();
				behavior = m_behaviorStack.CurrentBehavior;
			}
		}

		public GameObject GetFollowObject()
		{
			return Summoner;
		}

		public void RecordRetreatPosition(Vector3 position)
		{
			RetreatPosition = position;
		}

		/// <summary>
		/// Keeps the character from acting on its own for a moment after a move.
		/// </summary>
		public void StartHoldTimer()
		{
			m_holdTimer = HoldDuration;
		}

		public AutoAttackSettings GetAutoAttackSettings()
		{
			return m_autoAttackSettings;
		}

		/// <summary>
		/// Puts the decision tree node that chose an action into cooldown.
		/// </summary>
		public void BeginCooldown(Guid decisionTreeID, int nodeID)
		{
			KeyValuePair<Guid, int> key = new KeyValuePair<Guid, int>(decisionTreeID, nodeID);
			ActionCooldown cooldown;
			if (!m_cooldowns.TryGetValue(key, out cooldown))
			{
				cooldown = new ActionCooldown();
				cooldown.Init(0, 0.0f);
				m_cooldowns[key] = cooldown;
			}
			cooldown.BeginCooldown();
		}

		/// <summary>
		/// Goes back to the decision trees of the character's class, dropping any others it was
		/// given, with every node's cooldown starting afresh.
		/// </summary>
		public void SetClassDecisionTrees()
		{
			m_decisionTrees = m_characterStats != null ? m_characterStats.GetDecisionTrees() : null;
			m_cooldowns.Clear();
		}

		#region Facing

		public void FaceTarget(GameObject target)
		{
			if (target != null)
			{
				FaceTarget(target.transform.position);
			}
		}

		public void FaceTarget(Vector3 position)
		{
			FaceDirection(position - transform.position);
		}

		/// <summary>
		/// Faces what the attack is aimed at: its target object, or else its target location.
		/// </summary>
		public void FaceTarget(AttackBase attack)
		{
			if (attack == null)
			{
				return;
			}

			if (attack.TargetObject != null)
			{
				FaceTarget(attack.TargetObject);
			}
			else
			{
				FaceTarget(attack.TargetLocation);
			}
		}

		/// <summary>
		/// Turns the character, upright, toward direction on the ground plane.
		/// </summary>
		public void FaceDirection(Vector3 direction)
		{
			direction.y = 0.0f;
			if (direction.sqrMagnitude > float.Epsilon)
			{
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}

		public bool IsFacingTarget(Vector3 position)
		{
			Vector2 toTarget = Onyx.Math.Subtract2D(position, transform.position);
			if (toTarget.sqrMagnitude <= float.Epsilon)
			{
				return true;
			}
			return Vector2.Angle(Onyx.Math.ToVector2(transform.forward), toTarget) <= FacingToleranceAngle;
		}

		#endregion

		#region Attacks

		public AttackBase GetPrimaryAttack()
		{
			return m_characterStats != null ? m_characterStats.PrimaryAttack : null;
		}

		public AttackBase GetSecondaryAttack()
		{
			return m_characterStats != null ? m_characterStats.SecondaryAttack : null;
		}

		/// <summary>
		/// The weapon attack to use against target.
		/// </summary>
		public AttackBase GetDesiredAttack(GameObject target)
		{
			return PickValidAttack(GetPrimaryAttack(), GetSecondaryAttack(), target);
		}

		/// <summary>
		/// The primary attack when it can be used on target, otherwise the secondary when that can,
		/// otherwise the primary.
		/// </summary>
		public AttackBase PickValidAttack(AttackBase primary, AttackBase secondary, GameObject target)
		{
			if (primary == null)
			{
				return secondary;
			}
			if (secondary == null || target == null)
			{
				return primary;
			}

			if (!primary.IsHostile(target) && secondary.IsHostile(target))
			{
				return secondary;
			}
			return primary;
		}

		/// <summary>
		/// Two attacks are incompatible when they cannot be used together in one full attack: one
		/// reaches much further than the other.
		/// </summary>
		public bool AreAttacksIncompatible(AttackBase primary, AttackBase secondary)
		{
			if (primary == null || secondary == null)
			{
				return false;
			}
			return (primary is AttackRanged) != (secondary is AttackRanged);
		}

		/// <summary>
		/// Center-to-center distance from which the attack reaches the target: the attack's reach
		/// (its full reach when forced, its comfortable one otherwise) plus both radii.
		/// </summary>
		public float GetAttackArrivalDistance(AttackBase attack, AIController target, bool isForced)
		{
			float radii = GetRadius() + (target != null && target.Mover != null ? target.Mover.Radius : 0.0f);
			if (attack == null)
			{
				return radii + AttackBase.MinIdealAttackDistance;
			}
			return radii + (isForced ? attack.TotalAttackDistance : attack.TotalIdealAttackDistance);
		}

		public float GetAttackArrivalDistance(AttackBase attack, Destructible target)
		{
			Mover targetMover = target != null ? target.GetComponent<Mover>() : null;
			float radii = GetRadius() + (targetMover != null ? targetMover.Radius : 0.0f);
			return radii + (attack != null ? attack.TotalAttackDistance : AttackBase.MinIdealAttackDistance);
		}

		/// <summary>
		/// The attack of the action being carried out, if any.
		/// </summary>
		public AttackBase GetCurrentAttack()
		{
			ActionParams actionParams = GetCurrentActionParams();
			if (actionParams == null)
			{
				return null;
			}
			if (actionParams.CurrentAttack != null)
			{
				return actionParams.CurrentAttack;
			}
			return actionParams.CurrentAction != null ? actionParams.CurrentAction.Attack : null;
		}

		/// <summary>
		/// The ability of the action being carried out, if any.
		/// </summary>
		public GenericAbility GetCurrentAbility()
		{
			ActionParams actionParams = GetCurrentActionParams();
			return actionParams != null && actionParams.CurrentAction != null ? actionParams.CurrentAction.Ability : null;
		}

		/// <summary>
		/// After an attack lands, keep fighting the same target.
		/// </summary>
		public void PerformDesiredAttack(GameObject target)
		{
			if (target != null && IsFighting && IsValidEnemy(target))
			{
				CurrentTarget = target;
			}
		}

		/// <summary>
		/// Drops the attack or cast under way, interrupting its animation unless told not to. True
		/// when there was one to drop.
		/// </summary>
		public bool CancelAndLoseCurrentAction(bool interruptAnimation = true)
		{
			AIBehavior behavior = m_behaviorStack.CurrentBehavior;
			if (behavior == null || (behavior.BehaviorType != AIBehaviorType.Attack && behavior.BehaviorType != AIBehaviorType.Cast))
			{
				return false;
			}

			if (interruptAnimation && m_animationController != null)
			{
				m_animationController.Interrupt();
			}
			m_behaviorStack.PopCurrentBehavior();
			return true;
		}

		/// <summary>
		/// Whether attack may be aimed at target.
		/// </summary>
		public bool IsTargetable(GameObject target, AttackBase attack)
		{
			Health targetHealth = ComponentUtils.GetComponent<Health>(target);
			return targetHealth == null || targetHealth.IsTargetableByAttack(attack);
		}

		#endregion

		#region Reactions

		/// <summary>
		/// Being hit by a hostile starts a fight with the attacker, unless the character is a party
		/// member, already fighting, or cannot be threatened; allies nearby are called in.
		/// </summary>
		public void NotifyAttacked(GameObject source, DamageInfo damageInfo, float amount)
		{
			if (source == null || source == gameObject || ThreatDisabled || PartyMember != null || IsFighting)
			{
				return;
			}
			if (m_health != null && m_health.IsDeadOrUnconscious)
			{
				return;
			}
			if (!IsValidEnemy(source))
			{
				return;
			}

			CurrentTarget = source;
			Faction sourceFaction = ComponentUtils.GetComponent<Faction>(source);
			bool isAttackingParty = sourceFaction != null && sourceFaction.IsInPlayerFaction;
			AIBehavior fight = AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(sourceFaction, isAttackingParty);
			// A reaction that outranks the fight, such as the hit that came with this damage, plays out first.
			if (m_behaviorStack.IsOutranked(fight))
			{
				m_behaviorStack.QueueBehavior(fight);
			}
			else
			{
				m_behaviorStack.PushBehavior(fight, true);
			}
			ShoutToAllies(source, ShoutRange, false, false, source.transform.position);
		}

		/// <summary>
		/// An interruption plays the hit reaction.
		/// </summary>
		public void NotifyHitReact(HitReactType interruptType)
		{
			if (m_health != null && m_health.IsDeadOrUnconscious)
			{
				return;
			}
			m_behaviorStack.PushBehavior(AIBehaviorManager.AllocateReactionBehavior(AIBehaviorType.HitReact));
		}

		/// <summary>
		/// Calls allies within range (anywhere with ignoreRange; party members only with
		/// includeParty) to the fight: to enemy when they are hostile to it, otherwise to look at
		/// position.
		/// </summary>
		public void ShoutToAllies(GameObject enemy, float range, bool includeParty, bool ignoreRange, Vector3 position)
		{
			if (m_faction == null)
			{
				return;
			}

			Faction enemyFaction = ComponentUtils.GetComponent<Faction>(enemy);
			float rangeSq = range * range;
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; ++i)
			{
				Faction ally = factions[i];
				if (ally == null || ally == m_faction || ally.GetRelationship(m_faction) != Relationship.Friendly)
				{
					continue;
				}
				if (!includeParty && ally.IsInPlayerFaction)
				{
					continue;
				}
				if (!ignoreRange && Onyx.Math.Distance2DSquared(ally.transform.position, transform.position) > rangeSq)
				{
					continue;
				}

				AIController allyController = ally.AIController;
				if (allyController == null || allyController.IsFighting || allyController.IsBusy || allyController.PartyMember != null)
				{
					continue;
				}
				if (ally.Health != null && ally.Health.IsDeadOrUnconscious)
				{
					continue;
				}

				if (enemyFaction != null && ally.IsHostile(enemyFaction))
				{
					allyController.CurrentTarget = enemy;
					AIBehavior behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(gameObject, enemyFaction.IsInPlayerFaction);
					((PreparingToActParams)behavior.AIParams).ForcedHostileTarget = enemyFaction;
					allyController.BehaviorStack.PushBehavior(behavior, true);
				}
				else
				{
					allyController.Investigate(position);
				}
			}
		}

		#endregion

		#region Threats and Engagement

		public void CancelAllThreats()
		{
			BreakThreats();
			BreakEngagements();
			CurrentTarget = null;
		}

		/// <summary>
		/// Cancels all threats, and keeps the character from engaging again for a moment.
		/// </summary>
		public void CancelAllThreatsAndDelayReengagement()
		{
			CancelAllThreats();
			m_reengagementTimer = ReengagementDelay;
		}

		private void Engage(AIController other)
		{
			if (other == null || other == this || m_engaging.Contains(other) || ThreatDisabled || other.ThreatDisabled)
			{
				return;
			}

			m_engaging.Add(other);
			other.m_engagedBy.Add(this);
			NotifyStats(m_characterStats, s => s.NotifyEngagement(other));
			NotifyStats(other.m_characterStats, s => s.NotifyEngagedByOther(this));

			if (!m_threatening.Contains(other))
			{
				m_threatening.Add(other);
				other.m_threatenedBy.Add(this);
				NotifyStats(m_characterStats, s => s.NotifyThreat(other));
				NotifyStats(other.m_characterStats, s => s.NotifyThreatenedByOther(this));
			}
		}

		private void BreakThreats()
		{
			for (int i = m_threatening.Count - 1; i >= 0; --i)
			{
				AIController other = m_threatening[i];
				m_threatening.RemoveAt(i);
				if (other != null)
				{
					other.m_threatenedBy.Remove(this);
					NotifyStats(m_characterStats, s => s.NotifyThreatBreak(other));
					NotifyStats(other.m_characterStats, s => s.NotifyThreatenedByOtherBroken(this));
				}
			}

			for (int i = m_threatenedBy.Count - 1; i >= 0; --i)
			{
				AIController other = m_threatenedBy[i];
				m_threatenedBy.RemoveAt(i);
				if (other != null)
				{
					other.m_threatening.Remove(this);
					NotifyStats(other.m_characterStats, s => s.NotifyThreatBreak(this));
					NotifyStats(m_characterStats, s => s.NotifyThreatenedByOtherBroken(other));
				}
			}
		}

		private void BreakEngagements()
		{
			for (int i = m_engaging.Count - 1; i >= 0; --i)
			{
				AIController other = m_engaging[i];
				m_engaging.RemoveAt(i);
				if (other != null)
				{
					other.m_engagedBy.Remove(this);
					NotifyStats(m_characterStats, s => s.NotifyEngagementBreak(other));
					NotifyStats(other.m_characterStats, s => s.NotifyEngagementByOtherBroken(this));
				}
			}

			for (int i = m_engagedBy.Count - 1; i >= 0; --i)
			{
				AIController other = m_engagedBy[i];
				m_engagedBy.RemoveAt(i);
				if (other != null)
				{
					other.m_engaging.Remove(this);
					NotifyStats(other.m_characterStats, s => s.NotifyEngagementBreak(this));
					NotifyStats(m_characterStats, s => s.NotifyEngagementByOtherBroken(other));
				}
			}
		}

		private static void NotifyStats(CharacterStats stats, System.Action<CharacterStats> notify)
		{
			if (stats != null)
			{
				notify(stats);
			}
		}

		#endregion

		#region Summons

		public void RemoveChildSummon(GameObject summon)
		{
			m_summonedCreatures.Remove(summon);
		}

		/// <summary>
		/// Kills every creature this character summoned, animal companions excepted.
		/// </summary>
		public void KillSummonedCreatures()
		{
			List<GameObject> summons = new List<GameObject>(m_summonedCreatures);
			m_summonedCreatures.Clear();
			for (int i = 0; i < summons.Count; ++i)
			{
				GameObject summon = summons[i];
				if (summon == null)
				{
					continue;
				}

				AIController summonController = summon.GetComponent<AIController>();
				if (summonController != null && summonController.SummonType == AISummonType.AnimalCompanion)
				{
					continue;
				}

				Health summonHealth = summon.GetComponent<Health>();
				if (summonHealth != null && !summonHealth.IsDead)
				{
					summonHealth.Kill(gameObject);
				}
			}
		}

		#endregion

		private void CacheControllerComponents()
		{
			m_mover = GetComponent<Mover>();
			m_faction = GetComponent<Faction>();
			m_characterStats = GetComponent<CharacterStats>();
			m_health = GetComponent<Health>();
			m_animationController = GetComponent<AnimationController>();
		}

		private float GetRadius()
		{
			return m_mover != null ? m_mover.Radius : 0.0f;
		}

		private ActionParams GetCurrentActionParams()
		{
			AIBehavior behavior = m_behaviorStack != null ? m_behaviorStack.CurrentBehavior : null;
			return behavior != null ? behavior.AIParams as ActionParams : null;
		}

		/// <summary>
		/// A living, targetable character hostile to this one.
		/// </summary>
		private bool IsValidEnemy(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}

			Faction targetFaction = ComponentUtils.GetComponent<Faction>(target);
			if (m_faction == null || targetFaction == null || !m_faction.IsHostile(targetFaction))
			{
				return false;
			}

			Health targetHealth = targetFaction.Health;
			return targetHealth == null || (!targetHealth.IsDeadOrUnconscious && targetHealth.IsTargetable());
		}

		private void Investigate(Vector3 position)
		{
			if (IsFighting || IsBusy || GetCurrentBehaviorType() == AIBehaviorType.Investigate)
			{
				return;
			}
			m_behaviorStack.PushBehavior(AIBehaviorManager.AllocateInvestigateBehavior(position));
		}

		/// <summary>
		/// Switches on the oldest queued modal ability once the character is free to.
		/// </summary>
		private void UpdateModalStack()
		{
			if (IsBusy || InCastIntro || (m_health != null && m_health.IsDeadOrUnconscious))
			{
				return;
			}

			GenericAbility ability = m_modalStack.Pop();
			if (ability != null && ability.Ready && !ability.IsActive)
			{
				ability.Activate(gameObject);
			}
		}

		/// <summary>
		/// While preparing to act: keeps a valid enemy as the target, ends the fight when none is
		/// left, engages a target within reach, and attacks once the attack is ready.
		/// </summary>
		private void UpdateCombat()
		{
			AIBehavior behavior = m_behaviorStack.CurrentBehavior;
			if (behavior == null || behavior.BehaviorType != AIBehaviorType.PreparingToAct)
			{
				UpdateAttackingSameTargetAsAlly();
				return;
			}

			PreparingToActParams preparingParams = behavior.AIParams as PreparingToActParams;
			if (!PrepareCombatAction(preparingParams))
			{
				m_behaviorStack.PopCurrentBehavior();
				UpdateAttackingSameTargetAsAlly();
				return;
			}

			UpdateAttackingSameTargetAsAlly();

			AI.Action action = preparingParams.CurrentAction;
			float arrivalDistance = action.GetArrivalDistance();
			bool isInReach = Onyx.Math.Distance2DSquared(transform.position, CurrentTarget.transform.position) <= arrivalDistance * arrivalDistance;
			if (!isInReach)
			{
				if (behavior.CurrentState is CombatWaitState)
				{
					behavior.OnExit();
					behavior.Init(gameObject);
					behavior.OnEnter();
				}
				return;
			}

			AttackBase attack = action.Attack;
			if (m_reengagementTimer <= 0.0f && attack is AttackMelee)
			{
				Engage(ComponentUtils.GetComponent<AIController>(CurrentTarget));
			}

			if (m_holdTimer <= 0.0f && action.IsValid() && action.IsReady())
			{
				m_behaviorStack.PushBehavior(AIBehaviorManager.AllocateAttackBehavior(gameObject, CurrentTarget));
			}
		}

		private GameObject FindNearestEnemy()
		{
			GameObject nearest = null;
			float nearestDistanceSq = m_perceptionDistance * m_perceptionDistance;
			IList<Faction> factions = Faction.ActiveFactions;
			for (int i = 0; i < factions.Count; ++i)
			{
				Faction faction = factions[i];
				if (faction == null || !IsValidEnemy(faction.gameObject))
				{
					continue;
				}

				float distanceSq = Onyx.Math.Distance2DSquared(transform.position, faction.transform.position);
				if (distanceSq <= nearestDistanceSq)
				{
					nearestDistanceSq = distanceSq;
					nearest = faction.gameObject;
				}
			}
			return nearest;
		}

		/// <summary>
		/// Keeps a valid enemy as the target and the action to take against it, so the move toward
		/// it stops within that action's reach; false when no enemy is left.
		/// </summary>
		public bool PrepareCombatAction(PreparingToActParams preparingParams)
		{
			if (preparingParams.ForcedHostileTarget != null && IsValidEnemy(preparingParams.ForcedHostileTarget.gameObject))
			{
				CurrentTarget = preparingParams.ForcedHostileTarget.gameObject;
			}
			if (!IsValidEnemy(CurrentTarget))
			{
				CurrentTarget = FindNearestEnemy();
			}

			if (CurrentTarget == null)
			{
				return false;
			}

			if (preparingParams.CurrentAction == null || preparingParams.CurrentAction.GetTarget() != CurrentTarget)
			{
				if (preparingParams.CurrentAction != null && preparingParams.CurrentAction != preparingParams.ForcedAction)
				{
					AIBehaviorManager.FreeAction(preparingParams.CurrentAction);
				}
				preparingParams.CurrentAction = AIBehaviorManager.AllocateAttackAction(gameObject, CurrentTarget);
			}
			return true;
		}

		private void UpdateAttackingSameTargetAsAlly()
		{
			bool isAttackingSameTarget = false;
			if (IsFighting && CurrentTarget != null && m_faction != null)
			{
				IList<Faction> factions = Faction.ActiveFactions;
				for (int i = 0; i < factions.Count && !isAttackingSameTarget; ++i)
				{
					Faction ally = factions[i];
					if (ally == null || ally == m_faction || ally.AIController == null || ally.GetRelationship(m_faction) != Relationship.Friendly)
					{
						continue;
					}
					isAttackingSameTarget = ally.AIController.IsFighting && ally.AIController.CurrentTarget == CurrentTarget;
				}
			}

			if (isAttackingSameTarget != m_isAttackingSameTargetAsAlly)
			{
				m_isAttackingSameTargetAsAlly = isAttackingSameTarget;
				if (OnAttackingSameTargetAsAllyStateChange != null)
				{
					OnAttackingSameTargetAsAllyStateChange(gameObject, isAttackingSameTarget);
				}
			}
		}

		private void HandleDeath(GameObject victim, CombatEventArgs args)
		{
			CancelAllThreats();
			m_behaviorStack.PushBehavior(AIBehaviorManager.AllocateReactionBehavior(AIBehaviorType.Dead));
		}

		private void HandleUnconscious(GameObject victim, CombatEventArgs args)
		{
			CancelAllThreats();
			m_behaviorStack.PushBehavior(AIBehaviorManager.AllocateReactionBehavior(AIBehaviorType.Unconscious));
		}
	}
}
