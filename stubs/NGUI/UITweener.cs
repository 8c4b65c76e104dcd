// Stand-in for the UI widget kit's UITweener: the base of the tweens; it keeps its factor and direction, nothing moves.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float tweenFactor { get; set; }

	public bool isForward { get; private set; } = true;

	public void Play(bool forward)
	{
		isForward = forward;
		enabled = true;
	}

	public void ResetToStart()
	{
		ResetTo(0f);
	}

	public void ResetTo(float factor)
	{
		tweenFactor = Mathf.Clamp01(factor);
	}
}
