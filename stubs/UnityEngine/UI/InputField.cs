// Stand-in for UnityEngine.UI.InputField. The text is a real string: setting it filters it for the
// content type (integer, decimal, alphanumeric), cuts it to characterLimit, shows it in
// textComponent (masked for passwords and pins), shows the placeholder only while it is empty, and
// raises onValueChanged when it changes. Selecting or pressing the field starts an edit; the edit ends
// (raising onEndEdit) when the field is deselected or the device finishes typing.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        string m_Text = "";
        int m_CharacterLimit;
        ContentType m_ContentType;
        Text m_TextComponent;
        Graphic m_Placeholder;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        /// <summary>
        /// No keystrokes are read while editing, so the text changes only through the text setter.
        /// In Unity, a focused field also takes typed characters.
        /// </summary>
        [NonSerialized] bool m_Editing;

        public string text { get => m_Text; set => SetText(value); }
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public ContentType contentType { get => m_ContentType; set { m_ContentType = value; UpdateLabel(); } }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public bool isFocused => m_Editing;

        void SetText(string value)
        {
            value = Filter(value ?? "");
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        string Filter(string s)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    return new string(s.Where((c, i) => char.IsDigit(c) || (c == '-' && i == 0 && m_ContentType == ContentType.IntegerNumber)).ToArray());
                case ContentType.DecimalNumber:
                    int dot = s.IndexOf('.');
                    return new string(s.Where((c, i) => c >= '0' && c <= '9' || (c == '-' && i == 0) || (c == '.' && i == dot)).ToArray());
                case ContentType.Alphanumeric:
                    return new string(s.Where(c => c < 128 && char.IsLetterOrDigit(c)).ToArray());
                // Name and EmailAddress pass through unfiltered here. Unity validates both, and
                // for Name it also capitalizes the start of each word.
                default:
                    return s;
            }
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                bool masked = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin;
                m_TextComponent.text = masked ? new string('*', m_Text.Length) : m_Text;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_Editing = false;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (EventSystem.current.currentSelectedGameObject == gameObject && IsActive() && IsInteractable()) m_Editing = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (IsActive() && IsInteractable()) m_Editing = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            base.OnDeselect(eventData);
        }

        /// <summary>Ends the edit in progress, raising onEndEdit with the text.</summary>
        internal void EndEdit()
        {
            if (!m_Editing) return;
            m_Editing = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
