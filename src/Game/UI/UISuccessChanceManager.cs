using System;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The colours of the hit-chance and penetration numbers shown over a target, and the alpha of
	/// their glows.
	/// </summary>
	public class UISuccessChanceManager : SingletonBehavior<UISuccessChanceManager>
	{
		[Serializable]
		public class ColorPair
		{
			public Color Text = Color.white;
			public Color Background = Color.white;
		}

		[Range(0f, 1f)]
		public float Alpha = 1f;

		[Tooltip("Colours of hit chances, from the lowest chance to the highest.")]
		public ColorPair[] HitColors = new ColorPair[0];

		[Tooltip("Colours of penetration results, one per penetration threshold.")]
		public ColorPair[] PenArmorColors = new ColorPair[0];

		public ColorPair UnknownColors = new ColorPair();

		/// <summary>
		/// The colours of the band the ratio falls in: with four colours, 0.3 takes the second.
		/// </summary>
		public ColorPair GetHitColorsForRatio(float ratio)
		{
			if (HitColors.Length == 0)
			{
				return UnknownColors;
			}
			int index = Mathf.Clamp(Mathf.FloorToInt(Mathf.Clamp01(ratio) * HitColors.Length), 0, HitColors.Length - 1);
			return HitColors[index];
		}

		public ColorPair GetPenArmorColors(int thresholdIndex)
		{
			if (PenArmorColors.Length == 0)
			{
				return UnknownColors;
			}
			return PenArmorColors[Mathf.Clamp(thresholdIndex, 0, PenArmorColors.Length - 1)];
		}
	}
}
