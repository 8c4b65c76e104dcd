namespace Game
{
	/// <summary>
	/// The kinds of item enchantment; an item takes one quality enchantment.
	/// </summary>
	public enum EnchantCategory
	{
		None,
		Quality,
	}
}
