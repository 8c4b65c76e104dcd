using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the combat wait state: a timed wait ends after WaitDuration seconds, an untimed one only when something else ends it.
	/// </summary>
	public class AICombatWaitComponent : GameDataComponent
	{
		public static AICombatWaitComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AICombatWaitComponent();
				}
				return s_empty;
			}
		}

		public bool WaitForDuration { get; private set; }
		public float WaitDuration { get; private set; }

		private static AICombatWaitComponent s_empty = null;
	}
}
