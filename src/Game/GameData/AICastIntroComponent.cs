using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the cast intro state: whether the intro comes from the cast's secondary attack.
	/// </summary>
	public class AICastIntroComponent : GameDataComponent
	{
		public static AICastIntroComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AICastIntroComponent();
				}
				return s_empty;
			}
		}

		public bool IsSecondaryAttack { get; private set; }

		private static AICastIntroComponent s_empty = null;
	}
}
