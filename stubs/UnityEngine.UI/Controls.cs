// Stand-in for Unity's UI library: ScrollRect, Slider and Dropdown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        [field: SerializeField] public RectTransform viewport { get; set; }
        [field: SerializeField] public bool horizontal { get; set; } = true;
        [field: SerializeField] public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        protected RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        public void StopMovement() { velocity = Vector2.zero; }

        /// <summary>Content and view extent along an axis, in the view's local space.</summary>
        private bool Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0;
            var view = viewRect;
            if (m_Content == null || view == null) return false;
            var r = view.rect;
            viewMin = axis == 0 ? r.xMin : r.yMin;
            viewSize = axis == 0 ? r.width : r.height;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (var c in corners)
            {
                var p = view.InverseTransformPoint(c);
                float v = axis == 0 ? p.x : p.y;
                min = Math.Min(min, v); max = Math.Max(max, v);
            }
            contentMin = min; contentSize = max - min;
            return true;
        }

        private float GetNormalized(int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            if (!Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize)) return 0;
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize)) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        /// <summary>Moves the content so that the given fraction of its hidden part lies before the view (0 = left/bottom, 1 = right/top).</summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            float viewMin, viewSize, contentMin, contentSize;
            if (!Bounds(axis, out viewMin, out viewSize, out contentMin, out contentSize)) return;
            float hidden = contentSize - viewSize;
            float newMin = viewMin - value * hidden;
            var pos = m_Content.anchoredPosition;
            float target = (axis == 0 ? pos.x : pos.y) + newMin - contentMin;
            if (Mathf.Abs((axis == 0 ? pos.x : pos.y) - target) <= 0.01f) return;
            if (axis == 0) pos.x = target; else pos.y = target;
            m_Content.anchoredPosition = pos;
            var v = velocity; if (axis == 0) v.x = 0; else v.y = 0; velocity = v;
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0, m_MaxValue = 1, m_Value;
        [SerializeField] private bool m_WholeNumbers;
        [field: SerializeField] public Direction direction { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        private float stepSize { get { return m_WholeNumbers ? 1 : (m_MaxValue - m_MinValue) * 0.1f; } }
        private bool reverse { get { return direction == Direction.RightToLeft || direction == Direction.TopToBottom; } }
        private bool horizontalAxis { get { return direction == Direction.LeftToRight || direction == Direction.RightToLeft; } }

        /// <summary>Moves along the slider's axis step by step; other directions navigate as any Selectable.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var d = eventData.moveDir;
            bool along = horizontalAxis ? (d == MoveDirection.Left || d == MoveDirection.Right) : (d == MoveDirection.Up || d == MoveDirection.Down);
            if (!along || navigation.mode == Navigation.Mode.Explicit) { base.OnMove(eventData); return; }
            bool up = d == MoveDirection.Right || d == MoveDirection.Up;
            Set(value + ((up != reverse) ? stepSize : -stepSize));
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;
            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        private GameObject m_Dropdown;
        private readonly List<Toggle> m_Items = new List<Toggle>();

        /// <summary>The hidden list prototype: a child object holding one Toggle item with a Text label.</summary>
        [field: SerializeField] public RectTransform template { get; set; }
        [field: SerializeField] public Text captionText { get; set; }
        [field: SerializeField] public Image captionImage { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public bool IsExpanded { get { return m_Dropdown != null; } }

        public int value { get { return m_Value; } set { Set(value); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int v, bool sendCallback = true)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            var data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (captionText != null) captionText.text = data.text ?? "";
            if (captionImage != null) { captionImage.sprite = data.image; captionImage.enabled = captionImage.sprite != null; }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); RefreshShownValue(); }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        protected virtual GameObject CreateDropdownList(GameObject template) { return Instantiate(template); }
        protected virtual void DestroyDropdownList(GameObject dropdownList) { Destroy(dropdownList); }

        /// <summary>Opens the list: a copy of the template with one toggle item per option, the current one on.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            if (template == null || template.GetComponentInChildren<Toggle>(true) == null)
            {
                Debug.LogError("The dropdown template is not assigned or has no Toggle item.");
                return;
            }
            template.gameObject.SetActive(true);
            m_Dropdown = CreateDropdownList(template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.transform.SetParent(template.parent, false);
            m_Dropdown.SetActive(true);
            var proto = m_Dropdown.GetComponentInChildren<Toggle>(true);
            m_Items.Clear();
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = Instantiate(proto.gameObject, proto.transform.parent).GetComponent<Toggle>();
                item.gameObject.name = "Item " + i + (m_Options[i].text != null ? ": " + m_Options[i].text : "");
                item.gameObject.SetActive(true);
                var label = item.GetComponentInChildren<Text>(true);
                if (label != null) label.text = m_Options[i].text ?? "";
                item.SetIsOnWithoutNotify(i == m_Value);
                item.onValueChanged.AddListener(x => OnSelectItem(item));
                m_Items.Add(item);
            }
            proto.gameObject.SetActive(false);
            template.gameObject.SetActive(false);
        }

        private void OnSelectItem(Toggle toggle)
        {
            if (!toggle.isOn) toggle.isOn = true;
            int i = m_Items.IndexOf(toggle);
            if (i < 0) return;
            value = i;
            Hide();
        }

        public void Hide()
        {
            if (m_Dropdown != null)
            {
                DestroyDropdownList(m_Dropdown);
                m_Dropdown = null;
                m_Items.Clear();
            }
            Select();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }
    }
}
