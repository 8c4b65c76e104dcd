/*
 * Exposes the four corner points of an area bounded by two off-mesh links, taking start and end
 * points from each link's transforms, plus the area's other links; direction is read from the
 * start link alone.
 */
using UnityEngine;
using UnityEngine.AI;

public class OffMeshArea : MonoBehaviour 
{
	[SerializeField] OffMeshLink m_areaStart;
	[SerializeField] OffMeshLink m_areaEnd;
	[SerializeField] OffMeshLink[] m_areaLinks;

	public OffMeshLink[] Links 			{ get { return m_areaLinks; }}
	public Vector3 StartSideLeft 		{ get { return m_areaStart.startTransform.position; } }
	public Vector3 StartSideRight 		{ get { return m_areaEnd.startTransform.position; } }
	public Vector3 EndSideLeft 			{ get { return m_areaStart.endTransform.position; } }
	public Vector3 EndSideRight 		{ get { return m_areaEnd.endTransform.position; } }
	public bool BiDirectional 			{ get { return m_areaStart.biDirectional; } }
}
