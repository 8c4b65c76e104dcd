namespace Game.GameData
{
	/// <summary>
	/// How an ability's power level scales.
	/// </summary>
	public enum ScalingType
	{
		Never,
		PerCharacter,
		PerClass,
	}
}
