using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableBuffer : Selectable
{
    /// <summary>
    /// This static value is shared by all buffers and refreshed each frame from the pointer mode,
    /// so it is true only in controller mode.
    /// </summary>
    public static bool PassSelect = false;

	protected override void Awake()
	{
        base.Awake();
		// Navigation is set only here; call UpdateNavigation again if Selectable changes at
		// runtime.
		UpdateNavigation();
	}

    public Selectable Selectable;

    void Update()
    {
        if (InputTypeHelper.Instance != null)
        {
            PassSelect = !InputTypeHelper.Instance.PointerActive;
        }
    }

    public void UpdateNavigation()
    {
		var nav = navigation;
		nav.mode = Navigation.Mode.Explicit;
		nav.selectOnDown = Selectable;
		nav.selectOnUp = Selectable;
		nav.selectOnLeft = Selectable;
		nav.selectOnRight = Selectable;
		navigation = nav;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (PassSelect)
        {
            // The selection is deferred because the EventSystem refuses SetSelectedGameObject
            // while it is still inside the current selection.
            Run.After(0.001f, () =>
            {
                EventSystem.current.SetSelectedGameObject(Selectable.gameObject);
            });
        }
    }
}
