/*
 * Wraps a UIInput and republishes its submit and text-change callbacks as string-only OnyxEvents,
 * dropping the sender. It also exposes get and set access to the text, the default text and the
 * enabled flag.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIInputField : MonoBehaviour
    {
        public UIInput InputField;

        public Onyx.OnyxEvent<string> OnInputSet = new Onyx.OnyxEvent<string>();
        public Onyx.OnyxEvent<string> OnInputChanged = new Onyx.OnyxEvent<string>();
        
        /// <summary>
        /// The hooks are added in Start, so InputField must already be assigned, and edits made
        /// before Start are not forwarded.
        /// </summary>
        void Start()
        {
            InputField.onSubmit += OnAccept;
            InputField.OnTextChanged += OnTextChanged;
        }

        void OnAccept(string inputString)
        {
            OnInputSet.Trigger(inputString);
        }

        void OnTextChanged(UIInput sender, string inputString)
        {
            OnInputChanged.Trigger(inputString);
        }

        public void SetDefaultText(string text)
        {
            InputField.defaultText = text;
        }

        public void SetText(string text)
        {
            InputField.text = text;
        }

        public string GetText()
        {
            return InputField.text;
        }

        public void SetEnabled(bool enabled)
        {
            InputField.enabled = enabled;
        }
    }
}
