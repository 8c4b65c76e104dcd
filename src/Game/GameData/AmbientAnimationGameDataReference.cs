using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Serializable reference to an ambient animation by ID, resolved on first access and cached,
	/// with the time its exit takes where it is placed.
	/// </summary>
	[Serializable]
	public class AmbientAnimationGameDataReference : GameDataReference
	{
		/// <summary>
		/// Seconds the animation's exit plays before the character is free to leave.
		/// </summary>
		public float ExitTime;

		public AmbientAnimationGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public AmbientAnimationGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				// AssignReference guarantees m_data is set, falling back to Empty.
				AssignReference();
				return m_data;
			}
		}

		public override void AssignReference()
		{
			base.AssignReference();
			// A wrong-typed object under this ID counts as missing.
			m_data = ResourceManager.GetGameDataObject(ID) as AmbientAnimationGameData;
			if (m_data == null)
			{
				m_data = AmbientAnimationGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Must stay equal to AmbientAnimationGameData.DataTypeID.
		/// </summary>
		private static Guid[] s_dataTypeIDs = { new Guid(AmbientAnimationGameData.DataTypeID) };
		private AmbientAnimationGameData m_data;
	}
}
