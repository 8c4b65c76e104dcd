using UnityEngine;

namespace Game
{
	/// <summary>
	/// Helpers for the render layers objects sit on.
	/// </summary>
	public static class LayerUtility
	{
		public const int DefaultLayerIndex = 0;

		public static int FindLayerValue(string layerName)
		{
			return LayerMask.NameToLayer(layerName);
		}

		/// <summary>
		/// Moves the object and everything below it to the layer, except parts already placed on a
		/// layer of their own.
		/// </summary>
		public static void SetLayerRecursiveIfDefault(GameObject obj, int layer)
		{
			if (obj == null)
			{
				return;
			}
			if (obj.layer == DefaultLayerIndex)
			{
				obj.layer = layer;
			}
			Transform transform = obj.transform;
			for (int i = 0; i < transform.childCount; ++i)
			{
				SetLayerRecursiveIfDefault(transform.GetChild(i).gameObject, layer);
			}
		}
	}
}
