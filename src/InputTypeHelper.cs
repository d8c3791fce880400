/*
 * Switches the UI each frame between pointer mode and controller mode. Any configured axis past
 * 0.2 turns pointer mode off, a mouse move turns it on, and ForceEnablePointer forces it on for
 * one frame. Switching to pointer mode shows the cursor, parks the last selection in
 * NextSelectedGameObject, clears the selection, stops the raycast blocker from blocking and sends
 * pointer-enter to Selectables under the mouse. Switching to controller mode does the reverse and
 * restores the parked selection. Controller tooltips and HideWithController objects are toggled
 * against each other, and in controller mode a newly selected element is scrolled into view.
 */
using System;
using System.Collections.Generic;
using SuperStarfighter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

[ScriptOrder(-100)]
public class InputTypeHelper : zfMonoBehaviourSingleton<InputTypeHelper>
{
    public ControllerType controllerType;
    public bool EnableControllerInput;
    public string[] Axes;

    public bool PointerActive;
    public Vector3 lastMousePosition;
    public GameObject NextSelectedGameObject;
    public GameObject LastSelectedGameObject;

    public CanvasGroup RaycastBlocker;

    public Canvas canvas;

    public bool OutputSelected;

    public enum ControllerType
    {
        Xbox = 0,
        Switch = 1
    }

    /// <summary>
    /// Returns false when no instance exists, so callers can read it before the singleton is set
    /// up.
    /// </summary>
    public static bool Controller
    {
        get
        {
            if (Instance)
            {
                return Instance.EnableControllerInput;
            }

            return false;
        }
    }

	/// <summary>
	/// canvas must be assigned before this runs, since SetControllerTooltips walks its children.
	/// </summary>
	private void Awake()
    {
        base.Awake();
        controllerType = ControllerType.Xbox;

        SetControllerTooltips(false);
    }

    private void Update()
    {
        var names = Input.GetJoystickNames();

        // The snapshot is taken before both checks, so a change from either source is caught
        // further down.
        var lastPointerActive = PointerActive;

        if (ControllerInput())
        {
            PointerActive = false;
        }

        // This check runs after the axis check, so in a frame with both stick input and mouse
        // movement, pointer mode wins.
        if (Input.mousePosition != lastMousePosition)
        {
            PointerActive = true;
        }

        lastMousePosition = Input.mousePosition;

        // The forced request overrides both checks and is used up after one frame;
        // ForceEnablePointer(false) cancels a pending request.
        if (forceEnablePointer)
        {
            PointerActive = true;
            forceEnablePointer = false;
        }

        // Only a selection that changed is scrolled to, and UpdateScrollRect does nothing while
        // pointer mode is active.
        if (EventSystem.current.currentSelectedGameObject)
        {
            if (LastSelectedGameObject !=
                EventSystem.current.currentSelectedGameObject)
            {
                UpdateScrollRect(EventSystem.current.currentSelectedGameObject);
            }

            LastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
        }

        if (PointerActive != lastPointerActive)
        {
            if (PointerActive)
            {
                Cursor.visible = true;
                // The current selection is parked here so that going back to controller mode can
                // restore it.
                NextSelectedGameObject = LastSelectedGameObject;
                SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(null);
                RaycastBlocker.blocksRaycasts = false;

                EnablePointer();
                SetControllerTooltips(false);
            }
            else
            {
                Cursor.visible = false;
                SetSelectedGameObject(NextSelectedGameObject);
                NextSelectedGameObject = null;

                DisablePointer();
                RaycastBlocker.blocksRaycasts = true;

                SetControllerTooltips(true);
            }
        }
        lastPointerActive = PointerActive;
    }

    public GameObject GetCurrentSelectedGameObject()
    {
        return EventSystem.current.currentSelectedGameObject;
    }

    /// <summary>
    /// Focus requests go through FocusManager instead of setting the selection directly.
    /// </summary>
    public void SetNextSelectedGameObjectEvent(GameObject gameObject)
    {
        FocusManager.Instance.RequestFocus(gameObject);
    }

    /// <summary>
    /// In pointer mode the object is only parked until controller mode returns; in controller mode
    /// it is applied at once and the parked slot is cleared.
    /// </summary>
    public void SetNextSelectedGameObject(GameObject gameObject,
        bool callSelect = true)
    {
        NextSelectedGameObject = gameObject;
        LastSelectedGameObject = gameObject;

        if (PointerActive == false)
        {
            SetSelectedGameObject(NextSelectedGameObject, callSelect);
            NextSelectedGameObject = null;                
        }
    }

    /// <summary>
    /// With a null object nothing is selected or scrolled. Select is called only when callSelect is
    /// true and the object has a ControllerSelectable. Clearing the EventSystem selection is left
    /// to the caller.
    /// </summary>
    private void SetSelectedGameObject(GameObject gameObject,
        bool callSelect = true)
    {
        if (OutputSelected && gameObject && 
            GetCurrentSelectedGameObject())
        {
                Debug.Log("selecting: /" + String.Join("/",
                        Array.ConvertAll(
                            HierarchyHelper.GetAllParents(gameObject.transform), 
                            transform => transform.name)) + 
                          " (in front: " + HierarchyHelper.IsInFrontOf(
                              gameObject, GetCurrentSelectedGameObject()) + ")"
                        );
        }

        UpdateScrollRect(gameObject);

        if (gameObject && gameObject.GetComponent<ControllerSelectable>() && callSelect)
        {
            gameObject.GetComponent<ControllerSelectable>().Select();
        }
    }

    /// <summary>
    /// Raycasts at the mouse position through all raycasters and sends pointer-exit to every hit
    /// Selectable, so no highlight remains once the controller takes over.
    /// </summary>
    public void DisablePointer()
    {
        PointerEventData eventData =
            new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, raycastResults);

        if (raycastResults.Count > 0)
        {
            foreach (var go in raycastResults)
            {
                if (go.gameObject.GetComponent<Selectable>())
                {
                    go.gameObject.GetComponent<Selectable>().OnPointerExit(eventData);
                }
            }
        }
    }

    /// <summary>
    /// This is the mirror of DisablePointer: every Selectable under the mouse gets pointer-enter,
    /// so hover states come back at once without waiting for a move.
    /// </summary>
    public void EnablePointer()
    {
        PointerEventData eventData =
            new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, raycastResults);

        if (raycastResults.Count > 0)
        {
            foreach (var go in raycastResults)
            {
                if (go.gameObject.GetComponent<Selectable>())
                {
                    go.gameObject.GetComponent<Selectable>().OnPointerEnter(eventData);
                }
            }
        }
    }

    /// <summary>
    /// Walks up to the root and prepends each name, so a button under Menu under Canvas gives
    /// "Canvas/Menu/Button".
    /// </summary>
    public static string GetGameObjectPath(Transform transform)
    {
        string path = transform.name;
        while (transform.parent != null)
        {
            transform = transform.parent;
            path = transform.name + "/" + path;
        }
        return path;
    }
    
    bool forceEnablePointer;

    public void ForceEnablePointer(bool enable)
    {
        forceEnablePointer = enable;
    }

    /// <summary>
    /// Uses the nearest ScrollRect on this object or its parents; objects outside any ScrollRect
    /// are ignored.
    /// </summary>
    public void UpdateScrollRect(GameObject gameObject)
    {
        if (!gameObject)
        {
            return;
        }
        if (PointerActive)
        {
            return;
        }

        if (gameObject.GetComponentInParent<ScrollRect>())
        {
            ScrollToElement(
                gameObject.GetComponentInParent<ScrollRect>(),
                gameObject.GetComponent<RectTransform>()
            );
        }
    }
    /// <summary>
    /// Running tweens on the content are killed first so that quick selection changes do not fight
    /// each other.
    /// </summary>
    public void ScrollToElement(ScrollRect scrollRect, RectTransform target)
    {
        Go.killAllTweensWithTarget(scrollRect.content);
        // The tween sets anchoredPosition to the content position minus the target position, both
        // in the ScrollRect's local space, and lasts half of GUIMovementDuration. For example,
        // content at local y 0 and target at y -300 tween anchoredPosition to y 300.
        Go.to(
            scrollRect.content,
            ParameterHolder.Instance.GUIMovementDuration *
            0.5f,
            new GoTweenConfig().vector2Prop("anchoredPosition",
                scrollRect.transform.InverseTransformPoint(
                    scrollRect.content.position) -
                scrollRect.transform.InverseTransformPoint(
                    target.position)
            )
        );
    }

    /// <summary>
    /// An empty Axes array always gives false. Each name must be a defined input axis, because
    /// Input.GetAxis throws for unknown names.
    /// </summary>
    public bool ControllerInput()
    {
        foreach (var a in Axes)
        {
            if (Mathf.Abs(Input.GetAxis(a)) > 0.2f)
            {
                return true;
            }
        }

        return false;
    }

    public bool ControllerTooltipsActive;

    public void SetControllerTooltips(bool active)
    {
        ControllerTooltipsActive = active;

        // Inactive children are included, so tooltips hidden earlier are found again;
        // HideWithController objects always get the opposite state.
        foreach (var tooltip in canvas.GetComponentsInChildren<ControllerTooltip>(true))
        {
            tooltip.gameObject.SetActive(active);
        }

        foreach (var hide in canvas.GetComponentsInChildren<HideWithController>(true))
        {
            hide.gameObject.SetActive(!active);
        }
    }
}
