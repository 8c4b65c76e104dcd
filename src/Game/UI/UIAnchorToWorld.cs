using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps an interface widget over an object of the world, PixelOffset pixels off it on screen.
	/// </summary>
	public class UIAnchorToWorld : MonoBehaviour
	{
		public Vector2 PixelOffset;

		private GameObject m_anchor;
		private Faction m_anchorFaction;

		public GameObject Anchor
		{
			get { return m_anchor; }
			set
			{
				m_anchor = value;
				m_anchorFaction = m_anchor != null ? m_anchor.GetComponent<Faction>() : null;
				UpdatePosition();
			}
		}

		/// <summary>
		/// The faction of the object followed; null when it has none.
		/// </summary>
		public Faction AnchorFaction
		{
			get { return m_anchorFaction; }
		}

		private void LateUpdate()
		{
			UpdatePosition();
		}

		public void UpdatePosition()
		{
			if (m_anchor == null)
			{
				return;
			}
			Camera worldCamera = Camera.main;
			Camera uiCamera = InGameUIManager.NGUICamera;
			if (worldCamera == null || uiCamera == null)
			{
				return;
			}
			Vector3 screen = worldCamera.WorldToScreenPoint(m_anchor.transform.position);
			screen.x += PixelOffset.x;
			screen.y += PixelOffset.y;
			Vector3 position = uiCamera.ScreenToWorldPoint(screen);
			position.z = transform.position.z;
			transform.position = position;
		}
	}
}
