/*
 * A toggle entry for one portrait. It loads its textures from a path. When chosen, it writes its
 * index and its small and large texture paths to the active character, shows the large preview and
 * signals the owner. Selection is tracked through the populator's SelectedPortrait.
 */
namespace Game.UI
{
	public class UICharacterCreationPortraitSetter : UICharacterCreationToggleSetter
	{
		[UnityEngine.SerializeField]
		private UICharacterCreationPortraitPopulator m_portraitPopulator;
		[UnityEngine.SerializeField]
		private UITexture m_portraitTexture;
		[UnityEngine.SerializeField]
		private UITexture m_portraitPreview;
		[UnityEngine.SerializeField]
		private Portrait m_portrait;
		[UnityEngine.SerializeField]
		private Portrait.Style m_portraitStyle;

		/// <summary>
		/// Stays -1 until SetPortraitTexture runs with a portrait assigned.
		/// </summary>
		private int m_portraitIndex = -1;

		public void SetPortraitTexture(string texturePath, int portraitIndex)
		{
			if (m_portrait)
			{
				m_portraitIndex = portraitIndex;
				m_portrait.SetTextures(texturePath);
				m_portraitTexture.mainTexture = m_portrait.GetTexture(m_portraitStyle);
				// Reapplying here keeps the character and the preview in step once the selected
				// portrait's textures arrive.
				if (GetIsSelected())
				{
					Set();
				}
			}
		}

		protected override bool GetIsSelected()
		{
			return m_portraitPopulator.SelectedPortrait != null && m_portraitPopulator.SelectedPortrait.Equals(m_portrait);
		}

		
		public override void Set ()
		{
			m_portraitPopulator.SelectedPortrait = m_portrait;
			m_character.PortraitIndex = m_portraitIndex;
			m_character.CharacterPortraitSmallPath = m_portrait.TextureSmallPath;
			m_character.CharacterPortraitLargePath = m_portrait.TextureLargePath;
			m_portraitPreview.mainTexture = m_portrait.GetTexture(Portrait.Style.Large);
			Owner.SignalValueChanged(ValueType.Portrait);
		}

		public override void SignalValueChanged (ValueType type)
		{
			base.SignalValueChanged(type);
			// On a race or gender change, only the entry holding the new default index selects
			// itself. If that index is 3, the entry holding 3 calls Set.
			if(type == ValueType.Race || type == ValueType.Gender)
			{
				int pIndex = UICharacterCustomizeManager.GetPortraitIndexFor(
					(GameData.Gender)m_character.Gender,
					(GameData.Race)m_character.Race);
				if(m_portraitIndex  == pIndex)
				{
					Set();
				}
			}
		}
	}
}
