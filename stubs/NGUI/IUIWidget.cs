// Stand-in for the UI widget kit's IUIWidget: what a layout anchor or stretch can follow.
using UnityEngine;

public interface IUIWidget
{
	Transform cachedTransform { get; }

	Vector2 localSize { get; }
}
