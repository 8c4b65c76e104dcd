namespace Game.GameData
{
	/// <summary>
	/// How a fired effect follows its attach point.
	/// </summary>
	public enum EffectAttachMode
	{
		Attach,
		Position,
		PositionFaceSource
	}
}
