/*
 * Swaps a TextPic's icon list to match the current controller type, so button hints show the right
 * glyphs. Awake applies the type once and hides the object when controller tooltips are off; while
 * the object is active, Update reapplies icons whenever InputTypeHelper reports a new type.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

[RequireComponent(typeof(TextPic))]

public class ControllerTooltip : MonoBehaviour
{
    private InputTypeHelper.ControllerType currentType;

    public TextPic.IconName[] XboxIcons;
    public TextPic.IconName[] SwitchIcons;

    public void Awake()
    {
        currentType = InputTypeHelper.Instance.controllerType;
        UpdateIcons();

        gameObject.SetActive(InputTypeHelper.Instance.ControllerTooltipsActive);
    }

    public void Update()
    {
        if(currentType != InputTypeHelper.Instance.controllerType)
        {
            currentType = InputTypeHelper.Instance.controllerType;
            UpdateIcons();
        }
    }

    public void UpdateIcons()
    {
        var textpic = GetComponent<TextPic>();
        // Types other than Xbox and Switch leave the current icon list in place.
        switch (currentType)
        {
            case InputTypeHelper.ControllerType.Xbox:
                textpic.inspectorIconList = XboxIcons;
                break;
            case InputTypeHelper.ControllerType.Switch:
                textpic.inspectorIconList = SwitchIcons;
                break;
        }
    }
}
