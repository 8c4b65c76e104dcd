namespace Game
{
	/// <summary>
	/// The damage bonus of weapon specialization, a talent tied to a weapon type. The game data
	/// here defines no specialization talents, so attacks keep their damage.
	/// </summary>
	public static class WeaponSpecializationData
	{
		public static AdjustedValue AddWeaponSpecialization(AdjustedValue amount, CharacterStats stats, AttackBase attack, StatBreakdown breakdown)
		{
			return amount;
		}
	}
}
