using UnityEngine;

namespace Game
{
	/// <summary>
	/// A door, which swings open over OpenDuration seconds once opened.
	/// </summary>
	public class Door : OCL
	{
		[SerializeField]
		private float m_openDuration = 1.0f;

		private float m_openedTime = float.NegativeInfinity;

		public bool IsFinishedOpening()
		{
			return CurrentState == GameData.OCLState.Open && Time.time - m_openedTime >= m_openDuration;
		}

		protected override void Open()
		{
			base.Open();
			m_openedTime = Time.time;
		}
	}
}
