using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// What the description window shows for an attribute in character creation: its name and
	/// description, and the score the character would have with its race and culture.
	/// </summary>
	public class CharacterCreationAttributeDescription : IInspectable
	{
		public AttributeGameData Attribute { get; private set; }

		public CharacterCreationCharacter Character { get; private set; }

		public CharacterCreationAttributeDescription(AttributeGameData attribute, CharacterCreationCharacter character)
		{
			Attribute = attribute;
			Character = character;
		}

		public string GetName(Gender gender)
		{
			return Attribute.GetName(gender);
		}

		public SpriteKey GetSpriteIcon()
		{
			return SpriteKey.Empty;
		}

		/// <summary>
		/// The base score with the race's and culture's bonuses.
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			if (Character == null)
			{
				return string.Empty;
			}
			AttributeType attribute = Attribute.AttributeType;
			int score = Character.BaseStats[(int)attribute] + CharacterStatsUtility.GetAttributeAdjustmentFromRace(Character.Race, attribute);
			if (!Onyx.DataObject.IsNullOrEmpty(Character.Culture))
			{
				score += Character.Culture.GetAttributeBonus(attribute);
			}
			return Attribute.GetDisplayName() + " " + IntUtils.ToStringLocal(score);
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		public string GetFlavorText()
		{
			return Attribute.GetFlavorText();
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Small;
		}
	}
}
