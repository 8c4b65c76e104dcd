using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The character creation control that picks a colour for one part of a character.
	/// </summary>
	public class UIColorPairSelector : MonoBehaviour
	{
		private static readonly Color[] s_skinColors =
		{
			new Color(0.96f, 0.80f, 0.69f, 1f),
			new Color(0.87f, 0.67f, 0.53f, 1f),
			new Color(0.71f, 0.51f, 0.38f, 1f),
			new Color(0.45f, 0.30f, 0.21f, 1f)
		};

		private static readonly Color[] s_hairColors =
		{
			new Color(0.10f, 0.08f, 0.07f, 1f),
			new Color(0.35f, 0.22f, 0.12f, 1f),
			new Color(0.65f, 0.45f, 0.25f, 1f),
			new Color(0.85f, 0.75f, 0.50f, 1f)
		};

		private static readonly Color[] s_hair2Colors =
		{
			new Color(0.55f, 0.55f, 0.55f, 1f),
			new Color(0.75f, 0.30f, 0.15f, 1f),
			new Color(0.95f, 0.90f, 0.80f, 1f)
		};

		private static readonly Color[] s_eyeColors =
		{
			new Color(0.30f, 0.20f, 0.10f, 1f),
			new Color(0.25f, 0.45f, 0.65f, 1f),
			new Color(0.30f, 0.50f, 0.30f, 1f)
		};

		/// <summary>
		/// A colour drawn from the colours the subrace offers for the part, or else from the
		/// part's own palette; parts without either stay white.
		/// </summary>
		public static Color GetRandomColor(CharacterColorType colorType, SubraceGameData subrace)
		{
			List<Color> offered = ColorListManager.GetColorList(colorType, subrace);
			if (offered != null && offered.Count > 0)
			{
				return offered[UnityEngine.Random.Range(0, offered.Count)];
			}
			Color[] palette;
			switch (colorType)
			{
				case CharacterColorType.Skin:
				case CharacterColorType.Skin2:
					palette = s_skinColors;
					break;
				case CharacterColorType.Hair:
					palette = s_hairColors;
					break;
				case CharacterColorType.Hair2:
					palette = s_hair2Colors;
					break;
				case CharacterColorType.Eye:
					palette = s_eyeColors;
					break;
				default:
					return Color.white;
			}
			return palette[UnityEngine.Random.Range(0, palette.Length)];
		}
	}
}
