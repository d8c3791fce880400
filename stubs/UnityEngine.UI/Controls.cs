// Stand-in for Unity's UI library: ScrollRect, Slider and Dropdown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one handles no drag or scroll-wheel events and has no
    /// inertia or elasticity. The content moves only through the normalized positions or its own
    /// anchoredPosition.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        [field: SerializeField] public bool horizontal { get; set; } = true;
        [field: SerializeField] public bool vertical { get; set; } = true;

        /// <summary>Content and view extent along an axis, in the view's local space (the view is the ScrollRect's own rect).</summary>
        private bool Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0;
            var view = transform as RectTransform;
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
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue = 0, m_MaxValue = 1, m_Value;
        [SerializeField] private bool m_WholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        private float stepSize { get { return m_WholeNumbers ? 1 : (m_MaxValue - m_MinValue) * 0.1f; } }

        /// <summary>Moves along the slider's axis (left to right) step by step; up and down navigate as any Selectable.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var d = eventData.moveDir;
            bool along = d == MoveDirection.Left || d == MoveDirection.Right;
            // In Explicit mode, a left or right press always navigates here, even with no target
            // set on that side; Unity's Slider changes the value when that side has no explicit
            // target. In Horizontal mode, Unity navigates when a neighbour lies on that side,
            // while here the value always steps.
            if (!along || navigation.mode == Navigation.Mode.Explicit) { base.OnMove(eventData); return; }
            Set(value + (d == MoveDirection.Right ? stepSize : -stepSize));
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public string text { get { return m_Text; } set { m_Text = value; } }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public List<OptionData> options { get { return m_Options; } }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set { if (value == m_Value || m_Options.Count == 0) return; m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1); onValueChanged.Invoke(m_Value); }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        /// <summary>Unity calls this when the list opens; nothing opens it here (nothing is drawn), so only a subclass's base call reaches it.</summary>
        protected virtual GameObject CreateDropdownList(GameObject template) { return Instantiate(template); }
    }
}
