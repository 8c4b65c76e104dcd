using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The pictures of a character shown in the party bar and on its sheet.
	/// </summary>
	public class Portrait : OnyxBehavior
	{
		public enum Style
		{
			Small,
			Large
		}

		/// <summary>
		/// The suffix that tells a small portrait's file from the large one of the same picture.
		/// </summary>
		public const string SmallSuffix = "_sm";

		public string TextureSmallPath = string.Empty;
		public string TextureLargePath = string.Empty;

		/// <summary>
		/// Uses the small portrait at this path, and the large one that goes with it.
		/// </summary>
		public void SetTextures(string smallPath)
		{
			TextureSmallPath = smallPath ?? string.Empty;
			TextureLargePath = TextureSmallPath.EndsWith(SmallSuffix) ? TextureSmallPath.Substring(0, TextureSmallPath.Length - SmallSuffix.Length) + "_lg" : TextureSmallPath;
		}

		public string GetTexturePath(Style style)
		{
			return style == Style.Small ? TextureSmallPath : TextureLargePath;
		}

		public Texture2D GetTexture(Style style)
		{
			return ResourceManager.LoadTextureFromPath(GetTexturePath(style));
		}
	}
}
