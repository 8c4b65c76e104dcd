namespace Game
{
	/// <summary>
	/// Names the player's game options.
	/// </summary>
	public class GameOption
	{
		public enum BoolOption
		{
			DISABLE_INJURIES,
			GIBS,
			LEVEL_SCALE_UP_ONLY,
			SOLID_HUD,
			USE_KILL_CAMERA,
			USE_SMART_CAMERA,
			Count,
		}
	}
}
