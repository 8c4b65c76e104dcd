/*
 * Toggle that applies one fixed appearance model path to a body slot of the character being
 * created. It counts as selected when the character's model for that slot equals the path. When
 * the gender changes, facial hair options are disabled for female characters.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
	[RequireComponent(typeof(UICharacterAppearanceOption))]
	public class UICharacterCreationAbsoluteAppearanceSetter : UICharacterCreationToggleSetter
	{
		private UICharacterAppearanceOption m_setter;

		/// <summary>
		/// The appearance option component is looked up on first use and cached.
		/// </summary>
		private UICharacterAppearanceOption Setter
		{
			get
			{
				if( m_setter == null )
				{
					m_setter = GetComponent<UICharacterAppearanceOption>();
				}
				return m_setter;
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			UpdateButtonVisuals();
		}

		public override void Set()
		{
			// A disabled option ignores clicks and sends no BodyPart change.
			if ( !Setter.Disabled )
			{
				m_character.SetModel( Setter.Type, Setter.AppearancePath );
				Owner.SignalValueChanged( UICharacterCreationElement.ValueType.BodyPart );
			}
		}
		
		protected override bool GetIsSelected()
		{
			return m_character.GetModel( Setter.Type ).Equals( Setter.AppearancePath );
		}

		public override void SignalValueChanged(UICharacterCreationElement.ValueType type)
		{
			if ( type == UICharacterCreationElement.ValueType.Gender )
			{
				// Disabled is only recomputed on Gender signals; other signals keep the previous
				// value.
				Setter.Disabled = m_character.Gender == Gender.Female && Setter.Type == UICharacterCreationAppearanceSetter.AppearanceType.FacialHair;
			}

			// Disabled options skip the base handling of every signal.
			if ( !Setter.Disabled )
			{
				base.SignalValueChanged( type );
			}
		}
	}
}
