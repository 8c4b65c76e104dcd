namespace Game.UI
{
	/// <summary>
	/// How strongly the classes of a character call for an attribute: a gold star, a silver star
	/// or none.
	/// </summary>
	public enum AttributeRecommendationLevel
	{
		None,
		Silver,
		Gold
	}
}
