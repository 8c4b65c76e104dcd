namespace Game.GameData
{
	/// <summary>
	/// What a slider's puck did: a step up or down, by a click or by dragging.
	/// </summary>
	public enum SliderEventType
	{
		Increment,
		Decrement,
		IncrementDrag,
		DecrementDrag
	}
}
