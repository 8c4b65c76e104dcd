using UnityEngine;

namespace Game
{
	/// <summary>
	/// Settings and release of a creature that lurks hidden until it emerges.
	/// </summary>
	public class EmergeController : MonoBehaviour
	{
		/// <summary>
		/// The creature does not look for targets while lurking.
		/// </summary>
		public bool NoScanDuringLurk;

		/// <summary>
		/// The lurking creature is left out of occlusion effects.
		/// </summary>
		public bool NoOcclusionEffect;

		/// <summary>
		/// Set to release the creature from its lurk.
		/// </summary>
		public bool LeaveLurkState { get; set; }
	}
}
