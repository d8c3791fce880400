/*
 * Singleton holding the wide-screen flag that the layout helpers read, fading a menu overlay and a
 * game overlay in or out, and applying an oblique offset to the main camera's projection. At Start
 * it shows the menu overlay and shows or hides the game overlay by the flag. FullScreenUI writes
 * ScreenHeight in its wide-screen case.
 */
using UnityEngine;

public class WideScreenScaleController : zfMonoBehaviourSingleton<WideScreenScaleController>
{
    public bool IsWideScreen = false;

    void Start()
    {
        if (ParameterHolder.Instance.Prefix == "ins")
        {
            IsWideScreen = false;
        }
        else
        {
            IsWideScreen = false;
        }

        ShowMenuOverlay(true);
        ShowGameOverlay(IsWideScreen);
    }

    public float ScreenHeight
    {
        get;
        set;
    }

    [SerializeField]
    private CanvasGroup menuOverlay;
    [SerializeField]
    private CanvasGroup gameOverlay;


    public Vector2 obliqueness;
    Vector2 lastObliqueness;

    void Update()
    {
        // The projection is rewritten only when the inspector value changes; entries [0,2] and
        // [1,2] shift the view frustum sideways and vertically.
        if (lastObliqueness != obliqueness) {
            Matrix4x4 mat = Camera.main.projectionMatrix;
            mat[0, 2] = obliqueness.x;
            mat[1, 2] = obliqueness.y;
            Camera.main.projectionMatrix = mat;
        }
        lastObliqueness = obliqueness;
    }

    public void ShowMenuOverlay(bool show)
    {
        // The fade takes half the shared GUI movement duration, while raycasts, interaction and
        // activation switch at once.
        Go.to(menuOverlay, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", show ? 1 : 0));
        menuOverlay.blocksRaycasts = show;
        menuOverlay.interactable = show;
        menuOverlay.gameObject.SetActive(show);
    }

    public void ShowGameOverlay(bool show)
    {
        Go.to(gameOverlay, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", show ? 1 : 0));
        gameOverlay.blocksRaycasts = show;
        gameOverlay.interactable = show;
        gameOverlay.gameObject.SetActive(show);
    }
}
