using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps the bounds of the widgets below it, for laying out what sits around them.
	/// </summary>
	public class UIBoundsParent : MonoBehaviour
	{
		public Bounds Bounds { get; private set; }

		/// <summary>
		/// Measures the active widgets below again, in this object's space.
		/// </summary>
		public void Reposition()
		{
			bool any = false;
			Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
			{
				Vector3 center = transform.InverseTransformPoint(widget.transform.position);
				Bounds widgetBounds = new Bounds(center, new Vector3(widget.width, widget.height, 0f));
				if (any)
				{
					bounds.Encapsulate(widgetBounds);
				}
				else
				{
					bounds = widgetBounds;
					any = true;
				}
			}
			Bounds = bounds;
		}
	}
}
