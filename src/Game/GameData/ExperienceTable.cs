namespace Game.GameData
{
	/// <summary>
	/// The experience table in use.
	/// </summary>
	public static class ExperienceTable
	{
		public static ExperienceTableGameData GameData
		{
			get { return ExperienceTableGameData.Instance; }
		}
	}
}
