/*
 * Toggles the map banner on click: Setup records the current state and shows the matching sprite,
 * and a click asks MapGenerator for the opposite state. In tutorial 2, step 2, a click while on
 * advances the tutorial and a click while off hides it; outside that step, clicks do nothing while
 * AllowAnimation is false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BannerToggle : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private SpriteRenderer toggleOn;
    [SerializeField]
    private SpriteRenderer toggleOff;
    private bool isOn;

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        if (MainGameScreenManager._.Tutorial == 2 && MainGameScreenManager._.TutorialStep == 2)
        {
            if (isOn)
            {
                TutorialManager._.Advance();
                TutorialManager._.AdvanceTutorial();
            }
            else
            {
                TutorialManager._.Hide();
            }
        }
        else if (!MainGameScreenManager._.AllowAnimation)
        {
            return;
        }
        SoundManager.Instance.Play("TilePlace");
        MapGenerator._.ShowBanner(!isOn);
    }

    public void Setup(bool isOn)
    {
        this.isOn = isOn;
        toggleOn.enabled = isOn;
        toggleOff.enabled = !isOn;
    }
}
