// Stand-in for Unity's UI library: Selectable with its navigation and colour block (nothing is drawn, so no state tint is applied).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();
        /// <summary>The enabled Selectables, in the order they were enabled.</summary>
        public static List<Selectable> allSelectables { get { return s_Selectables; } }

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private ColorBlock m_Colors;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.currentIfAny;
                if (!m_Interactable && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting) es.SetSelectedGameObject(null);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        /// <summary>Own flag and every parent CanvasGroup.</summary>
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, false); }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>Unity's automatic navigation: the nearest enabled, interactable Selectable lying in that direction.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Unity measures from the point where dir leaves this object's rect to the world
            // centre of each candidate's rect. Here both ends are transform positions, the pivots,
            // so an element whose pivot is off its centre, or one beside a wide rect, can rank
            // differently.
            Vector3 pos = transform.position;
            float maxScore = Mathf.NegativeInfinity;
            Selectable best = null;
            foreach (var sel in s_Selectables)
            {
                if (sel == this || sel == null || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = sel.transform.position - pos;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > maxScore) { maxScore = score; best = sel; }
            }
            return best;
        }

        private Selectable Find(Selectable explicitTarget, Vector3 dir, bool horizontal)
        {
            var mode = m_Navigation.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            if (mode == Navigation.Mode.Automatic || (horizontal ? mode == Navigation.Mode.Horizontal : mode == Navigation.Mode.Vertical))
                return FindSelectable(dir);
            return null;
        }

        /// <summary>
        /// Unity turns these directions by the transform's rotation before the search; here they
        /// stay the world axes, so a rotated layout navigates along world directions.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() { return Find(m_Navigation.selectOnLeft, Vector3.left, true); }
        public virtual Selectable FindSelectableOnRight() { return Find(m_Navigation.selectOnRight, Vector3.right, true); }
        public virtual Selectable FindSelectableOnUp() { return Find(m_Navigation.selectOnUp, Vector3.up, false); }
        public virtual Selectable FindSelectableOnDown() { return Find(m_Navigation.selectOnDown, Vector3.down, false); }

        void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        /// <summary>Hover and selection only change the drawn tint, and nothing is drawn.</summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
