using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Text that pops up over a character: damage and healing numbers, notices, warnings, and the
	/// names of status effects as they begin and end. Each shows over its target in the colour of
	/// its kind, then goes away after its time.
	/// </summary>
	public static class UIPopcornTextManager
	{
		private const float Duration = 2f;

		/// <summary>
		/// A positive amount is health lost, a negative one health gained.
		/// </summary>
		public static void ShowNumber(float amount, GameObject target)
		{
			Show(amount.ToStringLocal(), amount > 0f ? Color.red : new Color(0f, 1f, 0f, 1f), target, Duration);
		}

		public static void ShowNumber(DamageInfo damage, GameObject target)
		{
			ShowNumber(damage.FinalAdjustedDamage, target);
		}

		public static void ShowNotice(string text, GameObject target, float duration)
		{
			Show(text, Color.white, target, duration);
		}

		public static void ShowWarning(string text, GameObject target)
		{
			Show(text, Color.yellow, target, Duration);
		}

		public static void ShowEffectBeginText(string effectName, GameObject target)
		{
			Show(effectName, Color.cyan, target, Duration);
		}

		public static void ShowEffectEndText(string effectName, bool isCounter, GameObject target)
		{
			Show(effectName, Color.gray, target, Duration);
		}

		private static void Show(string text, Color color, GameObject target, float duration)
		{
			var popup = new GameObject("PopcornText");
			popup.transform.SetParent(target.transform, false);
			popup.transform.localPosition = Vector3.up * 2f;
			TextMeshPro label = popup.AddComponent<TextMeshPro>();
			label.text = text;
			label.color = color;
			Object.Destroy(popup, duration);
		}
	}
}
