/*
 * Sizes and scales a UI rect to the screen shape, also in edit mode, recomputing only when the
 * height-to-width ratio changes. When a wide-screen controller is flagged and useWideScreen is
 * set, it uses a 4:3 height, shifts the rect upward and reports the resulting height to the
 * controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class FullScreenUI : MonoBehaviour
{
    public float scaleValue = 2.8f;
    public bool useWideScreen = false;
    public WideScreenScaleController wideScreen;

    void Start()
    {
    }

    float resolution;

    void Update()
    {
        // The ratio is clamped to at least 9:16, e.g. 1920x1080 gives 0.5625 and 2560x1080, at
        // 0.42, also gives 0.5625.
        float checkValue = Mathf.Max(9.0f / 16.0f, (float)Screen.height / (float)Screen.width);
        if (checkValue != resolution) {
            Vector2 sizeDelta = GetComponent<RectTransform>().sizeDelta;
            float checkValue2 = checkValue;
            // Taken before the wide-screen override, so the offset below compares the unaltered
            // height with the 4:3 one.
            float canvasHeight = sizeDelta.x * checkValue2;

            if (wideScreen != null && wideScreen.IsWideScreen && useWideScreen)
            {
                checkValue2 = 0.75f;
            }

            sizeDelta.y = sizeDelta.x * checkValue2;
            GetComponent<RectTransform>().sizeDelta = sizeDelta;
            // Width over height, capped at 1.77; e.g. 1920x1080 gives 1.77 and a scale of 1.77 /
            // 2.8 ≈ 0.632.
            float height = Mathf.Min(1.77f, (float)Screen.width / (float)Screen.height);

            float newScaleValue = height / scaleValue;

            if (wideScreen != null)
            {
                if (wideScreen.IsWideScreen && useWideScreen)
                {
                    height /= 1.72f;
                    float realCanvasHeight = canvasHeight * newScaleValue;
                    float horizontalOffset = sizeDelta.y * (height / scaleValue);

                    GetComponent<RectTransform>().anchoredPosition = Vector2.up * (realCanvasHeight - horizontalOffset) * 0.5f;
                    wideScreen.ScreenHeight = sizeDelta.y + 200;
                }
                else
                {
                    GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }
            }

            this.transform.localScale = Vector3.one * (height / scaleValue);

            resolution = checkValue;
        }
    }
}
