/*
 * On a Cancel event, asks FocusManager to focus the assigned Selectable, and does nothing when
 * none is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectOnCancel : MonoBehaviour, ICancelHandler
{
    public Selectable Selectable;

    public void OnCancel(BaseEventData eventData)
    {
        if (Selectable)
        {
            FocusManager.Instance.RequestFocus(Selectable.gameObject);
        }
    }
}
