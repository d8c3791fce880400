// Stand-in for Unity's UI library: InputField (text, validation by content type, character limit, edit events). No keyboard: text arrives through EventSystem.Type.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        private bool m_AllowInput;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;

        [field: SerializeField] public Text textComponent { get; set; }
        [field: SerializeField] public Graphic placeholder { get; set; }
        [field: SerializeField] public int characterLimit { get; set; }
        [field: SerializeField] public LineType lineType { get; set; }
        [field: SerializeField] public CharacterValidation characterValidation { get; set; }
        [field: SerializeField] public bool readOnly { get; set; }
        [field: SerializeField] public char asteriskChar { get; set; } = '*';
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_AllowInput; } }
        public bool multiLine { get { return lineType != LineType.SingleLine; } }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: characterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: characterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: characterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: characterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: characterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: break;
                    default: characterValidation = CharacterValidation.None; break;
                }
                if (value != ContentType.Custom && value != ContentType.Standard && value != ContentType.Autocorrected && value != ContentType.Password) lineType = LineType.SingleLine;
                UpdateLabel();
            }
        }

        /// <summary>Setting the text validates it, applies the limit and fires onValueChanged when it changed.</summary>
        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_Text == value) return;
            var sb = new StringBuilder();
            foreach (char c in value)
            {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                char v = Validate(sb.ToString(), sb.Length, c);
                if (v != 0) sb.Append(v);
            }
            var result = sb.ToString();
            if (m_Text == result) return;
            m_Text = result;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Unity's character validation: 0 drops the character.</summary>
        protected char Validate(string text, int pos, char ch)
        {
            if (characterValidation == CharacterValidation.None) return (!multiLine && (ch == '\n' || ch == '\r')) ? (char)0 : ch;
            switch (characterValidation)
            {
                case CharacterValidation.Integer:
                    if (char.IsDigit(ch)) return ch;
                    if (ch == '-' && pos == 0 && m_ContentType != ContentType.Pin) return ch;
                    return (char)0;
                case CharacterValidation.Decimal:
                    if (char.IsDigit(ch)) return ch;
                    if (ch == '-' && pos == 0) return ch;
                    if ((ch == '.' || ch == ',') && text.IndexOf('.') < 0) return '.';
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
                case CharacterValidation.Name:
                    if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
                    if (ch == '\'' && pos > 0 && text[pos - 1] != ' ' && text.IndexOf('\'') < 0) return ch;
                    if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
                    return (char)0;
                case CharacterValidation.EmailAddress:
                    if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                    if (ch == '@' && text.IndexOf('@') < 0) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0) return ch;
                    if (ch == '.' && pos > 0 && text[pos - 1] != '.') return ch;
                    return (char)0;
            }
            return ch;
        }

        private void UpdateLabel()
        {
            if (textComponent != null) textComponent.text = m_ContentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder != null) placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        /// <summary>Starts editing: the field takes typed text until editing ends.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput) return;
            m_AllowInput = true;
        }

        /// <summary>Ends editing and fires onEndEdit with the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>Text typed while editing: replaces the field's text (set by EventSystem.Type).</summary>
        public void TypeText(string typed)
        {
            if (!m_AllowInput || readOnly) return;
            text = typed;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}
