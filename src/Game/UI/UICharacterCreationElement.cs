using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A control of the character creation window that shows or edits one kind of value of the
	/// character being created. Its owner is the stage (controller) above it; the owner tells it
	/// of every value that changes.
	/// </summary>
	public class UICharacterCreationElement : OnyxBehavior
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
			Skill,
			Name,
			AnimalCompanionName,
			Culture,
			Background,
			Attribute
		}

		private UICharacterCreationController m_owner;

		/// <summary>
		/// The stage above this element; an element outside any stage belongs to the window's
		/// current stage.
		/// </summary>
		public UICharacterCreationController Owner
		{
			get
			{
				if (m_owner == null)
				{
					m_owner = GetComponentInParent<UICharacterCreationController>(true);
				}
				if (m_owner == null && UICharacterCreationManager.Instance)
				{
					return UICharacterCreationManager.Instance.GetCurrentController();
				}
				return m_owner;
			}
		}

		/// <summary>
		/// The character being created, as the owner holds it.
		/// </summary>
		protected CharacterCreationCharacter m_character
		{
			get
			{
				UICharacterCreationController owner = Owner;
				return owner != null ? owner.SelectedObject : null;
			}
		}

		/// <summary>
		/// The kind of stage this element is shown in.
		/// </summary>
		protected UICharacterCreationController.ControllerType m_characterCreationStage
		{
			get { return Owner.Type; }
		}

		public virtual void SignalValueChanged(ValueType type)
		{
		}

		public virtual void SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory category)
		{
		}

		/// <summary>
		/// Called on the elements of the current stage before the window moves past it.
		/// </summary>
		public virtual void OnNextPressed()
		{
		}
	}
}
