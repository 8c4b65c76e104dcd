namespace Game.GameData
{
	/// <summary>
	/// A chanter trait: the character learns phrases and builds them up to spend on invocations.
	/// </summary>
	public class ChanterTraitGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "c8c2f7ee-61f7-461d-8e76-6763fcc03a1e";

		public ChanterTraitGameData() {}
	}
}
