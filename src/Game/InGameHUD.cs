using System;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The in-game heads-up display's shared settings: the combat log colours, the level-up effect
	/// and the health stages a character's health bar is shown in.
	/// </summary>
	public class InGameHUD : SingletonBehavior<InGameHUD>
	{
		/// <summary>
		/// A stage of a character's health, from the lowest health ratio that still counts as it.
		/// </summary>
		[Serializable]
		public class HealthStage
		{
			public float HealthRatioMin;
		}

		public Color FriendlyCombatLogColor = new Color(0.94f, 0.89f, 0.76f, 1f);

		public Color FoeCombatLogColor = new Color(0.93f, 0.42f, 0.36f, 1f);

		public GameObject LevelUpVfx;

		/// <summary>
		/// From the healthiest stage down; the first is uninjured.
		/// </summary>
		public HealthStage[] CharacterHealthStages =
		{
			new HealthStage { HealthRatioMin = 1f },
			new HealthStage { HealthRatioMin = 0.75f },
			new HealthStage { HealthRatioMin = 0.5f },
			new HealthStage { HealthRatioMin = 0.25f },
			new HealthStage { HealthRatioMin = 0f }
		};

		/// <summary>
		/// Shows the content's icon on the sprite; the texture, when given, is emptied, as icons
		/// come from atlases.
		/// </summary>
		public static void SetWidgetIcon(UITexture texture, UISprite sprite, IIcon content)
		{
			if (texture != null)
			{
				texture.mainTexture = null;
			}
			if (sprite != null)
			{
				SpriteKey icon = content != null ? content.GetSpriteIcon() : SpriteKey.Empty;
				icon.CopyDataToSprite(sprite);
			}
		}
	}
}
