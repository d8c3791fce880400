/*
 * Moves UI selection on the Tab key. Tab goes to the selectable on the right, or below if there is
 * none; Shift+Tab goes to the left, or above.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
public class TabSelect : MonoBehaviour {
    private EventSystem eventSystem = null;
 
    void Start() {
        // The event system is read once here, so a later change of EventSystem.current is not
        // seen.
        eventSystem = EventSystem.current;
    }
 
    void Update() {
        if(Input.GetKeyDown(KeyCode.Tab)) {
            Selectable next = null;
            Selectable current = null;
 
            if(eventSystem.currentSelectedGameObject != null && eventSystem.currentSelectedGameObject.activeInHierarchy) { 
                current = eventSystem.currentSelectedGameObject.GetComponent<Selectable>(); 
            }
 
            if(current != null) {
                if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
                    next = current.FindSelectableOnLeft();
                    if(next == null) {
                        next = current.FindSelectableOnUp();
                    }
                } else {
                    next = current.FindSelectableOnRight();
                    if(next == null) {
                        next = current.FindSelectableOnDown();
                    }
                }
            } else {
                // With nothing selected, or with a selected object that is inactive or has no
                // Selectable, Tab picks the first entry of Selectable.allSelectables.
                if(Selectable.allSelectables.Count > 0) {
                    next = Selectable.allSelectables[0];
                }
            }
 
            if(next != null) {
                next.Select();
            }
        }
    }
}
