namespace Game.UI
{
	/// <summary>
	/// The character creation control that picks a head, hair or facial hair model.
	/// </summary>
	public class UICharacterCreationAppearanceSetter : UICharacterCreationElement
	{
		public enum AppearanceType
		{
			Head,
			Hair,
			FacialHair
		}
	}
}
