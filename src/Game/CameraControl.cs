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
		private Camera m_camera;
		private float m_baseFieldOfView;
		private float m_baseOrthographicSize;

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

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_camera = GetComponent<Camera>();
			if (m_camera != null)
			{
				m_baseFieldOfView = m_camera.fieldOfView;
				m_baseOrthographicSize = m_camera.orthographicSize;
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_camera != null)
			{
				float zoom = m_syncSettings.GetZoomLevel();
				m_camera.orthographicSize = m_baseOrthographicSize * zoom;
				m_camera.fieldOfView = (float)(System.Math.Atan(System.Math.Tan(m_baseFieldOfView * System.Math.PI / 360.0) * zoom) * 360.0 / System.Math.PI);
			}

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
