using Onyx;

namespace Game
{
	/// <summary>
	/// Marks a character as one of the game's written companions, by the companion's ID; hired
	/// adventurers have none.
	/// </summary>
	public class CompanionInstanceID : OnyxBehavior
	{
		public string CompanionID = string.Empty;
	}
}
