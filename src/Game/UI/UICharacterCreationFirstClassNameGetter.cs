/*
 * Writes the active character's first class name into the attached TextMeshPro label when enabled,
 * or blanks the label if there is no first class. Public flags can add subclass text after the
 * name and the class icon's sprite tag before it.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip( "Fills the attached Label with the name of the selected character's first class.")]
	[RequireComponent( typeof( TextMeshPro ) )]
	public class UICharacterCreationFirstClassNameGetter : UICharacterCreationElement
	{
		private TextMeshPro m_tmProlabel;
		public bool IncludeIcon;
		public bool IncludeSubclass;

        private TextMeshPro m_label
        {
            get
            {
                // Looks up the required TextMeshPro once and caches it; Unity's bool check also
                // fetches it again if the cached one was destroyed.
                if (!m_tmProlabel)
                {
                    m_tmProlabel = GetComponent<TextMeshPro>();
                }


                return m_tmProlabel;
            }
        }


        protected override void OnyxEnable()
		{
			base.OnyxEnable();

            if (m_character.ClassSelections.Length > 0 &&
                !DataObject.IsNullOrEmpty(m_character.ClassSelections[0]))
            {
                m_label.text = m_character.ClassSelections[0].GetDisplayName();

                if (IncludeSubclass)
                {
	                for (var i = 0; i < m_character.SubclassSelections.Count; i++)
	                {
	                    // Only the first subclass chosen for the first class is appended, because
	                    // of the break.
	                    if (m_character.SubclassSelections[i].ForClass.Equals(m_character.ClassSelections[0]))
	                    {
                            m_label.text += GuiStringTable.Format(GuiString.SUBCLASS_CLASS_TEXT, m_character.SubclassSelections[i].GetDisplayName());
                            break;
                        }
	                }
                }

                // Done after the subclass step, so the label reads icon, class name, then subclass
                // text.
                if (IncludeIcon)
                {
                    m_label.text = TextTagging.CreateTintedSpriteTag(m_character.ClassSelections[0].GetSpriteIcon().SpriteName) + m_label.text;
                }
            }
            else
            {
                m_label.text = string.Empty;
            }
        }
    }
}
