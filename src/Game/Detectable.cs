using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A hidden object, such as a trap, that characters find by perception. Every enabled one is in
	/// ActiveDetectables.
	/// </summary>
	public class Detectable : MonoBehaviour
	{
		private static readonly List<Detectable> s_activeDetectables = new List<Detectable>();

		/// <summary>
		/// How hard the object is to find; each point takes one from the finder's detection range.
		/// </summary>
		[SerializeField]
		private int m_difficulty;

		public static List<Detectable> ActiveDetectables
		{
			get { return s_activeDetectables; }
		}

		public bool IsDetected { get; private set; }

		public Trap Trap
		{
			get { return GetComponent<Trap>(); }
		}

		public Usable Usable
		{
			get { return GetComponent<Usable>(); }
		}

		public int GetDifficulty()
		{
			return m_difficulty;
		}

		public void Detect(GameObject detector)
		{
			IsDetected = true;
		}

		private void OnEnable()
		{
			if (!s_activeDetectables.Contains(this))
			{
				s_activeDetectables.Add(this);
			}
		}

		private void OnDisable()
		{
			s_activeDetectables.Remove(this);
		}
	}
}
