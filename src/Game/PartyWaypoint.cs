using UnityEngine;

namespace Game
{
	/// <summary>
	/// A place in a level where the party is put or sent to stand.
	/// </summary>
	public class PartyWaypoint : MonoBehaviour
	{
	}
}
