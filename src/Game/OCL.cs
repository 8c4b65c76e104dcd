using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An openable, closable, lockable object. Using it opens it when closed and closes it when
	/// open; a locked one stays shut.
	/// </summary>
	public class OCL : Usable
	{
		[SerializeField]
		private OCLState m_currentState = OCLState.Closed;

		public OCLState CurrentState
		{
			get { return m_currentState; }
		}

		public override void PrerequisiteAction(GameObject user)
		{
			base.PrerequisiteAction(user);
			switch (m_currentState)
			{
				case OCLState.Closed:
					Open();
					break;
				case OCLState.Open:
					Close();
					break;
			}
		}

		protected virtual void Open()
		{
			m_currentState = OCLState.Open;
		}

		protected virtual void Close()
		{
			m_currentState = OCLState.Closed;
		}
	}
}
