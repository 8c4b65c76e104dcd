// Stand-in for the UI widget kit's TweenAlpha: tweens a widget's alpha between two values; the alpha follows the factor at once.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;

	public float to = 1f;

	public float value
	{
		get { return Mathf.Lerp(from, to, tweenFactor); }
	}
}
