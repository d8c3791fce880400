/*
 * Places the camera by screen aspect, also in the editor. Update acts only when the
 * height-to-width ratio or the widescreen flag changes. Outside widescreen it blends between
 * CamPos169 and CamPos43 at a fixed angle; in widescreen it only records the state and leaves the
 * pose to SetupWideScreen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraController : MonoBehaviour
{
    public WideScreenScaleController wideScreen;
    private bool isWideScreen = false;

    private float resolution = 0f;

    public Vector3 CamPos169;
    public Vector3 CamPos43;

    public float scaleHelp;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float res = (float)Screen.height / (float)Screen.width;

        if (res != resolution || wideScreen.IsWideScreen != isWideScreen)
        {
            if (!wideScreen.IsWideScreen)
            {

                // A ratio of 0.5625 gives 0, 0.75 gives 1, 0.66 gives about 0.52, and values
                // outside that range are clamped.
                float wMod = Mathf.Clamp((res - 0.5625f) / (0.75f - 0.5625f), 0.0f, 1.0f);
                transform.localPosition = Vector3.Lerp(CamPos169, CamPos43, wMod);
                transform.localEulerAngles = new Vector3(46.4f, -21f, -14f);
            }
            
            isWideScreen = wideScreen.IsWideScreen;
            resolution = res;
               
        }
    }

    public void SetupWideScreen(float scale)
    {
        scaleHelp = scale;
        Vector3 p0 = new Vector3(41,112,-122);
        Vector3 p1 = new Vector3(56, 157, -170);
        Vector3 a0 = new Vector3(46.4f, -21f, -14f);
        Vector3 a1 = new Vector3(48.5f, -21f, -14f);
        float x = 0;

        if (scale > 1)
        {
            // A scale of 1.425 or more reaches p1 and a1, since Vector3.Lerp clamps; a scale of 1
            // or less stays at p0 and a0.
            x = (scale - 1) / (0.425f);
        }
        transform.localPosition = Vector3.Lerp(p0,p1,x);
        transform.localEulerAngles = Vector3.Lerp(a0,a1,x);
    }
}
