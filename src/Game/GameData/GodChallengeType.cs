namespace Game.GameData
{
	public enum GodChallengeType
	{
	}
}
