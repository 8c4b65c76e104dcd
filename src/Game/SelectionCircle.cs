using Onyx;

namespace Game
{
	/// <summary>
	/// The ring drawn under a character; its radius is the character's size on the ground.
	/// </summary>
	public class SelectionCircle : OnyxBehavior, ISelectionCircle
	{
		public float CircleRadius = 0.5f;

		public float Radius
		{
			get { return CircleRadius; }
		}
	}
}
