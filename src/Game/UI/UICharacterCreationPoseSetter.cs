/*
 * A toggle entry for one personality pose. Setting Pose refreshes its label, and Set writes the
 * pose to the active character and signals a personality change.
 */
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationPoseSetter : UICharacterCreationToggleSetter
	{
		[SerializeField]
		private TMPro.TextMeshPro m_label;
		private GameData.PersonalityGameData m_pose;
		public GameData.PersonalityGameData Pose
		{
			get
			{
				return m_pose;
			}
			set
			{
				m_pose = value;
				UpdateLabel();
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// Re-enabling an entry that already matches the character's personality reapplies it,
			// so the owner is signalled again.
			if(GetIsSelected())
			{
				Set();
			}
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			m_label.text = !Onyx.DataObject.IsNullOrEmpty(m_pose) ? IDisplayNameUtilities.GetName(m_pose) : string.Empty;
		}

		public override void Set()
		{
			m_character.Personality = Pose;
			Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Personality);
		}

		protected override bool GetIsSelected()
		{
			return Pose != null && m_character.Personality.Equals(Pose);
		}
	}
}
