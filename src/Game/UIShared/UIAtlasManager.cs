using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The interface's sprite atlases: the fixed ones, and the dynamic ones that gather icons as
	/// they are first asked for. The scene's manager is found, or made, the first time it is asked
	/// for.
	/// </summary>
	public class UIAtlasManager : MonoBehaviour
	{
		private static UIAtlasManager s_instance;

		public UIAtlas AbilityIcons;

		private readonly Dictionary<DynamicAtlasType, HashSet<string>> m_dynamicSprites = new Dictionary<DynamicAtlasType, HashSet<string>>();

		public static UIAtlasManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<UIAtlasManager>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIAtlasManager").AddComponent<UIAtlasManager>();
					}
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The key of the icon in the dynamic atlas; the icon is added to the atlas the first time.
		/// </summary>
		public SpriteKey GetKeyForDynamicSprite(DynamicAtlasType atlasType, string spriteName)
		{
			if (string.IsNullOrEmpty(spriteName))
			{
				return SpriteKey.Empty;
			}
			HashSet<string> sprites;
			if (!m_dynamicSprites.TryGetValue(atlasType, out sprites))
			{
				sprites = new HashSet<string>();
				m_dynamicSprites.Add(atlasType, sprites);
			}
			sprites.Add(spriteName);
			return new SpriteKey(atlasType, spriteName);
		}
	}
}
