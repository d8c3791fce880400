/*
 * Scales a UI layer by its local z depth, also in edit mode, recomputing whenever the screen's
 * height-to-width ratio changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FullScreenUILayer : MonoBehaviour
{
    public float wideScreenValue = 1.92f;
    public float scaleValue = 0.573f;
    public WideScreenScaleController wideScreen;

    float offSet;
    float scale;

    void Start()
    {
    }

    float resolution;

    void Update()
    {
        float checkValue = Mathf.Max(9.0f / 16.0f, (float)Screen.height / (float)Screen.width);
        if (checkValue != resolution) {
            RectTransform rectTransform = GetComponent<RectTransform>();
            float height = Mathf.Min(1.77f, (float)Screen.width / (float)Screen.height);
            if (wideScreen != null && wideScreen.IsWideScreen)
            {
                height /= wideScreenValue;
            }

            offSet = (height * scaleValue) * rectTransform.localPosition.z;

            // E.g. 1920x1080 without wide screen: height 1.77 and z of -100 give an offset of
            // about -101.4, and a scale of (-202.8 + 979) / 979 ≈ 0.793.
            scale = ((offSet * 2) + 979f) / 979f;

            rectTransform.localScale = Vector3.one * scale;

            resolution = checkValue;
        }
    }
}
