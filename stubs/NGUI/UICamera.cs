// Stand-in for the UI widget kit's UICamera: hands input to the widget under the pointer. Nothing is hit-tested here; Notify delivers an event (OnClick, OnHover, OnTooltip, ...) to a widget as the kit does, by message.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	/// <summary>
	/// The camera the interface is drawn with: that of the first active UICamera; null without one.
	/// </summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uiCamera in FindObjectsOfType<UICamera>())
			{
				Camera camera = uiCamera.GetComponent<Camera>();
				if (camera != null && uiCamera.isActiveAndEnabled)
				{
					return camera;
				}
			}
			return null;
		}
	}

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
