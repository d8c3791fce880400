/*
 * Moves this transform in y and z to fit the screen shape, also in edit mode, recomputing whenever
 * the width-to-height ratio changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleAxisHelper : MonoBehaviour
{
    public float baseYPosition = -305;
    public float baseZPosition = -258;
    public float wideScreenValue = 1.92f;
    public WideScreenScaleController wideScreen;


    void Start()
    {
		
    }

    float resolution;

    void Update()
    {
        // Unlike the other layout helpers, this tracks width over height and does not clamp it.
        float checkValue = (float)Screen.width / (float)Screen.height;
        if (checkValue != resolution) {
            float maxHeight = Mathf.Min(1.77f, (float)Screen.width / (float)Screen.height);
            Vector3 pos = transform.localPosition;

            if (wideScreen != null && wideScreen.IsWideScreen)
            {
                // Wide screen takes y from the fixed wideScreenValue but z still from the capped
                // ratio; e.g. 1920x1080 without it gives y = -305 + 88.5 = -216.5 and z = -258 /
                // 1.77 ≈ -145.8.
                pos.y = baseYPosition + (50 * wideScreenValue);
                pos.z = baseZPosition / maxHeight;
            }
            else
            {
                pos.y = baseYPosition + (50 * maxHeight);
                pos.z = baseZPosition / maxHeight;
            }
            transform.localPosition = pos;

            resolution = checkValue;
        }
    }
}
