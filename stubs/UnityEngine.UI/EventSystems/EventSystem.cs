// Stand-in for Unity's UI library: the EventSystem with its selection, a plain input module and the input feed the start calls.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private bool m_MovedLastFrame;

        /// <summary>The scene's EventSystem; one is made when the scene has none, as every UI scene holds one.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = Object.FindObjectOfType<EventSystem>();
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        internal static EventSystem currentIfAny { get { return s_Current; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        /// <summary>The object the pointer last pressed: what is under the pointer, as nothing is drawn.</summary>
        public static GameObject PointerTarget { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null) s_Current = this;
        }

        protected override void OnDisable()
        {
            if (s_Current == this) s_Current = null;
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public bool IsPointerOverGameObject()
        {
            return PointerTarget != null && PointerTarget.activeInHierarchy;
        }

        /// <summary>Nothing is drawn, so the pointer is over the object it last pressed and that object's parents.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (!IsPointerOverGameObject()) return;
            for (var t = PointerTarget.transform; t != null; t = t.parent) raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }

        /// <summary>The input module's part: the selected object gets submit, cancel and move from the Input feed.</summary>
        protected virtual void Update()
        {
            if (s_Current != this) return;
            if (m_CurrentSelected == null) return;
            if (Input.GetButtonDown("Submit")) ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
            if (Input.GetButtonDown("Cancel")) ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler);
            var move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            bool moving = Mathf.Abs(move.x) > 0.5f || Mathf.Abs(move.y) > 0.5f;
            if (moving && !m_MovedLastFrame) SendMove(m_CurrentSelected, move);
            m_MovedLastFrame = moving;
        }

        private bool SendMove(GameObject go, Vector2 move)
        {
            var data = new AxisEventData(this) { moveVector = move, moveDir = DetermineMoveDirection(move.x, move.y) };
            return ExecuteEvents.Execute(go, data, ExecuteEvents.moveHandler);
        }

        public static MoveDirection DetermineMoveDirection(float x, float y)
        {
            if (new Vector2(x, y).sqrMagnitude < 0.6f * 0.6f) return MoveDirection.None;
            if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        // ---- Input feed: what a player does on screen, sent by the start and the tests ----

        /// <summary>True when the object and its parents could take pointer input: active, and no parent CanvasGroup blocks it.</summary>
        public static bool Reachable(GameObject go) { return go != null && go.activeInHierarchy && CanvasGroup.Allows(go.transform, true); }

        /// <summary>A pointer press and release on go: down, selection, up and click, sent up the hierarchy as Unity does.
        /// Refused (false) when go is inactive, a parent CanvasGroup blocks it, its Selectable is not interactable or nothing handles the click.</summary>
        public static bool Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Reachable(go)) return false;
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            foreach (var target in new[] { go, clickHandler })
            {
                var sel = target != null ? target.GetComponent<Selectable>() : null;
                if (sel != null && !sel.IsInteractable()) return false;
            }
            var es = current;
            PointerTarget = go;
            var data = new PointerEventData(es) { button = button, position = Input.mousePosition };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject && !es.alreadySelecting) es.SetSelectedGameObject(null, data);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = clickHandler;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            return pressed != null && pressed == clickHandler && ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Submit (the gamepad A / Enter key) on go.</summary>
        public static bool Submit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            return ExecuteEvents.Execute(go, new BaseEventData(current), ExecuteEvents.submitHandler);
        }

        /// <summary>Typed text: an InputField gets it as its new text and then ends editing (onEndEdit);
        /// a Slider takes it as its value, a Dropdown as the index of its option. Refused like a click.</summary>
        public static bool Type(GameObject go, string text)
        {
            if (!Reachable(go)) return false;
            var field = go.GetComponent<InputField>();
            if (field != null)
            {
                if (!field.IsInteractable()) return false;
                PointerTarget = go;
                field.Select();
                field.ActivateInputField();
                field.TypeText(text);
                field.DeactivateInputField();
                return true;
            }
            var slider = go.GetComponent<Slider>();
            float f;
            if (slider != null && slider.IsInteractable() && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                slider.value = f;
                return true;
            }
            var dropdown = go.GetComponent<Dropdown>();
            int i;
            if (dropdown == null || !dropdown.IsInteractable() || !int.TryParse(text, out i) || i < 0 || i >= dropdown.options.Count) return false;
            dropdown.value = i;
            return true;
        }

        /// <summary>A drag of from (or the parent that can be dragged) dropped on to: begin drag, drag, drop (on to or the
        /// parent that takes it) and end drag, the pointer moving from the one's position to the other's. Refused like a click.</summary>
        public static bool Drag(GameObject from, GameObject to)
        {
            var dragged = Reachable(from) ? ExecuteEvents.GetEventHandler<IDragHandler>(from) : null;
            if (dragged == null) return false;
            PointerTarget = from;
            var data = new PointerEventData(current) { pointerDrag = dragged, position = from.transform.position, delta = to.transform.position - from.transform.position };
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
            data.position = to.transform.position;
            PointerTarget = to;
            if (Reachable(to)) ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
            return true;
        }
    }
}
