/*
 * Binds a TextMeshPro input field to either the character's name or the animal companion's name,
 * chosen by NameType. On enable the field is filled from Owner.SelectedObject and focused. Every
 * edit trims the text, writes it to m_character, signals the owner and asks the creation manager
 * to refresh its next buttons. Submitting the field also ends the current creation stage.
 */
using System;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationNameSetter: UICharacterCreationElement
	{
		public CharacterCreationNameType NameType;
		private TMPro.TMP_InputField m_input;
		
		public enum CharacterCreationNameType
		{
			Character,
			AnimalCompanion
		}
		
		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_input = GetComponent<TMPro.TMP_InputField>();

			m_input.onSubmit.AddListener(AcceptName);
			m_input.onValueChanged.AddListener(SetName);
		}
		
		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if(NameType == CharacterCreationNameType.Character)
			{
				m_input.text = Owner.SelectedObject.Name;
			}
			else if(NameType == CharacterCreationNameType.AnimalCompanion)
			{
				m_input.text = Owner.SelectedObject.AnimalName;
			}
			m_input.ActivateInputField();
		}
		
		private void SetName(string inputString)
		{
			if(NameType == CharacterCreationNameType.Character)
			{
				m_character.Name = (inputString.Trim());
				Owner.SignalValueChanged(ValueType.Name);
			}
			else if(NameType == CharacterCreationNameType.AnimalCompanion)
			{
				m_character.AnimalName = (inputString.Trim());
				Owner.SignalValueChanged(ValueType.AnimalCompanionName);
			}
			UISingletonHudWindow<UICharacterCreationManager>.Instance.RefreshNextButtons();
		}

		private void AcceptName(string inputString)
		{
			SetName(inputString);
			UISingletonHudWindow<UICharacterCreationManager>.Instance.EndStage();
		}

		public override void OnNextPressed()
		{
			// Unity's overloaded bool check skips the write when the input component is missing or
			// destroyed.
			if(m_input)
			{
				SetName(m_input.text);
			}
		}
	}
}
