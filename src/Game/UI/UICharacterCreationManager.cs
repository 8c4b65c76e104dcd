using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The character creation and level-up window. It works on a copy of a live character's
	/// choices (ActiveCharacter, taken with GetFrom), shows them on the paperdoll's character
	/// (TargetCharacter) as they change, walks its steps in order, and writes the choices back to
	/// the live character with ApplyTo when the last step ends.
	/// </summary>
	public class UICharacterCreationManager : UISingletonHudWindow<UICharacterCreationManager>, ISelectAnObject<CharacterCreationCharacter>
	{
		public enum CharacterCreationType
		{
			NewCharacter,
			LevelUp
		}

		/// <summary>
		/// The abilities picked for one class while creating or levelling a character, out of the
		/// points it has to spend.
		/// </summary>
		public class AbilitySelectionState
		{
			public CharacterClassGameData CharacterClass;
			public List<UnlockableAbility> SelectedAbilities = new List<UnlockableAbility>();
			public int Points;
		}

		[Tooltip("The steps of the window, in order.")]
		[SerializeField]
		private UICharacterCreationController[] m_controllers = new UICharacterCreationController[0];

		[Tooltip("The preview stage whose character shows the choices.")]
		[SerializeField]
		private Paperdoll m_paperdoll;

		[SerializeField]
		private UIMultiSpriteImageButton m_nextButton;

		[SerializeField]
		private UIMultiSpriteImageButton m_previousButton;

		[SerializeField]
		private UIMultiSpriteImageButton m_cancelButton;

		private readonly Dictionary<RaceGameData, SubraceGameData> m_lastPickedSubraces = new Dictionary<RaceGameData, SubraceGameData>();
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
		private int m_currentIndex = -1;
		private int m_furthestIndex = -1;

		/// <summary>
		/// Raised with the stage of the new current step each time the window moves.
		/// </summary>
		public event Action<int> OnStageChanged;

		public CharacterCreationType CreationType { get; private set; }

		/// <summary>
		/// The choices being made.
		/// </summary>
		public CharacterCreationCharacter ActiveCharacter { get; private set; }

		public CharacterCreationCharacter SelectedObject
		{
			get { return ActiveCharacter; }
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		/// <summary>
		/// The live character the choices are written back to.
		/// </summary>
		public GameObject LiveCharacter { get; private set; }

		/// <summary>
		/// The character that shows the choices: the paperdoll's character.
		/// </summary>
		public GameObject TargetCharacter
		{
			get { return m_paperdoll ? m_paperdoll.Character : null; }
		}

		/// <summary>
		/// The stage of the current step; -1 while the window is closed.
		/// </summary>
		public int CurrentStage
		{
			get
			{
				UICharacterCreationController current = GetCurrentController();
				return current != null ? current.Stage : -1;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (m_nextButton)
			{
				m_nextButton.onClick += OnNextClick;
			}
			if (m_previousButton)
			{
				m_previousButton.onClick += OnPreviousClick;
			}
			if (m_cancelButton)
			{
				m_cancelButton.onClick += OnCancelClick;
			}
		}

		/// <summary>
		/// Opens the window on the character: its choices are copied, shown on the paperdoll, the
		/// steps are told its gender, and the first step that applies to the kind of creation is
		/// shown.
		/// </summary>
		public void OpenCharacterCreation(GameObject character, CharacterCreationType creationType)
		{
			CreationType = creationType;
			LiveCharacter = character;
			ActiveCharacter = new CharacterCreationCharacter();
			ActiveCharacter.GetFrom(character);
			if (!DataObject.IsNullOrEmpty(ActiveCharacter.Race) && !DataObject.IsNullOrEmpty(ActiveCharacter.Subrace))
			{
				m_lastPickedSubraces[ActiveCharacter.Race] = ActiveCharacter.Subrace;
			}
			for (int i = 0; i < m_controllers.Length; i++)
			{
				m_controllers[i].Hide();
			}
			m_currentIndex = -1;
			m_furthestIndex = -1;
			if (m_paperdoll)
			{
				m_paperdoll.gameObject.SetActive(true);
			}
			ShowWindow();
			RefreshPaperdoll(UICharacterCreationElement.ValueType.All);
			m_onSelectedObjectChanged.Trigger();
			for (int i = 0; i < m_controllers.Length; i++)
			{
				m_controllers[i].NotifyCharacterChanged();
			}
			SignalValueChanged(UICharacterCreationElement.ValueType.Gender);
			int first = FindStep(0, 1);
			if (first >= 0)
			{
				MoveToIndex(first);
			}
		}

		protected override bool Hide(bool forced)
		{
			UICharacterCreationController current = GetCurrentController();
			if (current != null)
			{
				current.Hide();
			}
			m_currentIndex = -1;
			if (m_paperdoll)
			{
				m_paperdoll.gameObject.SetActive(false);
			}
			return base.Hide(forced);
		}

		public UICharacterCreationController GetCurrentController()
		{
			return m_currentIndex >= 0 && m_currentIndex < m_controllers.Length ? m_controllers[m_currentIndex] : null;
		}

		public UICharacterCreationController.ControllerType GetCurrentControllerType()
		{
			UICharacterCreationController current = GetCurrentController();
			return current != null ? current.Type : default(UICharacterCreationController.ControllerType);
		}

		/// <summary>
		/// Shows the step; a step that is not one of the window's is ignored.
		/// </summary>
		public void MoveToController(UICharacterCreationController controller)
		{
			int index = Array.IndexOf(m_controllers, controller);
			if (index >= 0)
			{
				MoveToIndex(index);
			}
		}

		/// <summary>
		/// Moves to the next step that applies; the last step stays.
		/// </summary>
		public void NextController()
		{
			int next = FindStep(m_currentIndex + 1, 1);
			if (next >= 0)
			{
				MoveToIndex(next);
			}
		}

		/// <summary>
		/// Moves back to the part before of a step made of parts, or else to the step before that
		/// applies; the first step stays.
		/// </summary>
		public void PreviousController()
		{
			UICharacterCreationController current = GetCurrentController();
			UICharacterCreationSubcontrollerManager parts = current != null ? current.GetComponentInChildren<UICharacterCreationSubcontrollerManager>() : null;
			if (parts != null && parts.MovePrevious())
			{
				return;
			}
			int previous = FindStep(m_currentIndex - 1, -1);
			if (previous >= 0)
			{
				MoveToIndex(previous);
			}
		}

		/// <summary>
		/// Ends the current step: its elements take their last input, and the window moves to the
		/// step's next part (of a step made of parts), to the next step, or, after the last one,
		/// writes the choices back to the live character and closes. A step without what it asks
		/// for stays.
		/// </summary>
		public void EndStage()
		{
			UICharacterCreationController current = GetCurrentController();
			if (current == null)
			{
				return;
			}
			current.SignalNextPressed();
			if (!current.IsComplete())
			{
				return;
			}
			UICharacterCreationSubcontrollerManager parts = current.GetComponentInChildren<UICharacterCreationSubcontrollerManager>();
			if (parts != null && parts.MoveNext())
			{
				return;
			}
			if (FindStep(m_currentIndex + 1, 1) >= 0)
			{
				NextController();
			}
			else
			{
				FinishCreation();
			}
		}

		/// <summary>
		/// Closes the window and leaves the live character as it was.
		/// </summary>
		public void HandleCharacterCreationCancel()
		{
			HideWindow(true);
		}

		/// <summary>
		/// A stage is complete once the window has gone past every one of its steps that applies.
		/// </summary>
		public bool IsStageComplete(int stage)
		{
			bool any = false;
			for (int i = 0; i < m_controllers.Length; i++)
			{
				if (m_controllers[i].Stage != stage || m_controllers[i].ShouldSkip())
				{
					continue;
				}
				any = true;
				if (i >= m_furthestIndex)
				{
					return false;
				}
			}
			return any;
		}

		/// <summary>
		/// A step the window has already reached can be gone back to directly.
		/// </summary>
		public bool IsControllerReachableByShortcut(UICharacterCreationController controller)
		{
			int index = Array.IndexOf(m_controllers, controller);
			return index >= 0 && index <= m_furthestIndex && !controller.ShouldSkip();
		}

		/// <summary>
		/// Shows the change on the paperdoll and tells every step that a value of the character changed.
		/// </summary>
		public void SignalValueChanged(UICharacterCreationElement.ValueType type)
		{
			RefreshPaperdoll(type);
			for (int i = 0; i < m_controllers.Length; i++)
			{
				m_controllers[i].NotifyElements(type);
			}
			RefreshNextButtons();
		}

		/// <summary>
		/// Whether the step is one of the window's.
		/// </summary>
		public bool HasStep(UICharacterCreationController controller)
		{
			return Array.IndexOf(m_controllers, controller) >= 0;
		}

		/// <summary>
		/// The next button is enabled while the current step holds what it asks for, and the
		/// previous button while there is a step to go back to.
		/// </summary>
		public void RefreshNextButtons()
		{
			UICharacterCreationController current = GetCurrentController();
			if (m_nextButton)
			{
				m_nextButton.SetEnabled(current != null && current.IsComplete());
			}
			if (m_previousButton)
			{
				m_previousButton.SetEnabled(FindStep(m_currentIndex - 1, -1) >= 0);
			}
		}

		/// <summary>
		/// Gives a character without a voice the first voice of the game data.
		/// </summary>
		public void InitializeVoice()
		{
			if (ActiveCharacter == null || !DataObject.IsNullOrEmpty(ActiveCharacter.Speaker))
			{
				return;
			}
			SpeakerGameData speaker = ResourceManager.GetFirstGameDataObject<SpeakerGameData>();
			if (speaker != null)
			{
				ActiveCharacter.Speaker = speaker;
			}
		}

		public SubraceGameData GetLastPickedSubraceForRace(RaceGameData race)
		{
			SubraceGameData subrace;
			return race != null && m_lastPickedSubraces.TryGetValue(race, out subrace) ? subrace : null;
		}

		public void SetLastPickedSubraceForRace(RaceGameData race, SubraceGameData subrace)
		{
			if (race != null)
			{
				m_lastPickedSubraces[race] = subrace;
			}
		}

		/// <summary>
		/// Fills into with the models the character's subrace offers for the slot.
		/// </summary>
		public static void GetModelVariations(List<string> into, CharacterCreationCharacter character, UICharacterCreationAppearanceSetter.AppearanceType appearanceType)
		{
			NPCAppearanceOptionsGameData.Instance.GetSubraceAppearanceData(character.Subrace).GetModels(appearanceType, (Gender)character.Gender, into);
		}

		/// <summary>
		/// Writes the choices onto the paperdoll's character.
		/// </summary>
		private void RefreshPaperdoll(UICharacterCreationElement.ValueType type)
		{
			GameObject target = TargetCharacter;
			if (target && ActiveCharacter != null)
			{
				target.GetComponent<CharacterStatsMutable>().ResetAllSkills();
				ActiveCharacter.ApplyTo(CreationType, target, false, false, false, type);
			}
		}

		/// <summary>
		/// Gives each class the character holds its points to spend on abilities for the levels
		/// gained in this window, keeping the picks already made within them, and works out the
		/// abilities the classes grant.
		/// </summary>
		private void RefreshAbilitySelections()
		{
			CharacterCreationCharacter character = ActiveCharacter;
			int level = character.GetCharacterLevel();
			int fromLevel = CreationType == CharacterCreationType.NewCharacter ? 0 : character.StartingLevel;
			character.AbilitySelectionStates.RemoveAll(state => !character.HasClass(state.CharacterClass));
			foreach (CharacterClassGameData characterClass in character.ClassSelections)
			{
				if (DataObject.IsNullOrEmpty(characterClass))
				{
					continue;
				}
				int points = 0;
				foreach (ProgressionPointUnlock unlock in ProgressionTableManagerGameData.Instance.GetClassProgressionTable(characterClass).AbilityPointUnlocks)
				{
					if (unlock.Level > fromLevel && unlock.Level <= level)
					{
						points++;
					}
				}
				AbilitySelectionState state = character.AbilitySelectionStates.Find(existing => existing.CharacterClass == characterClass);
				if (state == null && points > 0)
				{
					state = new AbilitySelectionState { CharacterClass = characterClass };
					character.AbilitySelectionStates.Add(state);
				}
				if (state != null)
				{
					state.Points = points;
					if (state.SelectedAbilities.Count > points)
					{
						state.SelectedAbilities.RemoveRange(points, state.SelectedAbilities.Count - points);
					}
				}
			}
			character.CalculateAutoGrantAbilities(level);
		}

		private void FinishCreation()
		{
			RefreshAbilitySelections();
			ActiveCharacter.ApplyTo(CreationType, LiveCharacter, false, true, true, UICharacterCreationElement.ValueType.All);
			HideWindow(true);
		}

		private void MoveToIndex(int index)
		{
			UICharacterCreationController current = GetCurrentController();
			if (current != null && index != m_currentIndex)
			{
				current.Hide();
			}
			m_currentIndex = index;
			m_furthestIndex = Mathf.Max(m_furthestIndex, index);
			RefreshAbilitySelections();
			m_controllers[index].Show();
			RefreshNextButtons();
			if (OnStageChanged != null)
			{
				OnStageChanged(CurrentStage);
			}
		}

		/// <summary>
		/// The index of the first step from start on, going by step, that applies; -1 when none.
		/// </summary>
		private int FindStep(int start, int step)
		{
			for (int i = start; i >= 0 && i < m_controllers.Length; i += step)
			{
				if (!m_controllers[i].ShouldSkip())
				{
					return i;
				}
			}
			return -1;
		}

		private void OnNextClick(GameObject sender)
		{
			EndStage();
		}

		private void OnPreviousClick(GameObject sender)
		{
			PreviousController();
		}

		private void OnCancelClick(GameObject sender)
		{
			HandleCharacterCreationCancel();
		}
	}
}
