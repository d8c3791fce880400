/*
 * Drives one language toggle. Init switches it on if its Language is the current localization
 * language. ApplyLanguage, called with the toggle's new value, recolours it and, when it is turned
 * on, makes Language the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SetLanguage : MonoBehaviour {
    public string Language = null;

    public void Init() {
        if(LocalizationManager.CurrentLanguage == Language) {
            GetComponent<Toggle>().isOn = true;
        }
    }

    public void ApplyLanguage(bool value) {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            var toggle = GetComponent<Toggle>();
            // Turning on gives a light normal colour (0.75 grey with a controller, white
            // otherwise) and turning off a dark grey; highlighted and pressed colours are carried
            // over from the current block.
            if(value) {
                toggle.colors = new ColorBlock() {
                    normalColor = InputTypeHelper.Controller ? new Color(0.75f, 0.75f, 0.75f, 1f) : new Color(1f, 1f, 1f, 1f),
                    highlightedColor = toggle.colors.highlightedColor,
                    pressedColor = toggle.colors.pressedColor,
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
                // A Language that HasLanguage rejects leaves the current language unchanged.
                if(LocalizationManager.HasLanguage(Language)) {
                    LocalizationManager.CurrentLanguage = Language;
                }
            } else {
                toggle.colors = new ColorBlock() {
                    normalColor = InputTypeHelper.Controller ? new Color(0.25f, 0.25f, 0.25f) : new Color(0.3f, 0.3f, 0.3f),
                    highlightedColor = toggle.colors.highlightedColor,
                    pressedColor = toggle.colors.pressedColor,
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
    }
}
