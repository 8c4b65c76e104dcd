// Stand-in for the UI widget kit's UICamera: hands input to the widget under the pointer. Nothing is hit-tested here; Notify delivers an event (OnClick, OnHover, OnTooltip, ...) to a widget as the kit does, by message.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	/// <summary>
	/// Sends the event to every script on the object; an inactive object receives nothing.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
