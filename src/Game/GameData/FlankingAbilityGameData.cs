namespace Game.GameData
{
	/// <summary>
	/// A flanking ability: its owner can sneak attack flanked enemies.
	/// </summary>
	public class FlankingAbilityGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "8e11bd79-ede2-4f13-b83e-cf11e1b3029b";

		public FlankingAbilityGameData() {}
	}
}
