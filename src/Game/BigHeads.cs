using UnityEngine;

namespace Game
{
	/// <summary>
	/// The big-heads cheat: while enabled, every character model is shown with an enlarged head.
	/// </summary>
	public static class BigHeads
	{
		public static bool Enabled;

		public const float HeadScale = 2f;

		/// <summary>
		/// Enlarges the head of the target's model. Without a head bone given, the first
		/// transform named Head under the target is used.
		/// </summary>
		public static void Apply(GameObject target, Transform head)
		{
			if (head == null && target != null)
			{
				head = FindHead(target.transform);
			}
			if (head != null)
			{
				head.localScale = Vector3.one * (Enabled ? HeadScale : 1f);
			}
		}

		private static Transform FindHead(Transform parent)
		{
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				if (string.Equals(child.name, "Head", System.StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
				Transform found = FindHead(child);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
