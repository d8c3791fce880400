using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// On a Submit event, asks FocusManager to focus the assigned Selectable. When OnClick is set and a
/// Button is present, clicks do the same.
/// </summary>
public class SelectOnSubmit : MonoBehaviour, ISubmitHandler
{
    public Selectable Selectable;
    public bool OnClick = true;

    public void OnSubmit(BaseEventData eventData)
    {
        if (Selectable)
        {
            FocusManager.Instance.RequestFocus(Selectable.gameObject);
        }
    }

    public void Awake()
    {
        // OnClick is read once in Awake, so changing it later has no effect.
        if (OnClick && GetComponent<Button>())
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                // OnSubmit does not use eventData, so passing null is fine.
                OnSubmit(null);                
            });
        }
    }
}
