namespace Game.GameData
{
	/// <summary>
	/// The equipment slots an equippable item may go in.
	/// </summary>
	public enum PermittedEquipmentSlot
	{
		None,
		Head,
		Armor,
		Primary,
		Secondary,
		BothPrimaryAndSecondary,
		Pet,
	}
}
