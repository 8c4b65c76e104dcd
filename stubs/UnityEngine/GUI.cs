// Stand-in for the engine's immediate-mode GUI (GUI, GUIContent, GUIStyle, GUISkin, RectOffset): nothing is drawn;
// a window calls its function, and a button reports the click of the current mouse-up event inside it.
namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; } = new GUISkin();

		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// The window function runs at once and the rect comes back unchanged; Unity can return it
		/// moved by a drag.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
		{
			func?.Invoke(id);
			return clientRect;
		}

		/// <summary>
		/// Any mouse-up inside the rect counts as a click; Unity also needs the press to have begun
		/// on the button.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Event current = Event.current;
			if (current != null && current.type == EventType.MouseUp && position.Contains(current.mousePosition))
			{
				current.Use();
				return true;
			}
			return false;
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, new GUIContent(text), skin.button);
		}

		public static void Label(Rect position, string text)
		{
		}
	}

	public class GUIContent
	{
		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }

		public string tooltip { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			wordWrap = other.wordWrap;
			fontSize = other.fontSize;
			padding = other.padding;
		}

		public bool wordWrap { get; set; }

		public int fontSize { get; set; }

		public RectOffset padding { get; set; } = new RectOffset();

		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 12;
			int length = content?.text?.Length ?? 0;
			return new Vector2(length * size * 0.6f + padding.left + padding.right, size + padding.top + padding.bottom);
		}
	}

	public class GUISkin
	{
		public GUIStyle button { get; set; } = new GUIStyle();

		public GUIStyle label { get; set; } = new GUIStyle();

		public GUIStyle box { get; set; } = new GUIStyle();
	}

	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }

		public int right { get; set; }

		public int top { get; set; }

		public int bottom { get; set; }
	}

	public class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }

		public Vector2 mousePosition { get; set; }

		public int button { get; set; }

		public void Use()
		{
			type = EventType.Used;
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}
}
