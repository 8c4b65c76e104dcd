namespace Game.GameData
{
	/// <summary>
	/// Where on a character an effect is attached; Root and Ground need no bone.
	/// </summary>
	public enum EffectAttachType
	{
		Root,
		Ground,
		Chest
	}
}
