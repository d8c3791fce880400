/*
 * Drives the replay controls. Pause shows the Play and Step buttons. Play hides them, shows Pause
 * and advances the replay once. Step advances one action while paused.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    public int TurnStepIndex = 0;
	public int ActionIndex = 0;

    public bool ReplayActive = false;
    public bool Playing = true;

	[SerializeField]
    public Button PauseButton;

	[SerializeField]
	public Button PlayButton;
    
	[SerializeField]
	public Button StepButton;
    
    

    public void ToggleControls(bool show)
    {
        ReplayActive = show;
        // While shown, either Pause alone or Play with Step is visible, depending on Playing.
        // Passing false hides all three buttons.
        PauseButton.gameObject.SetActive(show && Playing);
        PlayButton.gameObject.SetActive(show && !Playing);
        StepButton.gameObject.SetActive(show && !Playing);
    }
    
    public void Pause()
    {
        Playing = false;
        ToggleControls(true);
    }
	  
	public void Play()
    {
        Playing = true;
        ToggleControls(true);
        // Resuming advances the replay immediately, without waiting for the next step.
        MessageManager.Instance.InteractionAdvanceReplay();
    }
    
    public void Step()
    {
        MessageManager.Instance.InteractionAdvanceReplay();
    }

    public List<GameObject> PrioritySelections = new List<GameObject>();


}
