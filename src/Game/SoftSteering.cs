/*
 * Bends a mover's desired heading around one nearby pathing obstacle so that movers slip past each
 * other without repathing. UpdateHeading is the per-frame entry: it ticks cooldowns, bails when
 * off screen or heading into a link corner, picks the nearest mover blocking the path, and aims at
 * a point beside it. If the steered heading would leave the nav mesh or turn too far from the next
 * corner, it falls back to the caller's heading. Obstacles that were dropped or failed sit on a
 * one-second cooldown and are not chosen again meanwhile. SpreadOut reuses the closest moving
 * neighbour recorded during the scan.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class SoftSteering
	{
		const float AvoidanceCastDistance = 4;
		const float AvoidanceCastDistanceSq = AvoidanceCastDistance * AvoidanceCastDistance;
		/// <summary>
		/// World units that SpreadOut moves a target per call when it overlaps its closest
		/// neighbour.
		/// </summary>
		const float NudgeDistance = 0.025f;
		/// <summary>
		/// At most this many obstacles cool down at once; when every slot is taken,
		/// AddCooldownTimer adds nothing.
		/// </summary>
		const int MaxTimers = 4;

		private class CooldownTimer
		{
			public Mover m_mover;
			public float m_timer;
		}
		Mover m_softObstacle;
		Mover m_closestObstacle;
		Mover m_mover;
		Mover.TurnDirection m_turnDirection;
		/// <summary>
		/// Fixed slots reused in place; a slot is free when its m_mover is null.
		/// </summary>
		CooldownTimer[] m_cooldownTimers = new CooldownTimer[MaxTimers];
		/// <summary>
		/// Mirrors the movers held in occupied slots so lookups skip the array; add, expiry and
		/// reset keep both in step.
		/// </summary>
		HashSet<Mover> m_cooldownObjects = new HashSet<Mover>();
		/// <summary>
		/// This is the heading that is being desired by the actual mover. The mover cannot actually use this heading because they don't know the soft steering exists.
		/// We replace our version of this heading in UpdateHeading
		/// </summary>
		Vector2 m_desiredHeading = Vector2.zero;
		
		public Mover SoftObstacle
		{
			get
			{
				return m_softObstacle;
			}
		}
		/// <summary>
		/// Must run before UpdateHeading, because UpdateTimers reads the slots allocated here.
		/// </summary>
		public void Initialize(Mover mover)
		{
			m_mover = mover;

			for (int i = 0; i < MaxTimers; ++i)
			{
				m_cooldownTimers[i] = new CooldownTimer();
			}
		}

		public void DrawDebug()
		{
		}
		/// <summary>
		/// Returns the caller's heading unchanged when nothing blocks; otherwise
		/// SteerAroundObstacles overwrites m_desiredHeading with the detour heading.
		/// </summary>
		public Vector2 UpdateHeading(float dt, Vector2 desiredHeading)
		{
			m_desiredHeading = desiredHeading;
			UpdateTimers();
			if (!AllowSoftSteering())
			{
				Stop();
				return m_desiredHeading;
			}
			Mover newSoftObstacle = SteerAroundObstacles(dt);
			// Whenever the obstacle changes, including to none, the old one cools down so the
			// mover does not swing straight back to it.
			if (newSoftObstacle != m_softObstacle)
			{
				if (m_softObstacle != null)
				{
					AddCooldownTimer(m_softObstacle);
				}
			}
			m_softObstacle = newSoftObstacle;
			if (m_softObstacle != null)
			{
				// On failure the obstacle stays set but is placed on cooldown, so next frame's
				// scan skips it.
				if (IsSteeringOffNavMesh(dt, m_desiredHeading))
				{
					m_desiredHeading = desiredHeading;
					AddCooldownTimer(m_softObstacle);
				}
			}
			return m_desiredHeading;
		}
		/// <summary>
		/// Leaves the cooldown timers running.
		/// </summary>
		public void Stop()
		{
			m_softObstacle = null;
			m_closestObstacle = null;
		}
		void AddCooldownTimer(Mover obstacle)
		{
			if (m_cooldownObjects.Contains(obstacle))
			{
				return;
			}
			for (int i = 0; i < MaxTimers; ++i)
			{
				CooldownTimer cooldown = m_cooldownTimers[i];
				if (cooldown.m_mover == null)
				{
					cooldown.m_mover = obstacle;
					// Seconds; UpdateTimers subtracts Time.deltaTime and frees the slot once this
					// drops below zero.
					cooldown.m_timer = 1;
					m_cooldownObjects.Add(obstacle);
					break;
				}
			}
		}
		public void ResetCooldownTimers()
		{
			for (int i = 0; i < MaxTimers; ++i)
			{
				m_cooldownTimers[i].m_mover = null;
				m_cooldownTimers[i].m_timer = 0;
			}
			m_cooldownObjects.Clear();
		}
		public void UpdateTimers()
		{
			for (int i = 0; i < MaxTimers; ++i)
			{
				CooldownTimer cooldown = m_cooldownTimers[i];
				if (cooldown.m_mover == null)
				{
					continue;
				}
				cooldown.m_timer -= Time.deltaTime;
				if (cooldown.m_timer < 0.0f)
				{
					m_cooldownObjects.Remove(cooldown.m_mover);
					cooldown.m_mover = null;
				}
			}
		}
		/// <summary>
		/// Picks the nearest mover ahead whose centre lies within this mover's radius of the
		/// heading line, then heads for a point one radius beside where that line meets the circle
		/// around it.
		/// </summary>
		Mover SteerAroundObstacles(float dt)
		{
			Transform myXform = m_mover.transform;
			Vector2 heading = m_desiredHeading;
			Vector2 myPos = Onyx.Math.ToVector2(myXform.position);
			Mover blockingMover = null;
			// Holds the squared distance of the best blocker so far, so a farther candidate is
			// rejected.
			float dotToUse = float.MaxValue;
			Vector2 blockingDirection = Vector2.zero;
			Vector2 blockingIntersection = Vector2.zero;

			Vector2 myCorner = Onyx.Math.ToVector2(m_mover.NextCorner);
			Vector2 myRawDirection = myCorner - myPos;
			// A plain distance, not squared.
			float myDistanceSqToCorner = myRawDirection.magnitude;
			
			// Find the closest obstacle for spread out
			float closestMoveObstacleDistanceSq = float.MaxValue;

			RangeManager rangeManager = RangeManager.Instance;
			RangeManager.Data rangeData = rangeManager.GetMoverRange(myXform.position.x, AvoidanceCastDistance);
			for (int i = rangeData.m_start; i < rangeData.m_end; ++i)
			{
				Mover pathingMover = rangeManager.GetMover(i);
				if (pathingMover == null ||
					pathingMover == m_mover ||
					!pathingMover.IsPathingObstacle())
				{
					continue;
				}
				var pathingXform = pathingMover.transform;
				Vector2 pathingPos = Onyx.Math.ToVector2(pathingXform.position);
				var rawDirection = pathingPos - myPos;
				var direction = rawDirection.normalized;
				float distanceSq = rawDirection.sqrMagnitude;

				// This is recorded before the cooldown and blocking tests, so SpreadOut can use a
				// neighbour that is cooling down; stationary movers and those steering around this
				// one are left out.
				if (distanceSq < closestMoveObstacleDistanceSq && pathingMover.IsMoving && pathingMover.SoftSteering.SoftObstacle != m_mover)
				{
					m_closestObstacle = pathingMover;
					closestMoveObstacleDistanceSq = distanceSq;
				}

				// is our soft obstacle still a good one?
				if (m_cooldownObjects.Contains(pathingMover) )
				{
					continue;
				}
				// if it is already steering around me
				if (pathingMover.SoftSteering.SoftObstacle == m_mover)
				{
					// If we are not on the player team, never steer to a player team mover that is already steering around me.
					if (!IsPlayerSteerTeam(m_mover))
						continue;

					// If we are both on the player team, ignore
					if (IsPlayerSteerTeam(pathingMover) && IsPlayerSteerTeam(m_mover))
						continue;
				}
				if (distanceSq > dotToUse)
				{
					continue;
				}
				// Obstacles past the next corner are ignored: with the corner 3 away and obstacle
				// radius 0.5, anything with distanceSq above 12.25 is skipped.
				float maxDistanceFromCorner = myDistanceSqToCorner + pathingMover.Radius;
				if (distanceSq > maxDistanceFromCorner * maxDistanceFromCorner)
				{
					continue;
				}
				var goal = m_mover.Goal;
				// An obstacle sitting on the goal is not avoided, or the mover could never arrive.
				if (Onyx.Math.Distance2DSquared(pathingXform.position, goal) < pathingMover.Radius * pathingMover.Radius)
				{
					continue;
				}
				if (Vector2.Dot(direction, heading) < 0f)
				{
					continue;
				}
				// Finds the point on the heading line nearest the obstacle's centre; only this
				// mover's radius decides whether the line passes close enough.
				float projected = Vector2.Dot(heading, rawDirection);
				Vector2 projectedPoint = myPos + heading * projected;
				Vector2 projectionOffset = pathingPos - projectedPoint;
				float radius = m_mover.Radius;
				radius *= radius;
				if (projectionOffset.sqrMagnitude > radius - 0.001f)
				{
					continue;
				}
				float offsetSq = projectionOffset.sqrMagnitude;
				// Radius 0.5 and offset 0.3 give a = 0.4, so with projected 2 the intersection
				// lies 1.6 along the heading.
				float a = Mathf.Sqrt(radius - offsetSq);
				float avoidanceProjection = projected - a;
				blockingIntersection = myPos + heading * avoidanceProjection;
				blockingMover = pathingMover;
				dotToUse = distanceSq;
				blockingDirection = direction;
			}
			if (blockingMover == null)
			{
				return null;
			}
			// The turn side is chosen only for a new blocker and kept while it remains, so the
			// detour does not flip each frame.
			bool firstAvoidance = blockingMover != m_softObstacle;
			if (firstAvoidance)
			{
				m_turnDirection = CalculateTurnDirection(blockingMover, myPos, heading);
			}
			if (m_turnDirection == Mover.TurnDirection.None)
			{
				return null;
			}

			Vector2 steeringPerpendicular = Vector2.zero;
			if (m_turnDirection == Mover.TurnDirection.Left)
			{
				// Rotates the direction to the blocker 90 degrees counter-clockwise for Left and
				// clockwise for Right.
				steeringPerpendicular = new Vector2(-blockingDirection.y, blockingDirection.x);
			}
			else
			{
				steeringPerpendicular = new Vector2(blockingDirection.y, -blockingDirection.x);
			}

			steeringPerpendicular.Normalize();
			float myRadius = m_mover.Radius;
			Vector2 tempTarget = blockingIntersection + steeringPerpendicular * myRadius;
			m_desiredHeading = tempTarget - myPos;
			m_desiredHeading.Normalize();
			return blockingMover;
		}
		bool IsRight(Vector2 forward, Vector2 offset)
		{
			// Negated 2D cross product: forward (0,1) and offset (1,0) give 1, so the offset
			// counts as right.
			return (-forward.x * offset.y + forward.y * offset.x > 0.0F) ? true : false;
		}

		/// <summary>
		/// Decide which way to go around the blocking object.
		/// </summary>
		Mover.TurnDirection CalculateTurnDirection(Mover obstacle, Vector2 patherPos, Vector2 heading)
		{
			Mover.TurnDirection direction = Mover.TurnDirection.Left;

			Vector2 nextCorner = Onyx.Math.ToVector2(m_mover.NextCorner);
			Vector2 patherToCorner = nextCorner - patherPos;
			Transform obstacleXform = obstacle.transform;
			Vector2 obstaclePos = Onyx.Math.ToVector2(obstacleXform.position);
			Vector2 patherToObstacle = obstaclePos - patherPos;
			Vector2 patherToObstacleDirection = patherToObstacle.normalized;
			Vector2 patherToCornerDirection = patherToCorner.normalized;

			// Passes on the side away from the obstacle, measured against the direction to the
			// next corner.
			if (IsRight(patherToCornerDirection, patherToObstacleDirection))
			{
				direction = Mover.TurnDirection.Left;
			}
			else
			{
				direction = Mover.TurnDirection.Right;
			}

			UnityEngine.AI.NavMeshHit hitInfo;
			float extentsX = m_mover.Radius;
			Vector2 steeroffDirection = Vector2.zero;
			if (direction == Mover.TurnDirection.Left)
			{
				steeroffDirection = new Vector2(-patherToObstacleDirection.y, patherToObstacleDirection.x);
			}
			else
			{
				steeroffDirection = new Vector2(patherToObstacleDirection.y, -patherToObstacleDirection.x);
			}
			if (NavMeshUtility.FindClosestEdge(obstacleXform.position, out hitInfo, obstacle))
			{
				float distanceToEdge = hitInfo.distance;
				// Only when the obstacle is nearer a nav mesh edge than this mover's radius can
				// the chosen side run off the mesh.
				if (distanceToEdge < extentsX)
				{
					var dot = Vector2.Dot(Onyx.Math.ToVector2(hitInfo.normal), steeroffDirection);
					// Cos of half pi is about zero, so this flips the side when the steer-off
					// direction points against the edge normal.
					if (dot < Mathf.Cos(Mathf.PI * 0.5f))
					{
						if (direction == Mover.TurnDirection.Left)
						{
							direction = Mover.TurnDirection.Right;
						}
						else
						{
							direction = Mover.TurnDirection.Left;
						}
					}
				}
			}
			return direction;
		}

		/// <summary>
		/// Only shift position when mover is on the same plane
		/// </summary>
		public Vector3 SpreadOut(Vector3 targetPos)
		{
			// Pushes the target away from the closest neighbour when they overlap: radii 0.5 and
			// 0.5 nudge any target closer than 1.
			if (m_closestObstacle != null)
			{
				//Inner radius used for collision avoidance so character step away their closest moving neighbour
				var pathingPos = m_closestObstacle.transform.position;
				var distanceSq = Onyx.Math.Distance2DSquared(targetPos, pathingPos);
				var radius = m_mover.Radius + m_closestObstacle.Radius;
				radius *= radius;
				if (distanceSq < radius)
				{
					var nudgeDir = Onyx.Math.Subtract2D(targetPos, pathingPos);
					if (nudgeDir.sqrMagnitude > float.Epsilon)
					{
						nudgeDir.Normalize();
					}
					else
					{
						// Coincident points have no direction, so a fixed one is used.
						nudgeDir = Vector2.right;
					}
					nudgeDir *= NudgeDistance;
					targetPos += Onyx.Math.ToVector3(nudgeDir);
				}
			}
			return targetPos;
		}
		bool IsSteeringOffNavMesh(float dt, Vector2 heading)
		{
			Transform moverTransform = m_mover.transform;
			Vector2 myPos = Onyx.Math.ToVector2(moverTransform.position);
			Vector2 nextCorner = Onyx.Math.ToVector2(m_mover.NextCorner);
			Vector2 directionTonextCorner = (nextCorner - myPos);
			directionTonextCorner.Normalize();
			// A dot below 0.3 means the heading is more than about 72 degrees off the corner,
			// which is also reported as failure.
			if (Vector2.Dot(directionTonextCorner, heading) < 0.3f)
			{
				// we don't have potential to get off the nav-mesh...let the regular steering solve any potential intersection problem.
				return true;
			}
			float desiredSpeed = (m_mover.DesiredSpeed * m_mover.SpeedModifier * m_mover.SteeringSpeedModifier);
			desiredSpeed = Mathf.Max(0.0f, desiredSpeed);
			float displacement = (desiredSpeed * dt);
			// Speed 4 with dt 0.016 gives 0.064, raised to the 0.2 floor so the probe reaches far
			// enough.
			if (displacement < 0.2f)
			{
				// this is not a very scientific result as to how far our predicted steering will go...this pad is arbitrary and has been chosen by feel
				// to make sure we stop our pathing from self-intersecting.
				displacement = 0.2f;
			}
			Vector3 moveSample = moverTransform.position + Onyx.Math.ToVector3(heading) * displacement;
			Vector3 sampleLocationOut = Vector3.zero;
			if (!NavMeshUtility.GetPositionOnNavMesh( moveSample, m_mover, out sampleLocationOut ))
			{
				return true;
			}
			return false;
		}
		bool IsPlayerSteerTeam(Mover pathingMover)
		{
			// A mover with no controller or faction counts as non-player.
			AIController aiController = pathingMover.AIController;
			if (aiController != null) 
			{
				Faction faction = aiController.Faction;
				if (faction != null && faction.IsInPlayerFaction) 
				{
					return true;
				}
			}
			return false;
		}
		bool AllowSoftSteering()
		{
			if (!m_mover.IsOnScreen(false))
			{
				return false;
			}			
			int nextCornerIndex = m_mover.NextCornerIndex;
			var path = m_mover.Path;
			var cornersLink = path.CornersLink;
			// Corners and link flags share an index, so the bounds check guards a shorter link
			// list.
			if (cornersLink != null && nextCornerIndex < cornersLink.Count)
			{
				var nextCornerIsLink = cornersLink[nextCornerIndex];
				if (nextCornerIsLink)
				{
					return false;
				}
			}
			return true;
		}
	}
}
