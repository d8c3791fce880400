/*
 * Runs an assigned delegate when the UI event system sends a cancel event to this object; nothing
 * happens while unset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionOnCancel : MonoBehaviour, ICancelHandler
{

    public System.Action Action;

    public void OnCancel(BaseEventData eventData)
    {
        if (Action != null) {
            Action();
        }
    }
}
