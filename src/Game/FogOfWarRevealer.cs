using Onyx;

namespace Game
{
	/// <summary>
	/// Reveals the fog of war around its object, as far as the line of sight reaches.
	/// </summary>
	public class FogOfWarRevealer : OnyxBehavior
	{
		public float LOSDistance = 20f;
	}
}
