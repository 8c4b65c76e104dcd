namespace Game
{
	/// <summary>
	/// An origin that names the effects it causes differently from its own name.
	/// </summary>
	public interface IStatusEffectOriginDisplayName
	{
		string GetNameAsEffectOrigin();
	}
}
