using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A control of the character creation window that edits one kind of value of the character.
	/// </summary>
	public class UICharacterCreationElement : MonoBehaviour
	{
		public enum ValueType
		{
			All,
			Portrait,
			Race,
			Subrace,
			BodyType,
			Gender,
			BodyPart,
			Color,
			Personality,
			Class,
			Subclass,
			Skill
		}
	}
}
