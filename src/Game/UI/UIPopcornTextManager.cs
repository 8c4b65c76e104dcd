using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Text that pops up over a character: damage and healing numbers, notices, warnings, and the
	/// names of status effects as they begin and end. This build draws no interface, so nothing
	/// shows.
	/// </summary>
	public static class UIPopcornTextManager
	{
		public static void ShowNumber(float amount, GameObject target)
		{
		}

		public static void ShowNumber(DamageInfo damage, GameObject target)
		{
		}

		public static void ShowNotice(string text, GameObject target, float duration)
		{
		}

		public static void ShowWarning(string text, GameObject target)
		{
		}

		public static void ShowEffectBeginText(string effectName, GameObject target)
		{
		}

		public static void ShowEffectEndText(string effectName, bool isCounter, GameObject target)
		{
		}
	}
}
