namespace Game.UI
{
	public enum AttributeRecommendationLevel
	{
	}
}
