using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

/// <summary>
/// A point characters walk to and spend time at. Waypoints chain into patrols through
/// NextWaypoint; a character on its way reserves the waypoint and one standing at it occupies it.
/// </summary>
public class Waypoint : MonoBehaviour, IWaypoint
{
	public enum MovementType
	{
		Walk,
		Run,
		Stealth
	}

	/// <summary>
	/// What a character does on arriving.
	/// </summary>
	public enum WaypointInteractionType
	{
		None,
		Meeting,
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// How close a character must come to count as at the waypoint.
	/// </summary>
	public const float ArrivalDistance = 0.25f;

	private static readonly List<Waypoint> s_activeWaypoints = new List<Waypoint>();

	public MovementType MoveType = MovementType.Walk;

	public WaypointInteractionType InteractionType = WaypointInteractionType.None;

	/// <summary>
	/// Seconds a patrolling character pauses here.
	/// </summary>
	public float PauseTime;

	public Waypoint NextWaypoint;

	public AmbientAnimationGameDataReference AmbientAnimation = new AmbientAnimationGameDataReference();

	/// <summary>
	/// Where the character's model is shown while its ambient animation plays, when that is not
	/// the waypoint itself.
	/// </summary>
	public Transform MeshPoint;

	public bool OrientOnArrival;

	/// <summary>
	/// The character is placed exactly on the waypoint on arrival.
	/// </summary>
	public bool SnapToPosition = true;

	/// <summary>
	/// Passed through without stopping.
	/// </summary>
	public bool IsInstantNavPoint;

	public Game.AlphaControl.FadeOutBehavior OnFadeOut;

	[SerializeField]
	private float m_townieScheduleWeight = 1.0f;

	[SerializeField]
	private bool m_useForWeatherCover;

	private int m_occupiedCount;

	private int m_reservedCount;

	/// <summary>
	/// Whether the characters meeting here are talking.
	/// </summary>
	public bool IsTalking { get; set; }

	public float TownieScheduleWeight
	{
		get { return m_townieScheduleWeight; }
	}

	public bool UseForWeatherCover
	{
		get { return m_useForWeatherCover; }
	}

	/// <summary>
	/// The nearest waypoint marked as weather cover that nobody is using or heading for; null when
	/// there is none.
	/// </summary>
	public static IWaypoint GetWeatherCoverWaypoint(Vector3 position)
	{
		IWaypoint nearest = null;
		float nearestDistanceSq = float.MaxValue;
		for (int i = 0; i < s_activeWaypoints.Count; ++i)
		{
			Waypoint waypoint = s_activeWaypoints[i];
			if (waypoint == null || !waypoint.UseForWeatherCover || waypoint.IsPartiallyOccupied())
			{
				continue;
			}

			float distanceSq = Onyx.Math.Distance2DSquared(position, waypoint.transform.position);
			if (distanceSq < nearestDistanceSq)
			{
				nearestDistanceSq = distanceSq;
				nearest = waypoint;
			}
		}
		return nearest;
	}

	public Waypoint GetWaypoint()
	{
		return this;
	}

	public bool IsPartiallyOccupied()
	{
		return m_occupiedCount > 0 || m_reservedCount > 0;
	}

	public void Occupy()
	{
		++m_occupiedCount;
	}

	public void ClearOccupied()
	{
		if (m_occupiedCount > 0)
		{
			--m_occupiedCount;
		}
	}

	public void Reserve()
	{
		++m_reservedCount;
	}

	public void ClearReservation()
	{
		if (m_reservedCount > 0)
		{
			--m_reservedCount;
		}
	}

	/// <summary>
	/// Whether waypoint lies on the patrol that starts here, following NextWaypoint until the
	/// chain ends or comes back round on itself.
	/// </summary>
	public bool DoesPatrolContain(Waypoint waypoint)
	{
		HashSet<Waypoint> visited = new HashSet<Waypoint>();
		for (Waypoint current = this; current != null && visited.Add(current); current = current.NextWaypoint)
		{
			if (current == waypoint)
			{
				return true;
			}
		}
		return false;
	}

	private void OnEnable()
	{
		if (!s_activeWaypoints.Contains(this))
		{
			s_activeWaypoints.Add(this);
		}
	}

	private void OnDisable()
	{
		s_activeWaypoints.Remove(this);
	}
}
