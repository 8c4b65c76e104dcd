using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One step of the character creation window: a panel of elements that edit the character.
	/// While it is the window's current step it is shown. Every value that changes is passed on to
	/// the elements of every step of the window, so a hidden step is up to date when it opens.
	/// </summary>
	public class UICharacterCreationController : OnyxBehavior, ISelectAnObject<CharacterCreationCharacter>
	{
		public enum ControllerType
		{
			Cre_Race,
			Cre_Culture,
			Cre_BaseClass1,
			Cre_SubClass1,
			Cre_BaseClass2,
			Cre_SubClass2,
			Cre_Attributes,
			Cre_Skills,
			Cre_AbilitiesClass1,
			Cre_AbilitiesClass2,
			Cre_Appearance,
			Cre_Name,
			Cre_Summary
		}

		public ControllerType Type;

		[Tooltip("The stage banner this step belongs to.")]
		public int Stage;

		[Tooltip("Shown when creating a new character.")]
		public bool ShowInNewCharacter = true;

		[Tooltip("Shown when levelling up.")]
		public bool ShowInLevelUp;

		[Tooltip("Shown only for a character with two classes.")]
		public bool MulticlassOnly;

		[SerializeField]
		private UICharacterCreationDescriptionWindow m_descriptionWindow;

		[Tooltip("Text of the gui string table shown in the description window when the step opens.")]
		[SerializeField]
		private int m_defaultDescriptionString = -1;

		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public UICharacterCreationDescriptionWindow DescriptionWindow
		{
			get { return m_descriptionWindow; }
		}

		/// <summary>
		/// The character being created in the window.
		/// </summary>
		public CharacterCreationCharacter SelectedObject
		{
			get
			{
				UICharacterCreationManager manager = UICharacterCreationManager.Instance;
				return manager ? manager.ActiveCharacter : null;
			}
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		/// <summary>
		/// Whether the window passes over this step for the character and kind of creation.
		/// </summary>
		public bool ShouldSkip()
		{
			UICharacterCreationManager manager = UICharacterCreationManager.Instance;
			if (manager == null)
			{
				return false;
			}
			if (manager.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp ? !ShowInLevelUp : !ShowInNewCharacter)
			{
				return true;
			}
			return MulticlassOnly && (SelectedObject == null || !SelectedObject.IsMulticlassCharacter);
		}

		/// <summary>
		/// Whether the step holds what it asks for, so the window may move past it.
		/// </summary>
		public bool IsComplete()
		{
			CharacterCreationCharacter character = SelectedObject;
			if (character == null)
			{
				return false;
			}
			switch (Type)
			{
				case ControllerType.Cre_Name:
					return !string.IsNullOrEmpty(character.Name);
				case ControllerType.Cre_Race:
					return !DataObject.IsNullOrEmpty(character.Race) && !DataObject.IsNullOrEmpty(character.Subrace);
				case ControllerType.Cre_Culture:
					return !DataObject.IsNullOrEmpty(character.Culture);
				case ControllerType.Cre_BaseClass1:
					return !DataObject.IsNullOrEmpty(character.ClassSelections[0]);
				default:
					return true;
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
			if (m_descriptionWindow)
			{
				m_descriptionWindow.SetDefaultString(m_defaultDescriptionString >= 0 ? GuiStringTable.GetText(m_defaultDescriptionString) : string.Empty);
			}
			NotifyElements(UICharacterCreationElement.ValueType.All);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Tells the elements of the window's steps that a value of the character changed; a step
		/// outside the window tells only its own elements.
		/// </summary>
		public void SignalValueChanged(UICharacterCreationElement.ValueType type)
		{
			UICharacterCreationManager manager = UICharacterCreationManager.Instance;
			if (manager != null && manager.HasStep(this))
			{
				manager.SignalValueChanged(type);
			}
			else
			{
				NotifyElements(type);
			}
		}

		/// <summary>
		/// Tells the elements this step shows, whether or not it is open, and the step's listeners
		/// that a value of the character changed.
		/// </summary>
		public void NotifyElements(UICharacterCreationElement.ValueType type)
		{
			m_onSelectedObjectChanged.Trigger();
			foreach (UICharacterCreationElement element in GetElements())
			{
				element.SignalValueChanged(type);
			}
		}

		public void SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory category)
		{
			foreach (UICharacterCreationElement element in GetElements())
			{
				element.SignalCustomizationCategoryChanged(category);
			}
		}

		/// <summary>
		/// Tells the elements the window is about to move past this step.
		/// </summary>
		public void SignalNextPressed()
		{
			foreach (UICharacterCreationElement element in GetElements())
			{
				element.OnNextPressed();
			}
		}

		/// <summary>
		/// Raised when the window starts on another character.
		/// </summary>
		public void NotifyCharacterChanged()
		{
			m_onSelectedObjectChanged.Trigger();
		}

		/// <summary>
		/// The elements of the step, open or not, but for those of the templates its lists are
		/// cloned from.
		/// </summary>
		private List<UICharacterCreationElement> GetElements()
		{
			var templates = new HashSet<Transform>();
			foreach (UIPopulator populator in GetComponentsInChildren<UIPopulator>(true))
			{
				if (populator.RootPopulatedObject)
				{
					templates.Add(populator.RootPopulatedObject.transform);
				}
			}
			var elements = new List<UICharacterCreationElement>();
			foreach (UICharacterCreationElement element in GetComponentsInChildren<UICharacterCreationElement>(true))
			{
				Transform current = element.transform;
				while (current != null && current != transform && !templates.Contains(current))
				{
					current = current.parent;
				}
				if (current == transform)
				{
					elements.Add(element);
				}
			}
			return elements;
		}
	}
}
