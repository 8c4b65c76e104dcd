using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the wait duration state: seconds to wait.
	/// </summary>
	public class AIWaitDurationComponent : GameDataComponent
	{
		public static AIWaitDurationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIWaitDurationComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }

		private static AIWaitDurationComponent s_empty = null;
	}
}
