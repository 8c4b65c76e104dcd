namespace Game.GameData
{
	/// <summary>
	/// A focus trait: the character builds up focus and spends it on its abilities.
	/// </summary>
	public class FocusTraitGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "b31daa72-7e8a-45a4-8985-35ef1bbb3145";

		public FocusTraitGameData() {}
	}
}
