/*
 * A toggle swatch tied to one CharacterColorType. Setting ColorSelection paints the swatch. Set
 * copies that colour onto the character and signals the owner. GetIsSelected reports whether the
 * character already wears that colour.
 */
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A swatch that gives one colour region of the character its colour when clicked.
	/// </summary>
	public class UICharacterCreationColorSetter : UICharacterCreationToggleSetter
	{
		public CharacterColorType PickerType;

		[SerializeField]
		private UIWidget m_swatch;

		private Color m_colorSelection = Color.white;

		public Color ColorSelection
		{
			get { return m_colorSelection; }
			set
			{
				m_colorSelection = value;
				// Uses a UIWidget on this object when no swatch is assigned. If there is neither,
				// only the stored colour changes.
				UIWidget swatch = m_swatch != null ? m_swatch : GetComponent<UIWidget>();
				if (swatch != null)
				{
					swatch.color = m_colorSelection;
				}
			}
		}

		protected override bool GetIsSelected()
		{
			return m_character != null && m_character.GetColor(PickerType) == m_colorSelection;
		}

		public override void Set()
		{
			m_character.SetColor(PickerType, m_colorSelection);
			Owner.SignalValueChanged(ValueType.Color);
		}
	}
}
