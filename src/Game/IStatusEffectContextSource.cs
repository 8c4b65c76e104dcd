namespace Game
{
	/// <summary>
	/// Something a StatusEffectContext gathers effects from. Sources provide their effects through
	/// IStatusEffectContextDataSource or IStatusEffectContextInstanceSource, and may bring further
	/// sources through IStatusEffectContextChildSource.
	/// </summary>
	public interface IStatusEffectContextSource
	{
	}
}
