using System.Globalization;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The colour values of the interface's named colours, and the colours of suppressed effects.
	/// The scene's set is found, or made, the first time it is asked for.
	/// </summary>
	public class UIGlobalColor : MonoBehaviour
	{
		private static UIGlobalColor s_instance;

		/// <summary>
		/// Indexed by PresetColor.
		/// </summary>
		public Color[] PresetColors =
		{
			new Color(0.94f, 0.89f, 0.76f, 1f),
			new Color(0.13f, 0.11f, 0.09f, 1f),
			new Color(0.55f, 0.45f, 0.33f, 1f),
			new Color(0.55f, 0.65f, 0.45f, 1f),
			new Color(0.51f, 0.75f, 0.96f, 1f),
			new Color(0.85f, 0.25f, 0.2f, 1f),
			new Color(0.93f, 0.42f, 0.36f, 1f),
			new Color(0.96f, 0.84f, 0.52f, 1f)
		};

		public Color SuppressedEffect = new Color(0.5f, 0.5f, 0.5f, 1f);

		public Color HostileSuppressedEffect = new Color(0.5f, 0.32f, 0.3f, 1f);

		public static UIGlobalColor Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<UIGlobalColor>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIGlobalColor").AddComponent<UIGlobalColor>();
					}
				}
				return s_instance;
			}
		}

		public static Color SGet(PresetColor color)
		{
			return Instance.Get(color);
		}

		public Color Get(PresetColor color)
		{
			int index = (int)color;
			return index >= 0 && index < PresetColors.Length ? PresetColors[index] : Color.white;
		}

		/// <summary>
		/// The opening rich-text colour tag, such as &lt;color=#8C7354FF&gt;.
		/// </summary>
		public string GetColorOpenTag(PresetColor color)
		{
			Color32 c = Get(color);
			return string.Format(CultureInfo.InvariantCulture, "<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", c.r, c.g, c.b, c.a);
		}
	}
}
