/*
 * A single yes/no prompt panel driven by the Enter, Exit and Hide transitions of its
 * zfUGUITweener. Init stores the text and wraps both callbacks. DoAction1 and DoAction2 play Exit
 * and run a wrapped callback when it ends. Hide exits without a callback, and ToggleVisibility
 * lets the player tuck the panel away and bring it back. While an exclusive prompt is open, later
 * Init calls are only logged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
    public Text ContentText;
    private Action Action1;
    private Action Action2;

    /// <summary>
    /// Set from Init's exclusive argument. While it is true, Init logs the content and keeps the
    /// current text and callbacks.
    /// </summary>
    private bool currentlyInExclusiveMode;

    [SerializeField]
    private Button HideYesNoButton;
    /// <summary>
    /// Visibility state used by ToggleVisibility; Init sets it to true.
    /// </summary>
    private bool shown = false;

    /// <summary>
    /// True from Init until Hide or a wrapper clears it. ToggleVisibility leaves it unchanged.
    /// </summary>
    public bool Active;


    public void Init(string content, Action yes, Action no, bool exclusive = false, bool disableyes = false, bool disableno = false, bool hideyesno = false)
    {
        if (!currentlyInExclusiveMode)
        {
            currentlyInExclusiveMode = exclusive;
            ContentText.text = content;
            // Each wrapper clears Active and the exclusive flag before the caller's callback runs,
            // so that callback can open a new prompt straight away; a prompt opened during the exit
            // transition (it is then entering) keeps them.
            this.Action1 = () => {
                if (GetComponent<zfUGUITweener>().CurrentTransition == "Exit") {
                    Active = false;
                    currentlyInExclusiveMode = false;
                }
                // disableyes makes this answer run the no callback. With disableyes and disableno
                // both true, each button runs the other's callback.
                if (disableyes)
                    no();
                else
                    yes();
            };
            this.Action2 = () => {
                if (GetComponent<zfUGUITweener>().CurrentTransition == "Exit") {
                    Active = false;
                    currentlyInExclusiveMode = false;
                }
                if (disableno)
                    yes();
                else
                    no();
            };

            GetComponent<zfUGUITweener>().StartTransition("Enter");

            if(HideYesNoButton != null)
                HideYesNoButton.gameObject.SetActive(hideyesno);
            shown = true;
            GetComponent<Image>().raycastTarget = true;
            Active = true;
        }
        else
        {
            _DDNetLibs.Db.Log("Use of YesNoPanel, but panel taken exclusively with this content: " + ContentText.text + Environment.NewLine + " Not shown content: " + content);
        }

        // Focus is requested even when exclusive mode blocked the prompt.
        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(gameObject);
        }
    }

    public void DoAction1()
    {
        // The callback runs only after the exit transition ends, so the panel is already hidden
        // when the next screen takes over; it is the answered prompt's, taken now.
        GetComponent<zfUGUITweener>().StartTransition("Exit", this.Action1);
        // Clearing the flag before Exit ends lets an Init during the exit transition install a new
        // prompt without changing the callback already handed to the tweener.
        currentlyInExclusiveMode = false;

        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(this.gameObject);
        }
    }
    public void DoAction2()
    {
        GetComponent<zfUGUITweener>().StartTransition("Exit", Action2);
        currentlyInExclusiveMode = false;

        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(this.gameObject);
        }
    }

    public void Hide()
    {
        // Neither callback runs, and Active is cleared at once, not after the transition.
        GetComponent<zfUGUITweener>().StartTransition("Exit");
        currentlyInExclusiveMode = false;
        Active = false;

        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(this.gameObject);
        }

    }

    public void ToggleVisibility()
    {
        // Toggling works only while the hide button is shown and interactable, which requires Init
        // with hideyesno true.
        if (!this.HideYesNoButton.gameObject.activeInHierarchy)
            return;

        if (!HideYesNoButton.interactable)
            return;

        if (!shown)
        {
            shown = true;
            GetComponent<Image>().raycastTarget = true;
            GetComponent<zfUGUITweener>().StartTransition("Enter");
        }
        else
        {
            shown = false;
            GetComponent<Image>().raycastTarget = false;
            // A prompt tucked away loses its exclusivity, so another Init can replace it. The Hide
            // transition is not Exit, so Active stays true.
            currentlyInExclusiveMode = false;
            GetComponent<zfUGUITweener>().StartTransition("Hide");
        }
    }

    public bool HasAction1()
    {
        // Action1 is set only by Init and never cleared, so this stays true once any prompt has
        // been shown.
        return Action1 != null;
    }
}
