using Onyx;

namespace Game.GameData
{
	public class WoundsTraitComponent : GameDataComponent
	{
		public static WoundsTraitComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WoundsTraitComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The share of the character's maximum health, in percent, that one wound takes in damage;
		/// 0 when damage makes no wounds.
		/// </summary>
		public float WoundDamageConversionPercent;

		/// <summary>
		/// The most wounds the character can hold; 0 for no limit.
		/// </summary>
		public int MaxWounds;

		private static WoundsTraitComponent s_empty = null;
	}
}
