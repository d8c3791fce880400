/*
 * Moves focus from this InputField to the assigned object when editing ends. This happens either
 * when Submit or Cancel is pressed while the field is focused, or through onEndEdit. Both paths
 * revoke this field's focus first and then request focus for the target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectOnExitInputField : MonoBehaviour
{
    public GameObject Selectable;

    void Update()
    {
        if (GetComponent<InputField>().isFocused)
        {
            // Skipped while the EventSystem is in the middle of a selection, where another
            // selection would be refused.
            if (EventSystem.current.alreadySelecting == false)
            {
                if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
                {
                    FocusManager.Instance.RevokeFocus(gameObject);
                    FocusManager.Instance.RequestFocus(Selectable);
                }
            }
        }
    }

    void Awake()
    {
        InputField.SubmitEvent e= new InputField.SubmitEvent();
        e.AddListener((string s) =>
        {
            if (EventSystem.current.alreadySelecting == false)
            {
                FocusManager.Instance.RevokeFocus(gameObject);
                FocusManager.Instance.RequestFocus(Selectable);
            }
        });
        // This replaces the whole onEndEdit event, so listeners set in the inspector are dropped.
        GetComponent<InputField>().onEndEdit = e;
    }
}
