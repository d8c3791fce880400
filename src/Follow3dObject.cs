/*
 * Keeps a UI element over a world-space object each frame by mapping the object's screen point
 * into canvas coordinates. It shows or hides the element's first child depending on that position.
 * While the child is shown, it scales the element down as the camera moves farther away.
 */
using UnityEngine;

public class Follow3dObject : MonoBehaviour {

    public static float DistanceModifier = 50;

    public bool Follow = true;
    private bool istactive = true;

    public Transform ObjectToFollow;

    public Canvas ObjectCanvas;

    RectTransform ownTransform;

    public void Start()
    {
        ownTransform = GetComponent<RectTransform>();
    }

    public void Update()
    {
        try
        {
            if (!Follow)
            {
                return;
            }

            // The result is relative to the canvas centre, which matches an anchor in the middle
            // of the canvas.
            ownTransform.anchoredPosition = GetScreenPosition(ObjectToFollow, ObjectCanvas, Camera.main);

            if ((ownTransform.anchoredPosition.normalized.x < -1f) || (ownTransform.anchoredPosition.normalized.x > 1f) || (ownTransform.anchoredPosition.normalized.y < -1f) || (ownTransform.anchoredPosition.normalized.y > 1f))
            {
                if (istactive)
                {
                    istactive = false;
                    // The istactive flag makes SetActive run only when the state changes, not on
                    // every frame.
                    gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            else
            {
                if (!istactive)
                {
                    istactive = true;
                    gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }

            }

            if (istactive)
            {
                var dist = Vector3.Distance(ObjectToFollow.position, Camera.main.transform.position);
                // The scale is the inverse of distance divided by DistanceModifier, clamped so it
                // never grows above 1. For example, at 150 units with the default 50, dist is 3
                // and the scale is 1/3. Anywhere within 50 units, the scale stays 1.
                dist /= DistanceModifier;


                if (dist < 1)
                {
                    dist = 1;
                }
                ownTransform.localScale = new Vector3(1f / dist, 1f / dist, 1f / dist);
            }

        }
        catch (System.NullReferenceException)
        {
            // Any null reference in the update, such as a destroyed target or no main camera,
            // turns following off. It stays off until Follow is set true again.
            Follow = false;
        }
    }

    public static Vector2 GetScreenPosition(Transform transform, Canvas canvas, Camera cam)
    {
        Vector2 position;

        var width = canvas.GetComponent<RectTransform>().sizeDelta.x;
        var height = canvas.GetComponent<RectTransform>().sizeDelta.y;

        // Dividing by the screen size gives the point as a 0–1 fraction of the screen.
        var x = Camera.main.WorldToScreenPoint(transform.position).x / Screen.width;
        var y = Camera.main.WorldToScreenPoint(transform.position).y / Screen.height;

        // The fraction is scaled to the canvas size and shifted to centre origin. For example,
        // with width 800 and x 0.75, the result is 600 − 400 = 200.
        position = new Vector2((width * x) - (width / 2), (y * height) - height / 2);
        return position;
    }
}
