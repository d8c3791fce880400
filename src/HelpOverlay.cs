/*
 * Fades a help panel in and out through its CanvasGroup; Show and Hide do nothing while the main
 * screen disallows animation.
 */
using UnityEngine;

public class HelpOverlay : zfMonoBehaviourSingleton<HelpOverlay>
{
	[SerializeField]
	private CanvasGroup canvas;

	public void Init()
	{
		this.canvas.alpha = 0f;
		this.canvas.blocksRaycasts = false;
		this.canvas.interactable = false;
	}

	public void Show()
	{
		if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation)
		{
			return;
		}
		// Input turns on at once while alpha tweens up over half the GUI movement duration, so
		// clicks land before the fade completes.
		this.canvas.blocksRaycasts = true;
		this.canvas.interactable = true;
		Go.to(this.canvas, 0.5f * zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", 1f, false));
	}

	public void Hide()
	{
		if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation)
		{
			return;
		}
		this.canvas.blocksRaycasts = false;
		this.canvas.interactable = false;
		Go.to(this.canvas, 0.5f * zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", 0f, false));
	}
}
