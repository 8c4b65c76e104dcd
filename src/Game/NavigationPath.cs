/*
 * Holds a path as two pairs of parallel lists: a corner list and a flag list marking which corners
 * are links, once for the raw nav mesh path and once for the final navigation path. The
 * InitializeNavMeshPath overloads fill the raw pair. One of the navigation initializers then fills
 * the final pair and sets the status, either from network vertices or by copying the raw pair.
 * Every initializer appends rather than replaces, so Clear must run before the object is reused;
 * the constructor calls it for the first use.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace Game {

public class NavigationPath {

	NavMeshPathStatus m_navigationPathStatus;
	Vector2 m_closestUnreachablePosition;
	float m_closestPossibleDistance;

	List<Vector3>	m_navMeshCorners 		= new List<Vector3>(20);
	List<bool>		m_navMeshCornersLink 	= new List<bool>(20);
	List<Vector3>	m_navigationCorners 	= new List<Vector3>(20);
	List<bool> 		m_navigationCornersLink = new List<bool>(20);

	public NavigationPath () {
		Clear();
	}

	public NavMeshPathStatus Status { get { return m_navigationPathStatus; }}
	public Vector2 ClosestUnreachablePosition { get { return m_closestUnreachablePosition; }}
	public float ClosestPossibleDistance { get { return m_closestPossibleDistance; }}

	public void Clear () {
		m_navMeshCorners.Clear();
		m_navMeshCornersLink.Clear();
		m_navigationCorners.Clear();
		m_navigationCornersLink.Clear();
		m_navigationPathStatus = NavMeshPathStatus.PathInvalid;
		m_closestPossibleDistance = 0;
		m_closestUnreachablePosition = Vector3.zero;
	}

	public void InitializeNavMeshPath (List<Vector3> corners, List<NavMeshInfo.OffMeshLinkInfo> cornersLink, NavMeshPathStatus status ) {
		m_navMeshCorners.AddRange(corners);
		for ( int i = 0, count = cornersLink.Count; i < count; ++i ) {
			var linkInfo = cornersLink[i];
			// Only whether link info exists is kept; a null entry marks an ordinary corner,
			// keeping the flag list index-aligned with the corner list.
			m_navMeshCornersLink.Add( linkInfo != null );
		}
	}

	public void InitializeNavMeshPath (Vector3[] corners, List<NavMeshInfo.OffMeshLinkInfo> cornersLink, NavMeshPathStatus status ) {
		m_navMeshCorners.AddRange(corners);
		for ( int i = 0, count = cornersLink.Count; i < count; ++i ) {
			var linkInfo = cornersLink[i];
			m_navMeshCornersLink.Add( linkInfo != null );
		}
	}

	public void InitializeNavigationPathComplete ( List<PathingNetwork.Vertex> corners ) {
		for ( int i = 0, count = corners.Count; i < count; ++i ) {
			m_navigationCorners.Add( corners[i].NavMeshPosition );
			m_navigationCornersLink.Add( corners[i].IsNavMeshLink );
		}
		m_navigationPathStatus = NavMeshPathStatus.PathComplete;
	}

	public void InitializeNavigationPathPartial ( List<PathingNetwork.Vertex> corners, PathingNetwork.Vertex closestUnreachableVertex ) {
		for ( int i = 0, count = corners.Count; i < count; ++i ) {
			m_navigationCorners.Add( corners[i].NavMeshPosition );
			m_navigationCornersLink.Add( corners[i].IsNavMeshLink );
		}
		m_closestUnreachablePosition = closestUnreachableVertex.Position;
		// Throws if corners is empty. The distance uses the Vector2 Position, not NavMeshPosition:
		// a last corner at (3,4) and an unreachable vertex at (0,0) give 5.
		Vector2 closestCorner = corners[corners.Count-1].Position;
		m_closestPossibleDistance = (closestCorner - closestUnreachableVertex.Position).magnitude;
		m_navigationPathStatus = NavMeshPathStatus.PathPartial;
	}

	public void InitializeNavigationPathClear () {
		// Reuses the raw nav mesh corners and link flags unchanged as the final path.
		m_navigationCorners.AddRange(m_navMeshCorners);
		m_navigationCornersLink.AddRange(m_navMeshCornersLink);
		m_navigationPathStatus = NavMeshPathStatus.PathComplete;
	}

	public void DrawDebug () {
		// Starts at 1 so each arrow joins a corner to the one before it; fewer than two corners
		// draw nothing.
		for ( int i = 1, count = m_navigationCorners.Count; i < count; ++i ) {
			GUIHelper.DrawArrow( m_navigationCorners[i-1], m_navigationCorners[i], Color.white );
		}
	}
}

}
