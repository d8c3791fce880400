/*
 * Turns gamepad moves, submit and cancel on one UI element into focus changes and events. A move's
 * direction becomes a bearing clockwise from up (0 up, 90 right, 180 down, 270 left), and the
 * first entry in selections whose arcs hold that bearing names the next element. Selection is
 * never set here: requests, revokes and moves go to FocusManager with this Priority, and the
 * EventSystem selection it sets later calls back OnSelect and OnDeselect. The nested structs hold
 * the wrapping arc arithmetic and the preset arcs that the navigation helpers add and remove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ControllerSelectable : MonoBehaviour, IMoveHandler, ISubmitHandler, ICancelHandler, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// FocusManager matches on priority when removing a request, so change this only while this
    /// object holds no request.
    /// </summary>
    public int Priority = 0;
    [SerializeField] public AFocus Focus;
    public UnityEvent OnFocusGained;
    public UnityEvent OnFocusLost;
    public UnityEvent OnA;
    public UnityEvent OnB;
    public UnityEvent OnX;
    public UnityEvent OnY;

    /// <summary>
    /// GetSelectable checks entries in order, so where arcs overlap the earlier entry wins.
    /// </summary>
    public List<AngularSelection> selections = new List<AngularSelection>();

    private void Update()
    {
    }

    /// <summary>
    /// Returns null when no entry matches; a matching entry with a null Selectable also yields null
    /// instead of falling through to later entries.
    /// </summary>
    public ControllerSelectable GetSelectable(float angle)
    {
        foreach (var selection in selections)
        {
            if (selection.ContainsAngle(angle))
            {
                return selection.Selectable;
            }
        }
        return null;
    }

    public void Select()
    {
    }

    /// <summary>
    /// The EventSystem selection changes on FocusManager's next Update, not during this call.
    /// </summary>
    public void RequestFocus()
    {
        FocusManager.Instance.RequestFocus(gameObject, Priority);
    }

    public void RevokeFocus()
    {
        FocusManager.Instance.RevokeFocus(gameObject, Priority);
    }

    public void OnSelect(BaseEventData eventData)
    {
        OnFocusGained.Invoke();
        if (Focus)
        {
            Focus.GainFocus();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        OnFocusLost.Invoke();
        if (Focus)
        {
            Focus.LooseFocus();
        }
    }

    public void OnMove(AxisEventData eventData)
    {
        // Negating x makes SignedAngle, which counts counterclockwise, yield a clockwise bearing:
        // right (1,0) gives +90, and left gives -90, which the next step shifts to 270.
        var angle = Vector2.SignedAngle(Vector2.up, new Vector2(-eventData.moveVector.x, eventData.moveVector.y));
        if (angle < 0)
        {
            angle += 360;
        }
        var selectable = GetSelectable(angle);
        if (selectable)
        {
            MoveFocus(selectable.gameObject);
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        OnA.Invoke();
    }

    public void OnCancel(BaseEventData eventData)
    {
        OnB.Invoke();
    }

    /// <summary>
    /// The target is requested at this component's Priority, not its own, after this object's
    /// request is revoked.
    /// </summary>
    public void MoveFocus(GameObject to)
    {
        if (to)
        {
            FocusManager.Instance.MoveFocus(gameObject, to, Priority);
        }
    }

    /// <summary>
    /// This also clears entries added by ExplicitAngularSelection.
    /// </summary>
    public void SetNavigation(ControllerSelectable up = null, ControllerSelectable down = null, ControllerSelectable left = null, ControllerSelectable right = null)
    {
        selections.Clear();
        AddNavigation(up, down, left, right);
    }

    /// <summary>
    /// Appends only, so an older entry for the same direction still wins in GetSelectable.
    /// </summary>
    public void AddNavigation(ControllerSelectable up = null, ControllerSelectable down = null, ControllerSelectable left = null, ControllerSelectable right = null)
    {
        if (up)
        {
            selections.Add(new AngularSelection(up, AngularRange.Top90));
        }
        if (down)
        {
            selections.Add(new AngularSelection(down, AngularRange.Bottom90));
        }
        if (left)
        {
            selections.Add(new AngularSelection(left, AngularRange.Left90));
        }
        if (right)
        {
            selections.Add(new AngularSelection(right, AngularRange.Right90));
        }
    }

    /// <summary>
    /// Clears only the directions given a target, so passing just right swaps that neighbour and
    /// keeps the rest.
    /// </summary>
    public void ReplaceNavigation(ControllerSelectable up = null, ControllerSelectable down = null, ControllerSelectable left = null, ControllerSelectable right = null)
    {
        RemoveNavigation(up != null, down != null, left != null, right != null);
        AddNavigation(up, down, left, right);
    }

    public void RemoveNavigation()
    {
        RemoveNavigation(true, true, true, true);
    }

    /// <summary>
    /// Removes single-range entries whose two endpoints lie in the quadrant arc. Only endpoints are
    /// tested, so Right45 (67.5..112.5) is removed along with right, while a 300..60 arc lies in no
    /// quadrant and stays.
    /// </summary>
    public void RemoveNavigation(bool up = false, bool down = false, bool left = false, bool right = false)
    {
        if (up)
        {
            // Top90 excludes 45, but the equality clause in the endpoint test still matches an
            // excluded end of exactly 45.
            selections.RemoveAll(s => s.Ranges.Length == 1 && AngularRange.Top90.ContainsAngle(s.Ranges[0].StartAngle, s.Ranges[0].EndAngle, s.Ranges[0].IncludeStart, s.Ranges[0].IncludeEnd));
        }
        if (down)
        {
            selections.RemoveAll(s => s.Ranges.Length == 1 && AngularRange.Bottom90.ContainsAngle(s.Ranges[0].StartAngle, s.Ranges[0].EndAngle, s.Ranges[0].IncludeStart, s.Ranges[0].IncludeEnd));
        }
        if (left)
        {
            selections.RemoveAll(s => s.Ranges.Length == 1 && AngularRange.Left90.ContainsAngle(s.Ranges[0].StartAngle, s.Ranges[0].EndAngle, s.Ranges[0].IncludeStart, s.Ranges[0].IncludeEnd));
        }
        if (right)
        {
            selections.RemoveAll(s => s.Ranges.Length == 1 && AngularRange.Right90.ContainsAngle(s.Ranges[0].StartAngle, s.Ranges[0].EndAngle, s.Ranges[0].IncludeStart, s.Ranges[0].IncludeEnd));
        }
    }

    /// <summary>
    /// A struct, so reading an entry from selections gives a copy, though its Ranges array is
    /// shared.
    /// </summary>
    public struct AngularSelection
    {
        public ControllerSelectable Selectable;
        public AngularRange[] Ranges;
        public AngularSelection(ControllerSelectable selectable, params AngularRange[] ranges)
        {
            Ranges = ranges;
            Selectable = selectable;
        }
        public bool ContainsAngle(float angle)
        {
            foreach (var range in Ranges)
            {
                if (range.ContainsAngle(angle))
                {
                    return true;
                }
            }
            return false;
        }
        public bool ContainsAngle(float start, float end, bool includeStart = true, bool includeEnd = false)
        {
            foreach (var range in Ranges)
            {
                if (range.ContainsAngle(start, end, includeStart, includeEnd))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the default flags (start in, end out), not the flags stored on range.
        /// </summary>
        public bool ContainsAngle(AngularRange range)
        {
            return ContainsAngle(range.StartAngle, range.EndAngle);
        }
    }
    /// <summary>
    /// Arc from StartAngle clockwise to EndAngle, both kept in 0..360. By default the start is in
    /// and the end is out, so presets that share a boundary never both claim it.
    /// </summary>
    public struct AngularRange
    {
        private float _startAngle;
        private float _endAngle;
        public bool IncludeStart;
        public bool IncludeEnd;
        /// <summary>
        /// Fields are set before the property setters because a struct constructor cannot call
        /// instance members until every field is assigned. The setters then normalize, so (-45, 45)
        /// stores 315 and 45.
        /// </summary>
        public AngularRange(float startAngle, float endAngle)
        {
            _startAngle = 0;
            _endAngle = 0;
            IncludeStart = true;
            IncludeEnd = false;

            StartAngle = startAngle;
            EndAngle = endAngle;
        }
        public float StartAngle
        {
            get
            {
                return _startAngle;
            }
            set
            {
                _startAngle = NormalizeAngle(value);
            }
        }
        public float EndAngle
        {
            get
            {
                return _endAngle;
            }
            set
            {
                _endAngle = NormalizeAngle(value);
            }
        }
        public void SetInclude(bool start, bool end)
        {
            IncludeStart = start;
            IncludeEnd = end;
        }
        /// <summary>
        /// If start &lt; end the arc is a plain interval; otherwise it wraps past 0, so Top90
        /// (315,45) holds 350 and 10 but not 90. With default flags, equal ends (Full360) hold
        /// every angle.
        /// </summary>
        public bool ContainsAngle(float angle)
        {
            angle = NormalizeAngle(angle);
            if (_startAngle < _endAngle)
            {
                return (IncludeStart ? angle >= _startAngle : angle > _startAngle) && (IncludeEnd ? angle <= _endAngle : angle < _endAngle);
            }
            return (IncludeStart ? angle >= _startAngle : angle > _startAngle) || (IncludeEnd ? angle <= _endAngle : angle < _endAngle);
        }
        /// <summary>
        /// An endpoint also counts, even when this arc excludes it, if the caller marks it excluded
        /// and it equals this arc's start or end respectively.
        /// </summary>
        public bool ContainsAngle(float start, float end, bool includeStart = true, bool includeEnd = false)
        {
            return (ContainsAngle(start) || (!includeStart && _startAngle == start)) && (ContainsAngle(end) || (!includeEnd && _endAngle == end));
        }
        /// <summary>
        /// The constructor normalizes, so Top90.Rotate() gives 135..225, matching Bottom90; include
        /// flags reset to the defaults.
        /// </summary>
        public AngularRange Rotate(float angle = 180)
        {
            return new AngularRange(_startAngle + angle, _endAngle + angle);
        }
        /// <summary>
        /// C# % keeps the dividend's sign, so -30 stays -30 and is then raised to 330, while 720
        /// becomes 0.
        /// </summary>
        public static float NormalizeAngle(float angle)
        {
            angle %= 360;
            if (angle < 0)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>
        /// A bearing exactly on a shared edge goes to the arc that starts there, so 45 selects
        /// Right90, not Top90.
        /// </summary>
        public static AngularRange Full360 = new AngularRange(0, 0);
        public static AngularRange Top180 = new AngularRange(270, 90);
        public static AngularRange Bottom180 = new AngularRange(90, 270);
        public static AngularRange Left180 = new AngularRange(180, 0);
        public static AngularRange Right180 = new AngularRange(0, 180);
        public static AngularRange TopLeft180 = new AngularRange(225, 45);
        public static AngularRange TopRight180 = new AngularRange(315, 135);
        public static AngularRange BottomLeft180 = new AngularRange(135, 315);
        public static AngularRange BottomRight180 = new AngularRange(45, 225);
        public static AngularRange Top90 = new AngularRange(315, 45);
        public static AngularRange Bottom90 = new AngularRange(135, 225);
        public static AngularRange Left90 = new AngularRange(225, 315);
        public static AngularRange Right90 = new AngularRange(45, 135);
        public static AngularRange TopLeft90 = new AngularRange(270, 0);
        public static AngularRange TopRight90 = new AngularRange(0, 90);
        public static AngularRange BottomLeft90 = new AngularRange(180, 270);
        public static AngularRange BottomRight90 = new AngularRange(90, 180);
        public static AngularRange Top60 = new AngularRange(330, 30);
        public static AngularRange Bottom60 = new AngularRange(150, 210);
        public static AngularRange TopLeft60 = new AngularRange(270, 330);
        public static AngularRange TopRight60 = new AngularRange(30, 90);
        public static AngularRange BottomLeft60 = new AngularRange(210, 270);
        public static AngularRange BottomRight60 = new AngularRange(90, 150);
        public static AngularRange Left60 = new AngularRange(240, 300);
        public static AngularRange Right60 = new AngularRange(60, 120);
        public static AngularRange LeftTop60 = new AngularRange(300, 0);
        public static AngularRange LeftBottom60 = new AngularRange(180, 240);
        public static AngularRange RightTop60 = new AngularRange(0, 60);
        public static AngularRange RightBottom60 = new AngularRange(120, 180);
        public static AngularRange Top45 = new AngularRange(337.5f, 22.5f);
        public static AngularRange Bottom45 = new AngularRange(157.5f, 202.5f);
        public static AngularRange Left45 = new AngularRange(247.5f, 292.5f);
        public static AngularRange Right45 = new AngularRange(67.5f, 112.5f);
        public static AngularRange TopLeft45 = new AngularRange(292.5f, 337.5f);
        public static AngularRange TopRight45 = new AngularRange(22.5f, 67.5f);
        public static AngularRange BottomLeft45 = new AngularRange(202.5f, 247.5f);
        public static AngularRange BottomRight45 = new AngularRange(112.5f, 157.5f);
        /// <summary>
        /// These split each quadrant into two halves that meet on the axis instead of centring on
        /// it.
        /// </summary>
        public static AngularRange TopLeft45x = new AngularRange(315, 0);
        public static AngularRange TopRight45x = new AngularRange(0, 45);
        public static AngularRange BottomLeft45x = new AngularRange(180, 225);
        public static AngularRange BottomRight45x = new AngularRange(135, 180);
        public static AngularRange LeftTop45x = new AngularRange(270, 315);
        public static AngularRange LeftBottom45x = new AngularRange(225, 270);
        public static AngularRange RightTop45x = new AngularRange(45, 90);
        public static AngularRange RightBottom45x = new AngularRange(90, 135);
    }
}
