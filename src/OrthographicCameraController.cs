/*
 * Sets the camera's orthographic size from the screen aspect ratio, so the visible width stays
 * fixed and only zoom scales it. It runs in edit mode and recomputes whenever the ratio changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthographicCameraController : MonoBehaviour
{

    private float resolution = 0;
    private float fullSize = 0;
    private float zoom;

    private float orthoWidth = 17.76846f;

    void Awake()
    {
        zoom = 1f;
        UpdateCamera();
    }

    void Update()
    {
        var res = ((float)Screen.width / Screen.height);
        if (res != resolution)
        {
            UpdateCamera();
        }
    }

    void UpdateCamera()
    {
        resolution = ((float)Screen.width / Screen.height);
        // Height is derived from the fixed width: at 1920x1080, 17.76846 / 1920 * 1080 ≈ 9.995.
        fullSize = orthoWidth / Screen.width * Screen.height;
        GetComponent<Camera>().orthographicSize = fullSize * zoom;
    }

    public void Zoom(float zoom)
    {
        this.zoom = zoom;
        UpdateCamera();
    }
}
