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
	}
}
