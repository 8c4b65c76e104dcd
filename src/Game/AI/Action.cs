/*
 * Base class for one AI action. It records who acts (the owner), what it acts on (a target object
 * or a bare position), the AIController and Faction of both sides, progress flags, and which
 * decision-tree node produced it. Reset returns an instance to its defaults and the Init overloads
 * fill it again. Until SetAISource runs, the action counts as forced and uses BreakEngagement
 * movement. Subclasses override the virtual queries (Attack, IsValid, IsReady, arrival distance,
 * hostility) that decide whether and how the action is carried out.
 */
using System;

using UnityEngine;

using Onyx;

using Game.AI;
using Game.GameData;
using guid = System.Guid;

namespace Game.AI
{
    public class Action
    {
        /// <summary>
        /// Kinds reported by GetActionType. SwitchWeaponSetAction and UseObjectAction also return
        /// None when they have no valid setup.
        /// </summary>
        public enum ActionType
        {
            None,

            // Attack
            Attack,
            AttackDestructible,

            Cast,

            ConsumeItem,

            UseObject,
            UseWaypoint,

            Grapple,

            SwitchWeaponSet
        }

        // Interface
        public bool IsActionFinished { get { return m_isActionComplete; } set { m_isActionComplete = value; } }
        public bool IsMidAction { get { return m_isMidAction; } set { m_isMidAction = value; } }
        public int NodeID { get { return m_nodeID; } }
        public guid DecisionTreeID { get { return m_decisionTreeID; } }
        /// <summary>
        /// True after Reset, and false only once SetAISource has recorded a decision-tree origin;
        /// the subclasses pass it on to their arrival-distance queries.
        /// </summary>
        public bool IsForced { get { return m_isForced; } }
        public AllowedMovementToTargetType AllowedMovementType { get { return m_allowedMovementType; } }

        // virtuals
        public virtual GenericAbility Ability { get { return null; } }
        public virtual bool ShouldForceTarget { get { return true; } }
        public virtual bool RequiresLOS { get { return true; } }

        // Members
        protected GameObject m_owner;
        /// <summary>
        /// When m_target is set, GetTargetPosition follows it and ignores m_targetPosition;
        /// SetTargetPosition clears it.
        /// </summary>
        protected GameObject m_target;
        protected Vector3 m_targetPosition;
        protected AIController m_ownerAIController;
        protected AIController m_targetAIController;
        protected Faction m_ownerFaction;
        protected Faction m_targetFaction;
        protected bool m_isActionComplete;
        protected bool m_isMidAction;

        protected guid m_decisionTreeID;
        protected int m_nodeID;
        protected bool m_isForced;
        protected AllowedMovementToTargetType m_allowedMovementType;

        /// <summary>
        /// Compares the owner, target, controllers, factions, progress flags and decision-tree
        /// origin. It does not compare m_targetPosition, m_isForced or m_allowedMovementType, so
        /// two actions aimed at different positions compare equal when everything else matches.
        /// other must be non-null.
        /// </summary>
        public virtual bool Equals(Action other)
        {
            if (m_owner != other.m_owner)				return false;
            if (m_target != other.m_target)				return false;
            if (m_ownerAIController != other.m_ownerAIController) return false;
            if (m_targetAIController != other.m_targetAIController) return false;
            if (m_ownerFaction != other.m_ownerFaction) return false;
            if (m_targetFaction != other.m_targetFaction) return false;
            if (m_isActionComplete != other.m_isActionComplete) return false;
            if (m_isMidAction != other.m_isMidAction)			return false;			
            if (m_decisionTreeID != other.m_decisionTreeID) return false;
            if (m_nodeID != other.m_nodeID) return false;

            return true;
        }

        // Reset/Init
        public virtual void Reset()
        {
            // A node ID of -1 and Guid.Empty together mean no decision-tree source. Forced with
            // BreakEngagement stays the default until SetAISource replaces it.
            m_owner = null;
            m_target = null;
            m_targetPosition = Vector3.zero;
            m_ownerFaction = null;
            m_targetFaction = null;
            m_ownerAIController = null;
            m_targetAIController = null;
            m_isActionComplete = false;
            m_isMidAction = false;
            m_nodeID = -1;
            m_decisionTreeID = guid.Empty;
            
            m_isForced = true;
            m_allowedMovementType = AllowedMovementToTargetType.BreakEngagement;
        }
        public virtual void Init(GameObject owner, GameObject target)
        {
            // Owner must be non-null, because GetComponent is called on it. The target is passed
            // with propagateToAttack false, so no attack is retargeted during Init.
            m_owner = owner;
            SetTarget(target, false);
            m_ownerAIController = m_owner.GetComponent<AIController>();
            m_ownerFaction = owner.GetComponent<Faction>();
            m_isActionComplete = false;
            m_isMidAction = false;
        }
        public void Init(GameObject owner, Vector3 targetPos)
        {
            m_owner = owner;
            // SetTargetPosition nulls m_target but leaves m_targetAIController and m_targetFaction
            // as they were, which is null after Reset.
            SetTargetPosition(targetPos, false);
            m_ownerAIController = m_owner.GetComponent<AIController>();
            m_ownerFaction = m_owner.GetComponent<Faction>();
            m_isActionComplete = false;
            m_isMidAction = false;
        }

        public void SetAISource(guid decisionTreeID, int nodeID, AllowedMovementToTargetType allowedMovementType)
        {
            // Marks the action as coming from a tree node: this clears IsForced and replaces the
            // movement rule that Reset set to BreakEngagement.
            m_nodeID = nodeID;
            m_decisionTreeID = decisionTreeID;
            m_isForced = false;
            m_allowedMovementType = allowedMovementType;
        }

        // Attack
        public virtual AttackBase Attack { get { return null; } }
        public virtual AttackBase SecondaryAttack { get { return null; } }

        // action types
        public virtual ActionType GetActionType() { return ActionType.None; }

        // Set/Get target
        public void SetTarget(GameObject target, bool propagateToAttack = false)
        {
            // The target must be non-null; its AIController and Faction are null for objects that
            // lack them. With propagateToAttack, whatever the virtual Attack property returns is
            // retargeted too, and in AttackAction that property asks the owner's controller again.
            m_target = target;
            m_targetAIController = m_target.GetComponent<AIController>();
            m_targetFaction = m_target.GetComponent<Faction>();
            if (propagateToAttack && Attack != null)
            {
                Attack.TargetObject = target;
            }
        }
        public GameObject GetTarget()
        {
            return m_target;
        }
        public void SetTargetPosition(Vector3 targetPos, bool propagateToAttack = false)
        {
            // Dropping the object makes GetTargetPosition return this fixed point instead of
            // following a transform.
            m_target = null;
            m_targetPosition = targetPos;
            if (propagateToAttack && Attack != null)
            {
                Attack.TargetLocation = targetPos;
            }
        }
        public virtual Vector3 GetTargetPosition()
        {
            // A target object is followed live: its transform position is read on each call.
            if (m_target != null)
            {
                return m_target.transform.position;
            }
            return m_targetPosition;
        }

        // Properties
        public virtual bool IsValid() { return true; }
        /// <summary>
        /// A base Action is never ready; each subclass supplies its own test.
        /// </summary>
        public virtual bool IsReady()
        {
            return false;
        }
        public virtual bool IsHostileAction() { return false; }
        public virtual float GetArrivalDistance() { return 0.1f; }
        /// <summary>
        /// Default is to move as close as possible. Ranged, cast and grapple actions return false
        /// instead.
        /// </summary>
        public virtual bool GetAsCloseAsPossibleToTarget() { return true; }

        // Debugging
        public virtual string GetDebugName() { return "None"; }
        public virtual string GetDebugText()
        {
            if (m_target != null)
            {
                return "Target - " + m_target.name;
            }
            else
            {
                return "TargetPosition - " + Onyx.Math.ToVector2( m_targetPosition ).ToString();
            }
        }

        /// <summary>
        /// Returns true only when all of these hold: the target has an AIController, the owner's
        /// controller faction is hostile to it, GetRelationshipIgnoringOverride gives something
        /// other than Hostile, and the owner's controller has no PartyMember. Example: two factions
        /// that are not Hostile on their own, made hostile by an override, with a non-party owner,
        /// give true. A target without a controller gives false.
        /// </summary>
        public virtual bool GetShouldShoutToAlliesIntermittently()
        {
            if (m_targetAIController != null)
            {
                bool isHostile = m_ownerAIController.Faction.IsHostile( m_targetAIController.Faction );
                if (isHostile)
                {
                    bool isAutoRelationship = m_ownerAIController.Faction.GetRelationshipIgnoringOverride( m_targetAIController.Faction ) != Relationship.Hostile;
                    bool isPartyMemberAttacked = m_ownerAIController.PartyMember != null;
                    if (isAutoRelationship && !isPartyMemberAttacked)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
