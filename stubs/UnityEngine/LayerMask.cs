// Stand-in for the engine's UnityEngine.LayerMask: the engine's built-in layer names, and further names given the free layers from 8 up as they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly List<string> s_layerNames = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI", string.Empty, string.Empty
		};

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int index = s_layerNames.IndexOf(layerName);
			if (index >= 0)
			{
				return index;
			}
			if (s_layerNames.Count >= 32)
			{
				return -1;
			}
			s_layerNames.Add(layerName);
			return s_layerNames.Count - 1;
		}
	}
}
