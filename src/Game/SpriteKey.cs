namespace Game
{
	/// <summary>
	/// Names one sprite: the atlas it is in and its name there.
	/// </summary>
	public struct SpriteKey
	{
		public static readonly SpriteKey Empty = default(SpriteKey);

		public readonly object Atlas;
		public readonly string SpriteName;

		public SpriteKey(object atlas, string spriteName)
		{
			Atlas = atlas;
			SpriteName = spriteName;
		}

		/// <summary>
		/// Whether the key names a sprite.
		/// </summary>
		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(SpriteName); }
		}

		/// <summary>
		/// Makes the sprite show this one: its atlas, when the key has one, and its name.
		/// </summary>
		public void CopyDataToSprite(UISprite sprite)
		{
			if (sprite == null)
			{
				return;
			}
			UIAtlas atlas = Atlas as UIAtlas;
			if (atlas != null)
			{
				sprite.atlas = atlas;
			}
			sprite.spriteName = SpriteName ?? string.Empty;
		}

		/// <summary>
		/// A tag that shows the sprite inside a text, tinted with the text's colour.
		/// </summary>
		public string GetInlineTagTinted()
		{
			return IsValid ? Onyx.TextTagging.CreateTintedSpriteTag(SpriteName) : string.Empty;
		}
	}
}
