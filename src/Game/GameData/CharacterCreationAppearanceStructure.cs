/*
 * Serializable record of default colours and visual data paths for one subrace and gender; the
 * setters are private, so outside code only reads them. Subrace falls back to
 * SubraceGameData.Empty when unset. The colour and path properties have no initial values, so the
 * paths may be null.
 */
using System;
using OEIFormats;

namespace Game.GameData
{
	/// <summary>
	/// The default colours and head, hair and facial hair models of one subrace and gender.
	/// </summary>
	[Serializable]
	public class CharacterCreationAppearanceStructure
	{
		public SubraceGameData Subrace
		{
			get { return m_subrace ?? SubraceGameData.Empty; }
			private set { m_subrace = value; }
		}

		public Gender Gender { get; private set; }
		public OEIColor MajorColor { get; private set; }
		public OEIColor MinorColor { get; private set; }
		public OEIColor HairColor { get; private set; }
		public OEIColor Hair2Color { get; private set; }
		public OEIColor SkinColor { get; private set; }
		public OEIColor TattooColor { get; private set; }
		public OEIColor EyeColor { get; private set; }
		public string HeadVisualDataPath { get; private set; }
		public string HairVisualDataPath { get; private set; }
		public string FacialHairVisualDataPath { get; private set; }

		private SubraceGameData m_subrace;
	}
}
