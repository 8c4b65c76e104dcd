/*
 * Keeps a journal note entry in sync with a TextMeshPro input field: SetNote loads the entry's
 * text into the field, and every edit to the field is written back to the entry. Renames update
 * the entry's title and refresh the journal list. Typing three newlines in a row at the end
 * inserts a game-time timestamp.
 */
namespace Game.UI
{
    using Game.UI;
    using Onyx;
    using UnityEngine;

    public class UIJournalNoteContentText : UIJournalContentText
    {
        private NoteEntry m_entry;

        [SerializeField]
        private TMPro.TMP_InputField m_textInput;

        // Properties
        public override bool CanBeRenamed
        {
            // Renaming is offered only while a note is attached.
            get { return m_entry != null; }
        }

        // Methods
        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_textInput.onValueChanged.AddListener(OnNoteTyping);
        }

        public void SetNote(NoteEntry note)
        {
            m_entry = note;

            if (m_entry != null)
            {
                m_textInput.text = m_entry.Text;
                m_textInput.ForceLabelUpdate();
            }
            else
            {
                // Clears the field so no text from a previous note stays visible.
                m_textInput.text = string.Empty;
            }
        }

        public override void NotifyNameChanged(string newName)
        {
            base.NotifyNameChanged(newName);

            if (m_entry != null)
            {
                m_entry.Title = newName;

                // Refreshes the journal list so it shows the new title.
                UISingletonHudWindow<UIJournalManager>.Instance.RefreshItems();
            }
        }

        public void ActivateInputField()
        {
            m_textInput.textComponent.Reposition();
            m_textInput.ActivateInputField();
            m_textInput.MoveTextEnd(false);
        }

        public static string GetTimestampString()
        {
            return GetTimestampString(WorldTime.Instance.CurrentTime);
        }

        public static string GetTimestampString(GameDateTime ts)
        {
            // Formats the time with a localized time pattern, then appends the date using a
            // localized inline-date format.
            return ts.Format(GuiStringTable.GetText(GuiStrings.INTERFACE_TIME)) + GuiStringTable.Format(GuiStrings.INTERFACE_DATE_INLINE, ts.GetDate());
        }

        // Event handlers
        private void OnNoteTyping(string text)
        {
            // Check if user has requested a timestamp.
            if (text.EndsWith("\n\n\n", System.StringComparison.CurrentCultureIgnoreCase) == true)
            {
                // Append timestamp.
                string newText = (text.Substring(0, text.Length - 1)) + GetTimestampString() + "\n";
                // Example: "a\n\n\n" becomes "a\n\n" plus the timestamp plus "\n". The new text no
                // longer ends in three newlines, so it does not trigger another timestamp.
                m_textInput.text = newText;
                text = newText;

                m_textInput.textComponent.Reposition();
                m_textInput.MoveTextEnd(false);
            }

            // Commit the update.
            if (m_entry != null)
            {
                // The entry gets the text after any timestamp has been inserted.
                m_entry.Text = text;
            }
        }
    }
}
