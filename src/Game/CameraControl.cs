using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game camera's controller: its zoom settings, the smart camera's follow and the screen
	/// shake. The scene's controller is found, or made, the first time it is asked for.
	/// </summary>
	public class CameraControl : OnyxBehavior
	{
		private static CameraControl s_instance;

		/// <summary>
		/// Seconds a shake lasts, indexed by ScreenShakeType.
		/// </summary>
		public float[] ShakeDurations = { 0f, 0.1f, 0.2f, 0.3f, 0.5f, 0.75f, 1f };

		/// <summary>
		/// How far a shake moves the camera, in metres, indexed by ScreenShakeType.
		/// </summary>
		public float[] ShakeStrengths = { 0f, 0.02f, 0.05f, 0.1f, 0.2f, 0.35f, 0.5f };

		private readonly CameraSyncSettings m_syncSettings = new CameraSyncSettings();
		private float m_shakeTimeRemaining;
		private float m_shakeStrength;
		private Vector3 m_shakeOffset;

		public static CameraControl Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<CameraControl>();
					if (s_instance == null)
					{
						s_instance = new GameObject("CameraControl").AddComponent<CameraControl>();
					}
				}
				return s_instance;
			}
		}

		public CameraSyncSettings SyncSettings
		{
			get { return m_syncSettings; }
		}

		/// <summary>
		/// Seconds the running shake has left; 0 when the camera is still.
		/// </summary>
		public float ShakeTimeRemaining
		{
			get { return m_shakeTimeRemaining; }
		}

		public float GetShakeDuration(ScreenShakeType type)
		{
			return Lookup(ShakeDurations, type);
		}

		public float GetShakeStrength(ScreenShakeType type)
		{
			return Lookup(ShakeStrengths, type);
		}

		/// <summary>
		/// A shake never weakens one already running: the longer time and the stronger strength
		/// are kept.
		/// </summary>
		public void ScreenShake(float duration, float strength)
		{
			m_shakeTimeRemaining = Mathf.Max(m_shakeTimeRemaining, duration);
			m_shakeStrength = m_shakeTimeRemaining > 0f ? Mathf.Max(m_shakeStrength, strength) : 0f;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_shakeTimeRemaining > 0f)
			{
				m_shakeTimeRemaining = Mathf.Max(0f, m_shakeTimeRemaining - Time.unscaledDeltaTime);
				if (m_shakeTimeRemaining <= 0f)
				{
					m_shakeStrength = 0f;
				}
			}

			Vector3 position = transform.position - m_shakeOffset;
			if (SmartCamera.Instance != null && SmartCamera.Instance.ShouldUseSmartCameraFocusLocation())
			{
				position = SmartCamera.Instance.GetCameraFocusLocation(position);
			}
			m_shakeOffset = m_shakeStrength > 0f ? transform.rotation * (Vector3)(Random.insideUnitCircle * m_shakeStrength) : Vector3.zero;
			transform.position = position + m_shakeOffset;
		}

		protected override void OnyxDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
			base.OnyxDestroy();
		}

		private static float Lookup(float[] table, ScreenShakeType type)
		{
			int index = (int)type;
			if (table == null || index < 0 || index >= table.Length)
			{
				return 0f;
			}
			return table[index];
		}
	}
}
