/*
 * Adds a wound damage conversion percent and a maximum wound count to a generic ability by
 * forwarding to a WoundsTraitComponent. AssignComponentLinks runs the base linking first, then
 * takes the attached component or the shared WoundsTraitComponent.Empty, so after linking the two
 * readings never hit a null component.
 */
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A wounds trait: how damage turns into wounds, and how many the character can hold.
	/// </summary>
	public class WoundsTraitGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "5e0d3a2b-8f41-4c6d-a1b7-2c9e4f6d8a13";

		public WoundsTraitGameData() {}

		/// <summary>
		/// Hides GenericAbilityGameData's Empty; built and initialized once, then shared.
		/// </summary>
		public new static WoundsTraitGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WoundsTraitGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WoundsTraitComponent WoundsTraitComponent { get; private set; }

		public float WoundDamageConversionPercent { get { return WoundsTraitComponent.WoundDamageConversionPercent; } }
		public int MaxWounds { get { return WoundsTraitComponent.MaxWounds; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			WoundsTraitComponent = GetComponent(typeof(WoundsTraitComponent)) as WoundsTraitComponent;
			if (WoundsTraitComponent == null) WoundsTraitComponent = Game.GameData.WoundsTraitComponent.Empty;
		}

		private static WoundsTraitGameData s_empty = null;
	}
}
