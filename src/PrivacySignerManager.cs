/*
 * Shows a consent dialog with up to three toggles for the EULA, the privacy policy and the terms
 * of use. Init localizes the texts, shows the requested toggles unchecked, disables Accept and
 * plays the Enter transition. With a controller, it also focuses the first visible toggle.
 * ToggleChange enables Accept only when every visible toggle is on. AcceptClicked sends a signing
 * signal or stores a local flag, depending on the saveinprefs value given to Init. RejectClicked
 * returns to the menu, cancels registration and logs out. Both close the dialog with the Exit
 * transition.
 */
using UnityEngine;
using UnityEngine.UI;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.PrivacyPolicy;
using ddNet.BaseLogic;
using I2.Loc;
using _DDNetLibs.Net.Social;
using ddNet.Logic.BVB.Model;
using Assets._DDNetLibs.Net;


public class PrivacySignerManager : zfMonoBehaviourSingleton<PrivacySignerManager> {

	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text Content;

	[SerializeField]
	private Text EulaButtonText;
	[SerializeField]
	private Text PrivacyButtonText;
	[SerializeField]
	private Text TermsOfUseButtonText;
	
	[SerializeField]
	private Button AcceptButton;
	
	[SerializeField]
	private Toggle EulaToggle;
	[SerializeField]
	private Toggle PrivacyToggle;
	[SerializeField]
	private Toggle TermsOfUseToggle;

	[SerializeField]
	private zfUGUITweener Tweener;

	/// <summary>
	/// Chosen in Init; decides whether accepting signs through the server or only sets a local
	/// preference.
	/// </summary>
	private bool saveinprefs;

	public void Init(bool showeula,bool showprivacy,bool showterms,bool saveinprefs =false)
	{
		Title.text = ScriptLocalization.Get("privacysigner_title");
		Content.text = ScriptLocalization.Get("privacysigner_content");
		EulaButtonText.text = ScriptLocalization.Get("privacysigner_eulabutton");
		PrivacyButtonText.text = ScriptLocalization.Get("privacysigner_privacybutton");
		TermsOfUseButtonText.text = ScriptLocalization.Get("privacysigner_termsofusebutton");

		EulaToggle.gameObject.SetActive(showeula);
		PrivacyToggle.gameObject.SetActive(showprivacy);
		TermsOfUseToggle.gameObject.SetActive(showterms);

		// All toggles are reset so earlier choices don't carry over. Accept stays disabled until
		// ToggleChange finds every visible toggle on.
		EulaToggle.isOn = false;
		PrivacyToggle.isOn = false;
		TermsOfUseToggle.isOn = false;
		AcceptButton.interactable = false;
		this.saveinprefs = saveinprefs;
		Tweener.StartTransition("Enter");


		
		if (InputTypeHelper.Controller)
		{
			// activeInHierarchy is also false while any parent is inactive. Focus goes to the
			// first visible toggle in the order EULA, privacy, terms.
			if (EulaToggle.gameObject.activeInHierarchy)
			{
				// Each toggle needs a ControllerSelectable in its children for this lookup.
				FocusManager.Instance.RequestFocus(EulaToggle.GetComponentInChildren<ControllerSelectable>().gameObject);
			}
			else if (PrivacyToggle.gameObject.activeInHierarchy)
			{
                FocusManager.Instance.RequestFocus(PrivacyToggle.GetComponentInChildren<ControllerSelectable>().gameObject);
            }
            else if (TermsOfUseToggle.gameObject.activeInHierarchy)
            {
                FocusManager.Instance.RequestFocus(TermsOfUseToggle.GetComponentInChildren<ControllerSelectable>().gameObject);
            }
		}
	}
	public void ToggleChange()
	{
		// Hidden toggles count as accepted. For example, with only privacy shown and checked,
		// Accept becomes interactable.
		AcceptButton.interactable = 
			(EulaToggle.gameObject.activeInHierarchy ? EulaToggle.isOn : true) &&
			(PrivacyToggle.gameObject.activeInHierarchy ? PrivacyToggle.isOn : true) &&
			(TermsOfUseToggle.gameObject.activeInHierarchy ? TermsOfUseToggle.isOn : true);
	}

	public void EulaButtonClicked()
	{
		zfMonoBehaviourSingleton<OptionsManager>.Instance.EulaButtonClicked();
	}
	
	public void PrivacyButtonClicked()
	{
		zfMonoBehaviourSingleton<OptionsManager>.Instance.PrivacyButtonClicked();
	}
	public void TermsOfUseButtonClicked()
	{
		zfMonoBehaviourSingleton<OptionsManager>.Instance.TermsOfUseButtonClicked();
	}
	
	public void AcceptClicked()
	{
		if(!saveinprefs)
		{
			// Hidden toggles were reset to off in Init, so they are sent as not accepted.
			Net.Social.SignPrivacyPolicy(new SignPrivacyPolicySignal()
			{
				AcceptEula = EulaToggle.isOn,
				AcceptPrivacyPolicy = PrivacyToggle.isOn,
				AcceptTermsOfUse = TermsOfUseToggle.isOn
			});
		}
		else
		{
			// In this mode only the local flag is set to 1, and no signal is sent.
			PPrefs.SetInt("PrivacySigned",1);
			
		}
		Tweener.StartTransition("Exit");
		
		// The profile panel, whose register panel opened the prompt, takes the focus back.
		if (InputTypeHelper.Controller)
		{
			FocusManager.Instance.RevokeAllFocus(gameObject);
			zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.ProfilePanel.GetComponent<ControllerSelectable>().RequestFocus();
		}
	}

    public void Hide()
    {
        Tweener.StartTransition("Exit");
    }
	
	public void RejectClicked()
	{
		// Reject sends the menu back to its play state, cancels the open registration and logs
		// out, in that order.
		zfMonoBehaviourSingleton<MenuScreenManagerBase<Game,Player,Statistics>>.Instance.PlayClicked();
		zfMonoBehaviourSingleton<RegisterPanel>.Instance.Cancel();
		zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.Logout();
		// The key of the rejected account is forgotten, as on logging out.
		PPrefs.SetString("GalterixUser", "null");
		Tweener.StartTransition("Exit");
		
		if (InputTypeHelper.Controller)
		{
			// Focus is only revoked here; unlike accepting, no panel is given focus back.
			FocusManager.Instance.RevokeAllFocus(gameObject);
		}
	}

	/// <summary>
	/// Flips a toggle from code, for example from a button, and re-checks whether Accept may be
	/// enabled.
	/// </summary>
	public void ToggleToggle(Toggle toggle)
	{
		toggle.isOn = !toggle.isOn;
		ToggleChange();

	}
}
