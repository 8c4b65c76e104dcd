using System;
using System.Collections.Generic;
using Game.UI;

namespace Game.GameData
{
	/// <summary>
	/// The appearance options of one subrace: the colour regions of its models, and the model
	/// paths offered for each slot, by gender.
	/// </summary>
	[Serializable]
	public class SubraceAppearanceData
	{
		public static readonly SubraceAppearanceData None = new SubraceAppearanceData();

		public SubraceGameData Subrace;
		public List<CharacterColorType> ColorTypes = new List<CharacterColorType>();
		public List<string> MaleHeads = new List<string>();
		public List<string> FemaleHeads = new List<string>();
		public List<string> MaleHair = new List<string>();
		public List<string> FemaleHair = new List<string>();
		public List<string> FacialHair = new List<string>();

		public bool UsesColorType(CharacterColorType colorType)
		{
			return ColorTypes.Contains(colorType);
		}

		/// <summary>
		/// Adds the models of the slot for the gender to into; only males have facial hair.
		/// </summary>
		public void GetModels(UICharacterCreationAppearanceSetter.AppearanceType appearanceType, Gender gender, List<string> into)
		{
			switch (appearanceType)
			{
				case UICharacterCreationAppearanceSetter.AppearanceType.Head:
					into.AddRange(gender == Gender.Female ? FemaleHeads : MaleHeads);
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
					into.AddRange(gender == Gender.Female ? FemaleHair : MaleHair);
					break;
				case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
					if (gender != Gender.Female)
					{
						into.AddRange(FacialHair);
					}
					break;
			}
		}
	}
}
