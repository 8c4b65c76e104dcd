using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Fades a character in and out: Hide fades it to invisible, Show back to fully visible, over
	/// FadeTime seconds. A fade-out asked for by a waypoint ends with the character put away as the
	/// waypoint says.
	/// </summary>
	public class AlphaControl : OnyxBehavior
	{
		public enum FadeOutBehavior
		{
			None,
			Deactivate,
			Destroy
		}

		public float FadeTime = 0.5f;

		private float m_alpha = 1f;
		private float m_targetAlpha = 1f;
		private bool m_occlusionEnabled = true;
		private FadeOutBehavior m_fadeOutBehavior = FadeOutBehavior.None;

		/// <summary>
		/// How visible the object is now, from 0 (hidden) to 1 (fully visible).
		/// </summary>
		public float Alpha
		{
			get { return m_alpha; }
		}

		/// <summary>
		/// Fades the object out, then deactivates or destroys it as asked.
		/// </summary>
		public static void HandleFadeOutBehavior(GameObject obj, FadeOutBehavior behavior)
		{
			if (obj == null)
			{
				return;
			}
			AlphaControl alphaControl = ResourceManager.GetOrAddComponent<AlphaControl>(obj);
			alphaControl.m_fadeOutBehavior = behavior;
			alphaControl.Hide();
		}

		public void Show()
		{
			m_targetAlpha = 1f;
			m_fadeOutBehavior = FadeOutBehavior.None;
		}

		public void Hide()
		{
			m_targetAlpha = 0f;
		}

		/// <summary>
		/// Whether the character shows through what stands between it and the camera.
		/// </summary>
		public void EnableOcclusion(bool enable)
		{
			m_occlusionEnabled = enable;
		}

		/// <summary>
		/// Applies the current alpha again, to parts of the model that were swapped in since.
		/// </summary>
		public void Refresh()
		{
			SetAlpha(m_alpha);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_alpha == m_targetAlpha)
			{
				return;
			}
			float step = FadeTime > 0f ? Time.deltaTime / FadeTime : 1f;
			SetAlpha(m_alpha < m_targetAlpha ? Mathf.Min(m_targetAlpha, m_alpha + step) : Mathf.Max(m_targetAlpha, m_alpha - step));

			if (m_alpha <= 0f && m_targetAlpha <= 0f)
			{
				FadeOutBehavior behavior = m_fadeOutBehavior;
				m_fadeOutBehavior = FadeOutBehavior.None;
				if (behavior == FadeOutBehavior.Deactivate)
				{
					gameObject.SetActive(false);
				}
				else if (behavior == FadeOutBehavior.Destroy)
				{
					ResourceManager.DestroyGameObject(gameObject);
				}
			}
		}

		private void SetAlpha(float alpha)
		{
			m_alpha = Mathf.Clamp01(alpha);
		}
	}
}
