// Stand-in for the Unity engine (no renderer, physics, sound or scene files): InputField. The host types by setting
// text (raising onValueChanged on change) and invoking onEndEdit. Text that a user could not type (past the
// character limit, letters in a number field) is dropped, as typing would. The typed text is shown in the text
// component (asterisks for a password) and the placeholder shows only while the field is empty.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        [NonSerialized] bool m_Focused;

        protected InputField() { }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>0 means no limit.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                    SetText(m_Text, true);
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }

        /// <summary>The Text that shows the input; the child "Text" where none was set, as the default field has.</summary>
        public Text textComponent
        {
            get
            {
                if (m_TextComponent == null)
                    m_TextComponent = transform.Find("Text").GetComponent<Text>();
                return m_TextComponent;
            }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        /// <summary>Shown while empty; the child "Placeholder" where none was set, as the default field has.</summary>
        public Graphic placeholder
        {
            get
            {
                if (m_Placeholder == null)
                    m_Placeholder = transform.Find("Placeholder").GetComponent<Text>();
                return m_Placeholder;
            }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        public bool isFocused { get { return m_Focused; } }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }

        void SetText(string value, bool sendCallback)
        {
            string v = Filter(value ?? "");
            if (v == m_Text)
                return;
            m_Text = v;
            UpdateLabel();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Keeps what typing could have entered: one line, the allowed characters, up to the limit.</summary>
        string Filter(string value)
        {
            if (m_LineType == LineType.SingleLine)
                value = value.Replace("\r", "").Replace("\n", "");
            if (m_ContentType == ContentType.IntegerNumber || m_ContentType == ContentType.DecimalNumber || m_ContentType == ContentType.Pin)
            {
                StringBuilder sb = new StringBuilder();
                foreach (char c in value)
                {
                    bool ok = c >= '0' && c <= '9'
                        || (c == '-' && sb.Length == 0 && m_ContentType != ContentType.Pin)
                        || (c == '.' && m_ContentType == ContentType.DecimalNumber && sb.ToString().IndexOf('.') < 0);
                    if (ok)
                        sb.Append(c);
                }
                value = sb.ToString();
            }
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
                value = value.Substring(0, m_CharacterLimit);
            return value;
        }

        void UpdateLabel()
        {
            Text label = textComponent;
            if (label != null)
                label.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            Graphic ph = placeholder;
            if (ph != null)
                ph.enabled = m_Text.Length == 0;
        }
    }
}
