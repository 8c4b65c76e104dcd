using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The ability tree window. It picks abilities for each class of a character being created or
	/// levelled, out of the points each class has, or previews a class's tree. The trees in it
	/// follow the class it selects, and its nodes the character it shows.
	/// </summary>
	public class UIAbilitySelectionManager : UISingletonHudWindow<UIAbilitySelectionManager>, ISelectAnObject<CharacterClassGameData>, ISelectAnObject<CharacterCreationCharacter>, ISelectAnObject<CharacterStats>
	{
		public enum AbilitySelectionResult
		{
			Next,
			Previous,
			Exit
		}

		public enum AbilityDisplay
		{
			Selection,
			Preview,
			BookOfSpells
		}

		public enum ButtonLayout
		{
			NextPrevious,
			Close
		}

		[Tooltip("Ends the picks and moves on.")]
		[SerializeField]
		private UIMultiSpriteImageButton m_nextButton;

		[Tooltip("Ends the picks and goes back.")]
		[SerializeField]
		private UIMultiSpriteImageButton m_previousButton;

		[Tooltip("Closes the window; while picking, it leaves the character creation.")]
		[SerializeField]
		private UIMultiSpriteImageButton m_closeButton;

		[Tooltip("The background rows of the power levels.")]
		[SerializeField]
		private UICharacterCreationAbilityTreeRowPopulator m_powerLevelRows;

		private readonly OnyxEvent<UnlockableAbility> m_onAbilitySelected = new OnyxEvent<UnlockableAbility>();
		private readonly OnyxEvent<UnlockableAbility> m_onAbilityDeselected = new OnyxEvent<UnlockableAbility>();
		private readonly OnyxEvent<List<UnlockableAbility>, AbilitySelectionResult> m_onAbilitySelectionsComplete = new OnyxEvent<List<UnlockableAbility>, AbilitySelectionResult>();
		private readonly OnyxEvent m_onClassChanged = new OnyxEvent();
		private readonly OnyxEvent m_onCharacterChanged = new OnyxEvent();
		private List<UICharacterCreationManager.AbilitySelectionState> m_selectionStates = new List<UICharacterCreationManager.AbilitySelectionState>();
		private CharacterClassGameData m_selectedClass;
		private CharacterCreationCharacter m_creationCharacter;
		private CharacterStats m_characterStats;

		public OnyxEvent<UnlockableAbility> OnAbilitySelected
		{
			get { return m_onAbilitySelected; }
		}

		public OnyxEvent<UnlockableAbility> OnAbilityDeselected
		{
			get { return m_onAbilityDeselected; }
		}

		/// <summary>
		/// Raised when the window closes with the abilities picked and how it was left.
		/// </summary>
		public OnyxEvent<List<UnlockableAbility>, AbilitySelectionResult> OnAbilitySelectionsComplete
		{
			get { return m_onAbilitySelectionsComplete; }
		}

		/// <summary>
		/// The character the abilities describe themselves for.
		/// </summary>
		public GameObject Character { get; private set; }

		public AbilityDisplay CurrentDisplayType { get; private set; }

		public ButtonLayout CurrentButtonLayout { get; private set; }

		/// <summary>
		/// The picks of the class whose tree is shown; null while previewing.
		/// </summary>
		public UICharacterCreationManager.AbilitySelectionState CurrentSelectionState { get; private set; }

		CharacterClassGameData ISelectAnObject<CharacterClassGameData>.SelectedObject
		{
			get { return m_selectedClass; }
		}

		OnyxEvent ISelectAnObject<CharacterClassGameData>.OnSelectedObjectChanged
		{
			get { return m_onClassChanged; }
		}

		CharacterCreationCharacter ISelectAnObject<CharacterCreationCharacter>.SelectedObject
		{
			get { return m_creationCharacter; }
		}

		OnyxEvent ISelectAnObject<CharacterCreationCharacter>.OnSelectedObjectChanged
		{
			get { return m_onCharacterChanged; }
		}

		CharacterStats ISelectAnObject<CharacterStats>.SelectedObject
		{
			get { return m_characterStats; }
		}

		OnyxEvent ISelectAnObject<CharacterStats>.OnSelectedObjectChanged
		{
			get { return m_onCharacterChanged; }
		}

		/// <summary>
		/// Opens the window to pick abilities for the character being created, one tree per
		/// selection state, starting with the first.
		/// </summary>
		public void ShowLevelUpSelectionWindow(CharacterCreationCharacter character, List<UICharacterCreationManager.AbilitySelectionState> selectionStates)
		{
			m_selectionStates = selectionStates ?? new List<UICharacterCreationManager.AbilitySelectionState>();
			CurrentDisplayType = AbilityDisplay.Selection;
			CurrentButtonLayout = ButtonLayout.NextPrevious;
			SetCharacter(UICharacterCreationManager.Instance ? UICharacterCreationManager.Instance.TargetCharacter : null, character);
			CurrentSelectionState = m_selectionStates.Count > 0 ? m_selectionStates[0] : null;
			ShowWindow();
			SetClass(CurrentSelectionState != null ? CurrentSelectionState.CharacterClass : null);
		}

		/// <summary>
		/// Opens the window on one class's tree for the character being created; nothing can be
		/// picked.
		/// </summary>
		public void ShowPreviewAbilityTreeWindow(CharacterCreationCharacter character, ButtonLayout layout, CharacterClassGameData characterClass)
		{
			m_selectionStates = new List<UICharacterCreationManager.AbilitySelectionState>();
			CurrentSelectionState = null;
			CurrentDisplayType = AbilityDisplay.Preview;
			CurrentButtonLayout = layout;
			SetCharacter(UICharacterCreationManager.Instance ? UICharacterCreationManager.Instance.TargetCharacter : null, character);
			ShowWindow();
			SetClass(characterClass);
		}

		/// <summary>
		/// Opens the window on the tree of a live character's first class; nothing can be picked.
		/// </summary>
		public void ShowAbilityTreeWindow(GameObject character)
		{
			m_selectionStates = new List<UICharacterCreationManager.AbilitySelectionState>();
			CurrentSelectionState = null;
			CurrentDisplayType = AbilityDisplay.Preview;
			CurrentButtonLayout = ButtonLayout.Close;
			SetCharacter(character, null);
			CharacterClassGameData primary = null;
			CharacterClassGameData secondary = null;
			if (m_characterStats)
			{
				m_characterStats.GetPrimarySecondaryClasses(out primary, out secondary);
			}
			ShowWindow();
			SetClass(primary);
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (m_nextButton)
			{
				m_nextButton.onClick += sender => Finish(AbilitySelectionResult.Next);
			}
			if (m_previousButton)
			{
				m_previousButton.onClick += sender => Finish(AbilitySelectionResult.Previous);
			}
			if (m_closeButton)
			{
				m_closeButton.onClick += sender => Finish(AbilitySelectionResult.Exit);
			}
		}

		public bool IsAbilitySelected(UnlockableAbility ability)
		{
			return ability != null && CurrentSelectionState != null && CurrentSelectionState.SelectedAbilities.Contains(ability);
		}

		public bool IsAbilitySelectedInOtherTree(UnlockableAbility ability)
		{
			if (ability == null)
			{
				return false;
			}
			for (int i = 0; i < m_selectionStates.Count; i++)
			{
				if (m_selectionStates[i] != CurrentSelectionState && m_selectionStates[i].SelectedAbilities.Contains(ability))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An ability can be picked while picking, with a point left, when the class's power level
		/// reaches it.
		/// </summary>
		public bool IsAbilityValid(UnlockableAbility ability)
		{
			return ability != null
				&& CurrentDisplayType == AbilityDisplay.Selection
				&& CurrentSelectionState != null
				&& CurrentSelectionState.SelectedAbilities.Count < CurrentSelectionState.Points
				&& DoesAbilityPassLevelRequirements(ability);
		}

		/// <summary>
		/// Whether the class's power level for the character reaches the ability's minimum.
		/// </summary>
		public bool DoesAbilityPassLevelRequirements(UnlockableAbility ability)
		{
			if (ability == null)
			{
				return false;
			}
			if (ability.Prerequisites == null)
			{
				return true;
			}
			IHasCharacterClasses character = m_creationCharacter != null ? (IHasCharacterClasses)m_creationCharacter : m_characterStats;
			int powerLevel = character != null && m_selectedClass != null ? character.GetClassPowerLevel(m_selectedClass) : 0;
			return ability.Prerequisites.PowerLevelRequirement.MinimumPowerLevel <= powerLevel;
		}

		/// <summary>
		/// Picks the ability, or drops it when it is picked already.
		/// </summary>
		public void ToggleAbility(UnlockableAbility ability)
		{
			if (IsAbilitySelected(ability))
			{
				CurrentSelectionState.SelectedAbilities.Remove(ability);
				m_onAbilityDeselected.Trigger(ability);
			}
			else if (IsAbilityValid(ability))
			{
				CurrentSelectionState.SelectedAbilities.Add(ability);
				m_onAbilitySelected.Trigger(ability);
			}
		}

		/// <summary>
		/// Closes the window and reports the picks of every tree.
		/// </summary>
		public void Finish(AbilitySelectionResult result)
		{
			var selected = new List<UnlockableAbility>();
			for (int i = 0; i < m_selectionStates.Count; i++)
			{
				selected.AddRange(m_selectionStates[i].SelectedAbilities);
			}
			HideWindow(true);
			m_onAbilitySelectionsComplete.Trigger(selected, result);
		}

		private void SetCharacter(GameObject character, CharacterCreationCharacter creationCharacter)
		{
			Character = character;
			m_creationCharacter = creationCharacter;
			m_characterStats = creationCharacter == null && character ? character.GetComponent<CharacterStats>() : null;
			m_onCharacterChanged.Trigger();
		}

		private void SetClass(CharacterClassGameData characterClass)
		{
			m_selectedClass = characterClass;
			if (m_powerLevelRows)
			{
				IHasCharacterClasses character = m_creationCharacter != null ? (IHasCharacterClasses)m_creationCharacter : m_characterStats;
				bool multiclassed = character != null && character.IsMulticlassed();
				int powerLevel = character != null && characterClass != null ? character.GetClassPowerLevel(characterClass) : 0;
				m_powerLevelRows.Populate(0);
				m_powerLevelRows.Set(CharacterProgressionGameData.Instance.SingleClassPowerLevelLevels.Length, powerLevel, CurrentDisplayType == AbilityDisplay.Selection, multiclassed);
			}
			m_onClassChanged.Trigger();
		}
	}
}
