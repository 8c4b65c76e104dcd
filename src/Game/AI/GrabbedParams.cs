namespace Game.AI
{
	/// <summary>
	/// Params of a character held by a grapple: the grapple attack, and how long the character stays
	/// down once it is let go.
	/// </summary>
	public class GrabbedParams : TimerParams
	{
		public AttackGrapple Attack;

		/// <summary>
		/// Set when the grappler was interrupted, which shortens the time spent down.
		/// </summary>
		public bool Interrupted;

		public override void Reset()
		{
			base.Reset();
			Attack = null;
			Interrupted = false;
		}
	}
}
