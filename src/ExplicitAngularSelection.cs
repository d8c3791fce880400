/*
 * Divides the circle into equal arcs, one per selectables entry, and adds them as navigation on
 * the sibling ControllerSelectable.
 */
using UnityEngine;

[RequireComponent(typeof(ControllerSelectable))]
public class ExplicitAngularSelection : MonoBehaviour
{
    public ControllerSelectable[] selectables;
    public float AngularOffset = 0;

    void Awake()
    {
        Add(true);
    }

    public void Add(bool clear = false)
    {
        if (clear)
        {
            GetComponent<ControllerSelectable>().selections.Clear();
        }
        for (var i = 0; i < selectables.Length; i++)
        {
            if (selectables[i])
            {
                // Arc i is centred at i*360/n + AngularOffset. Four targets give 315..45 for entry
                // 0 and 45..135 for entry 1; a null entry leaves its slot empty.
                GetComponent<ControllerSelectable>().selections.Add(new ControllerSelectable.AngularSelection(selectables[i], new ControllerSelectable.AngularRange((i - 0.5f) * 360 / selectables.Length + AngularOffset, (i + 0.5f) * 360 / selectables.Length + AngularOffset)));
            }
        }
    }
}
