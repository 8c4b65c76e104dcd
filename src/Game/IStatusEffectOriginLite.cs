namespace Game
{
	/// <summary>
	/// The part of a status effect origin that effect text needs, which game data can provide
	/// without a live instance.
	/// </summary>
	public interface IStatusEffectOriginLite
	{
		FormattableTarget GetSelfTarget();
	}
}
