using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The interface's sprite atlases: the fixed ones, and the dynamic ones that gather icons as
	/// they are first asked for. The scene's manager is found, or made, the first time it is asked
	/// for.
	/// </summary>
	public class UIAtlasManager : SingletonBehavior<UIAtlasManager>
	{
		public UIAtlas AbilityIcons;

		public UIAtlas GameSystemIcons;

		private readonly Dictionary<DynamicAtlasType, HashSet<string>> m_dynamicSprites = new Dictionary<DynamicAtlasType, HashSet<string>>();

		public static new UIAtlasManager Instance
		{
			get
			{
				if (SingletonBehavior<UIAtlasManager>.Instance == null)
				{
					new GameObject("UIAtlasManager").AddComponent<UIAtlasManager>();
				}
				return SingletonBehavior<UIAtlasManager>.Instance;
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
