using System;
using System.Collections.Generic;
using Game.AI;
using Game.GameData;
using Onyx;
using UnityEngine;
using UnityEngine.AI;

namespace Game
{
	/// <summary>
	/// Moves a character along a path on the navigation mesh at walking or running pace, turning it
	/// to face where it goes, bending around other movers with soft steering, and being pushed or
	/// pulled. OnMovementStarted and OnMovementStopped report each change between moving and
	/// standing still.
	/// </summary>
	public class Mover : OnyxBehavior
	{
		[Flags]
		public enum BlockFlag
		{
			None = 0,
			Destination = 1,
			Cluster = 2
		}

		public enum TurnDirection
		{
			None,
			Left,
			Right
		}

		/// <summary>
		/// A path as the mover follows it: its corners, which of them start a link to jump across,
		/// and whether it reaches the goal.
		/// </summary>
		public class MoverPath
		{
			public readonly List<Vector3> Corners = new List<Vector3>();

			public readonly List<bool> CornersLink = new List<bool>();

			public NavMeshPathStatus Status = NavMeshPathStatus.PathInvalid;

			public void Clear()
			{
				Corners.Clear();
				CornersLink.Clear();
				Status = NavMeshPathStatus.PathInvalid;
			}
		}

		/// <summary>
		/// Speed kept while bending around another mover.
		/// </summary>
		public const float SoftSteeringSpeedModifier = 0.75f;

		private static readonly List<Mover> s_activeMovers = new List<Mover>();

		[SerializeField]
		private float m_radius = 0.5f;

		[SerializeField]
		private float m_walkSpeed = 2.0f;

		[SerializeField]
		private float m_runSpeed = 4.0f;

		private readonly OnyxEvent<Mover> m_onMovementStarted = new OnyxEvent<Mover>();

		private readonly OnyxEvent<Mover> m_onMovementStopped = new OnyxEvent<Mover>();

		private readonly OnyxEvent<Vector3, Vector3> m_onJump = new OnyxEvent<Vector3, Vector3>();

		private readonly MoverPath m_path = new MoverPath();

		private readonly SoftSteering m_softSteering = new SoftSteering();

		private MovementType m_movementType = MovementType.Walk;

		private float m_overrideRunSpeed = -1.0f;

		private float m_overrideWalkSpeed = -1.0f;

		private int m_nextCornerIndex;

		private bool m_hasPath;

		private bool m_isMoving;

		private float m_currentSpeed;

		private Vector2 m_movementDirection = Vector2.zero;

		private Vector3 m_goal = Vector3.zero;

		private int m_frozenCount;

		private BlockFlag m_blockFlags;

		private Vector3 m_pushDirection;

		private float m_pushDistanceRemaining;

		private float m_pushSpeed;

		private AIController m_aiController;

		private StatusEffectManager m_statusEffectManager;

		public event EventHandler OnMovementBlocked;

		public OnyxEvent<Mover> OnMovementStarted
		{
			get { return m_onMovementStarted; }
		}

		public OnyxEvent<Mover> OnMovementStopped
		{
			get { return m_onMovementStopped; }
		}

		/// <summary>
		/// Raised with the two ends of a link the path crosses by jumping.
		/// </summary>
		public OnyxEvent<Vector3, Vector3> OnJump
		{
			get { return m_onJump; }
		}

		public float Radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		/// <summary>
		/// The character's own walking pace; an override changes only the pace it moves at.
		/// </summary>
		public float WalkSpeed
		{
			get { return m_walkSpeed; }
		}

		/// <summary>
		/// The character's own running pace; an override changes only the pace it moves at.
		/// </summary>
		public float RunSpeed
		{
			get { return m_runSpeed; }
		}

		public bool IsMoving
		{
			get { return m_isMoving; }
		}

		public bool ForceWalk { get; set; }

		public bool IsJumping { get; set; }

		/// <summary>
		/// Prefer streets when choosing a route.
		/// </summary>
		public bool BiasToUseStreet { get; set; }

		/// <summary>
		/// Stop on reaching the goal rather than carrying on through it.
		/// </summary>
		public bool WillStopAtGoal { get; set; }

		public bool ReachedGoal { get; set; }

		/// <summary>
		/// The waypoint being walked to, if the goal is one.
		/// </summary>
		public GameObject TargetWaypoint { get; set; }

		/// <summary>
		/// Set when a move had to give up short of its goal.
		/// </summary>
		public bool Blocked { get; set; }

		public float ArrivalDistance { get; private set; }

		/// <summary>
		/// Where the current path leads; zero when there is none.
		/// </summary>
		public Vector3 Goal
		{
			get { return m_goal; }
		}

		public bool GoalUnreachable
		{
			get { return m_hasPath && m_path.Status != NavMeshPathStatus.PathComplete; }
		}

		public bool Frozen
		{
			get { return m_frozenCount > 0; }
		}

		public bool CannotMove
		{
			get { return Frozen || IsJumping; }
		}

		public List<Vector3> Route
		{
			get { return m_path.Corners; }
		}

		public MoverPath Path
		{
			get { return m_path; }
		}

		public int NextCornerIndex
		{
			get { return m_nextCornerIndex; }
		}

		public Vector3 NextCorner
		{
			get { return m_hasPath && m_nextCornerIndex < m_path.Corners.Count ? m_path.Corners[m_nextCornerIndex] : transform.position; }
		}

		public Vector3 FinalCorner
		{
			get { return m_path.Corners.Count > 0 ? m_path.Corners[m_path.Corners.Count - 1] : m_goal; }
		}

		public Vector2 MovementDirection
		{
			get { return m_movementDirection; }
		}

		/// <summary>
		/// The pace of the current gait, overridden or the character's own, before status effects.
		/// </summary>
		public float DesiredSpeed
		{
			get
			{
				if (m_movementType == MovementType.Run && !ForceWalk)
				{
					return m_overrideRunSpeed >= 0.0f ? m_overrideRunSpeed : m_runSpeed;
				}
				return m_overrideWalkSpeed >= 0.0f ? m_overrideWalkSpeed : m_walkSpeed;
			}
		}

		/// <summary>
		/// How status effects scale the pace: 0.5 for a character slowed to half speed.
		/// </summary>
		public float SpeedModifier
		{
			get
			{
				float desiredSpeed = DesiredSpeed;
				return desiredSpeed > float.Epsilon ? ApplyStatusEffects(desiredSpeed) / desiredSpeed : 1.0f;
			}
		}

		public float SteeringSpeedModifier
		{
			get { return m_softSteering.SoftObstacle != null ? SoftSteeringSpeedModifier : 1.0f; }
		}

		/// <summary>
		/// The speed the character is actually moving at, for the locomotion animation.
		/// </summary>
		public float AnimationSpeed
		{
			get { return m_isMoving ? m_currentSpeed : 0.0f; }
		}

		/// <summary>
		/// Playback rate of the locomotion animation, so feet keep pace with a slowed or hastened
		/// gait.
		/// </summary>
		public float AnimSpeedMultiplier
		{
			get
			{
				float desiredSpeed = DesiredSpeed;
				return m_isMoving && desiredSpeed > float.Epsilon ? m_currentSpeed / desiredSpeed : 1.0f;
			}
		}

		public SoftSteering SoftSteering
		{
			get { return m_softSteering; }
		}

		public AIController AIController
		{
			get
			{
				if (m_aiController == null)
				{
					m_aiController = GetComponent<AIController>();
				}
				return m_aiController;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			WillStopAtGoal = true;
			m_softSteering.Initialize(this);
			m_statusEffectManager = GetComponent<StatusEffectManager>();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if (!s_activeMovers.Contains(this))
			{
				s_activeMovers.Add(this);
			}
		}

		protected override void OnyxDestroy()
		{
			s_activeMovers.Remove(this);
			base.OnyxDestroy();
		}

		/// <summary>
		/// Starts along a path to goal, arriving within arrivalDistance of it.
		/// </summary>
		public void PathTo(Vector3 goal, float arrivalDistance, MovementType movementType)
		{
			m_goal = goal;
			ArrivalDistance = arrivalDistance;
			ReachedGoal = false;
			SetMovementType(movementType);
			CalculatePath();
		}

		/// <summary>
		/// Finds the path to the current goal again from where the mover stands.
		/// </summary>
		public void RecalculatePath(bool keepMovementType)
		{
			if (!m_hasPath && m_goal.sqrMagnitude <= float.Epsilon)
			{
				return;
			}

			if (!keepMovementType)
			{
				SetMovementType(m_movementType);
			}
			CalculatePath();
		}

		public void SetMovementType(MovementType movementType)
		{
			m_movementType = movementType;
		}

		public void UseRunSpeed()
		{
			m_movementType = MovementType.Run;
		}

		public void UseWalkSpeed()
		{
			m_movementType = MovementType.Walk;
		}

		/// <summary>
		/// The run pace with status effects applied.
		/// </summary>
		public float GetRunSpeed()
		{
			return ApplyStatusEffects(RunSpeed);
		}

		public void OverrideRunSpeed(float speed)
		{
			m_overrideRunSpeed = speed;
		}

		public void ClearOverrideRunSpeed()
		{
			m_overrideRunSpeed = -1.0f;
		}

		public void ClearOverrideWalkSpeed()
		{
			m_overrideWalkSpeed = -1.0f;
		}

		/// <summary>
		/// Drops the path and stands still.
		/// </summary>
		public void Stop()
		{
			m_hasPath = false;
			m_path.Clear();
			m_nextCornerIndex = 0;
			m_goal = Vector3.zero;
			m_softSteering.Stop();
			SetMoving(false);
		}

		public bool IsPartialPath()
		{
			return m_hasPath && m_path.Status == NavMeshPathStatus.PathPartial && m_path.Corners.Count > 0;
		}

		/// <summary>
		/// Length of the rest of the path, from where the mover stands; zero without a path.
		/// </summary>
		public float GetRemainingPathDistance()
		{
			if (!m_hasPath)
			{
				return 0.0f;
			}

			float distance = 0.0f;
			Vector3 from = transform.position;
			for (int i = m_nextCornerIndex; i < m_path.Corners.Count; ++i)
			{
				distance += Onyx.Math.Distance2D(from, m_path.Corners[i]);
				from = m_path.Corners[i];
			}
			return distance;
		}

		/// <summary>
		/// Freezing effects are counted; the mover stays still until every one is removed.
		/// </summary>
		public void AddFrozenEffect()
		{
			++m_frozenCount;
			SetMoving(false);
		}

		public void RemoveFrozenEffect()
		{
			if (m_frozenCount > 0)
			{
				--m_frozenCount;
			}
		}

		public bool IsBlockedBy(BlockFlag flag)
		{
			return (m_blockFlags & flag) != 0;
		}

		public void RemoveBlockFlag(BlockFlag flag)
		{
			m_blockFlags &= ~flag;
		}

		/// <summary>
		/// Forgets which side soft steering chose to pass obstacles on.
		/// </summary>
		public void ClearForcedTurnDirection()
		{
			m_softSteering.Stop();
			m_softSteering.ResetCooldownTimers();
		}

		/// <summary>
		/// Whether other movers must path around this one: it stands in the world, is not dead, and
		/// its AI state blocks pathing.
		/// </summary>
		public bool IsPathingObstacle()
		{
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}

			Health health = GetComponent<Health>();
			if (health != null && health.IsDead)
			{
				return false;
			}

			AIController aiController = AIController;
			if (aiController != null && aiController.BehaviorStack != null)
			{
				AIBehavior behavior = aiController.BehaviorStack.CurrentBehavior;
				AI.AIState state = behavior != null ? behavior.CurrentState : null;
				if (state != null && !state.BlockPathing)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Whether a mover of this one's radius placed at position would overlap another pathing
		/// obstacle, leaving out ignore, and moving movers when ignoreMovingObstacles is set.
		/// </summary>
		public bool PositionOverlaps(Vector3 position, Mover ignore, bool ignoreMovingObstacles)
		{
			for (int i = 0; i < s_activeMovers.Count; ++i)
			{
				Mover other = s_activeMovers[i];
				if (other == null || other == this || other == ignore || !other.IsPathingObstacle())
				{
					continue;
				}
				if (ignoreMovingObstacles && other.IsMoving)
				{
					continue;
				}

				float minDistance = m_radius + other.Radius;
				if (Onyx.Math.Distance2DSquared(position, other.transform.position) < minDistance * minDistance)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the mover is in view of the main camera; with no camera everything counts as in
		/// view. With includeRadius the mover's radius counts as a margin.
		/// </summary>
		public bool IsOnScreen(bool includeRadius)
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				return true;
			}

			Vector3 screenPoint = camera.WorldToScreenPoint(transform.position);
			if (screenPoint.z < 0.0f)
			{
				return false;
			}

			float margin = 0.0f;
			if (includeRadius)
			{
				Vector3 edgePoint = camera.WorldToScreenPoint(transform.position + Vector3.right * m_radius);
				margin = Mathf.Abs(edgePoint.x - screenPoint.x);
			}
			return screenPoint.x >= -margin && screenPoint.x <= camera.pixelWidth + margin && screenPoint.y >= -margin && screenPoint.y <= camera.pixelHeight + margin;
		}

		/// <summary>
		/// Moves target distance along direction at speed over the next frames, staying on the mesh.
		/// A pulled character turns to face the way it is dragged; with stopsMovement the path it
		/// was on is dropped.
		/// </summary>
		public void Push(GameObject target, Vector3 direction, float distance, float speed, bool isPull = false, bool stopsMovement = true)
		{
			Mover mover = target == gameObject ? this : ComponentUtils.GetComponent<Mover>(target);
			if (mover == null)
			{
				return;
			}

			direction.y = 0.0f;
			if (direction.sqrMagnitude <= float.Epsilon || distance <= float.Epsilon)
			{
				return;
			}

			direction.Normalize();
			if (stopsMovement)
			{
				mover.Stop();
			}
			if (isPull)
			{
				mover.transform.rotation = Quaternion.LookRotation(direction);
			}

			// A mover switched off where its character stopped is switched on to carry the push.
			mover.enabled = true;
			mover.m_pushDirection = direction;
			mover.m_pushDistanceRemaining = distance;
			mover.m_pushSpeed = speed > float.Epsilon ? speed : distance;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			float deltaTime = Time.deltaTime;

			// A push carries the character on its own; a path is followed once it is over.
			if (m_pushDistanceRemaining > 0.0f)
			{
				UpdatePush(deltaTime);
				return;
			}

			if (!m_hasPath || Frozen || IsJumping)
			{
				if (m_isMoving && (Frozen || IsJumping))
				{
					SetMoving(false);
				}
				return;
			}

			FollowPath(deltaTime);
		}

		protected override void OnyxDisable()
		{
			SetMoving(false);
			base.OnyxDisable();
		}

		private void CalculatePath()
		{
			m_path.Clear();
			m_nextCornerIndex = 0;
			m_blockFlags = BlockFlag.None;

			NavMeshPath navMeshPath = new NavMeshPath();
			Vector3 start;
			NavMeshUtility.GetPositionOnNavMesh(transform.position, this, out start);
			if (!NavMesh.CalculatePath(start, m_goal, NavMeshUtility.WalkableAreasMask, navMeshPath) || navMeshPath.corners.Length == 0)
			{
				m_hasPath = false;
				SetMoving(false);
				return;
			}

			m_path.Corners.AddRange(navMeshPath.corners);
			for (int i = 0; i < navMeshPath.corners.Length; ++i)
			{
				m_path.CornersLink.Add(false);
			}
			m_path.Status = navMeshPath.status;
			m_hasPath = true;

			// The first corner is where the mover stands.
			if (m_path.Corners.Count > 1)
			{
				m_nextCornerIndex = 1;
			}

			if (m_path.Status != NavMeshPathStatus.PathComplete && OnMovementBlocked != null)
			{
				OnMovementBlocked(gameObject, EventArgs.Empty);
			}
		}

		private void FollowPath(float deltaTime)
		{
			Vector3 position = transform.position;

			if (Onyx.Math.Distance2DSquared(position, m_goal) <= ArrivalDistance * ArrivalDistance)
			{
				ReachedGoal = true;
				if (WillStopAtGoal)
				{
					Stop();
					return;
				}
			}

			if (m_nextCornerIndex >= m_path.Corners.Count)
			{
				Stop();
				return;
			}

			int cornerIndex = m_nextCornerIndex;
			Vector3 corner = m_path.Corners[cornerIndex];
			Vector2 toCorner = Onyx.Math.Subtract2D(corner, position);
			float distanceToCorner = toCorner.magnitude;
			Vector2 heading = distanceToCorner > float.Epsilon ? toCorner / distanceToCorner : m_movementDirection;
			if (RangeManager.Instance != null)
			{
				heading = m_softSteering.UpdateHeading(deltaTime, heading);
			}

			m_currentSpeed = DesiredSpeed * SpeedModifier * SteeringSpeedModifier;
			float step = m_currentSpeed * deltaTime;
			SetMoving(true);

			Vector3 next;
			bool reachedCorner = m_softSteering.SoftObstacle == null && step >= distanceToCorner;
			if (reachedCorner)
			{
				next = new Vector3(corner.x, position.y, corner.z);
				++m_nextCornerIndex;
			}
			else
			{
				next = position + Onyx.Math.ToVector3(heading) * step;
			}

			if (RangeManager.Instance != null)
			{
				next = m_softSteering.SpreadOut(next);
			}

			transform.position = next;
			if (heading.sqrMagnitude > float.Epsilon)
			{
				m_movementDirection = heading;
				transform.rotation = Quaternion.LookRotation(Onyx.Math.ToVector3(heading));
			}

			// A corner that starts a link is crossed by jumping to the next one.
			if (reachedCorner && m_path.CornersLink[cornerIndex] && m_nextCornerIndex < m_path.Corners.Count)
			{
				m_onJump.Trigger(corner, m_path.Corners[m_nextCornerIndex]);
			}
		}

		private void UpdatePush(float deltaTime)
		{
			float step = Mathf.Min(m_pushSpeed * deltaTime, m_pushDistanceRemaining);
			m_pushDistanceRemaining -= step;

			Vector3 from = transform.position;
			Vector3 to = from + m_pushDirection * step;
			NavMeshHit hit;
			if (NavMeshUtility.Raycast(from, to, out hit, this))
			{
				to = hit.position;
				m_pushDistanceRemaining = 0.0f;
			}
			transform.position = new Vector3(to.x, from.y, to.z);
		}

		private void SetMoving(bool isMoving)
		{
			if (m_isMoving == isMoving)
			{
				return;
			}

			m_isMoving = isMoving;
			if (!isMoving)
			{
				m_currentSpeed = 0.0f;
				m_onMovementStopped.Trigger(this);
			}
			else
			{
				m_onMovementStarted.Trigger(this);
			}
		}

		private float ApplyStatusEffects(float speed)
		{
			if (m_statusEffectManager == null)
			{
				return speed;
			}

			AdjustedValue adjusted = m_statusEffectManager.CalculateValueForStat(speed, StatusEffectType.MovementRate);
			adjusted = m_statusEffectManager.CalculateValueForStat(adjusted, StatusEffectType.MovementRateMult);
			return Mathf.Max(0.0f, adjusted);
		}
	}
}
