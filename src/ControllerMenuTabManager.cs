/*
 * Drives gamepad navigation of the main menu each frame, but only while both the menu screen
 * manager and the menu mask objects are active. It shows or hides the bumper and trigger hint
 * groups based on the current tab and forwards X and Y presses to the selected
 * ControllerSelectable. When no popup panel is shown, it turns bumper presses and trigger pulls
 * into tab changes on the menu screen manager. Triggers are analog axes, so the previous frame's
 * values are kept so that a pull acts only once. LoadingScreenTween, driven by a tween name, moves
 * controller focus onto or off the loading screen.
 */
using System;
using ddNet.Logic.BVB.Model;
using UnityEngine;

public class ControllerMenuTabManager : zfMonoBehaviourSingleton<ControllerMenuTabManager>
{
	public CanvasGroup LBButton;

	public CanvasGroup LTButton;

	public CanvasGroup RBButton;

	public CanvasGroup RTButton;

	public CanvasGroup LBSwitchTab;

	public CanvasGroup LTSwitchTab;

	public CanvasGroup RBSwitchTab;

	public CanvasGroup RTSwitchTab;

	public ControllerSelectable LoadingScreen;

	/// <summary>
	/// Trigger readings from the previous active frame. A trigger fires only on the frame its axis
	/// rises from below 0.5 to at least 0.5, so holding it down switches tabs just once.
	/// </summary>
	private float oldLeftTrigger;

	private float oldRightTrigger;

	private void Update()
	{
		// This early return also skips the trigger bookkeeping at the end, so the stored values
		// keep their last reading from an active frame.
		if (!zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.gameObject.activeSelf || !zfMonoBehaviourSingleton<MenuMaskHelper>.Instance.gameObject.activeSelf)
		{
			return;
		}
		// Tabs at or after Profile in the enum show the right-hand button hints and the left
		// switch-tab hints, and earlier tabs get the mirror image. Alpha 0 hides a group and 0.8
		// shows it slightly dimmed.
		if (zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.Tab >= MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Profile)
		{
			LBButton.alpha = 0f;
			LTButton.alpha = 0f;
			RBButton.alpha = 0.8f;
			RTButton.alpha = 0.8f;
			LBSwitchTab.alpha = 0.8f;
			LTSwitchTab.alpha = 0.8f;
			RBSwitchTab.alpha = 0f;
			RTSwitchTab.alpha = 0f;
		}
		else
		{
			LBButton.alpha = 0.8f;
			LTButton.alpha = 0.8f;
			RBButton.alpha = 0f;
			RTButton.alpha = 0f;
			LBSwitchTab.alpha = 0f;
			LTSwitchTab.alpha = 0f;
			RBSwitchTab.alpha = 0.8f;
			RTSwitchTab.alpha = 0.8f;
		}
		// X and Y reach the selected object's ControllerSelectable only when something is selected
		// and it has that component. These run even while a popup panel is open.
		if (Input.GetButtonDown("X Button") && zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject() && zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject().GetComponent<ControllerSelectable>())
		{
			zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject().GetComponent<ControllerSelectable>().OnX.Invoke();
		}
		if (Input.GetButtonDown("Y Button") && zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject() && zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject().GetComponent<ControllerSelectable>())
		{
			zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject().GetComponent<ControllerSelectable>().OnY.Invoke();
		}
		// Bumper and trigger navigation is blocked while any of these panels is shown, so the tab
		// does not change behind a popup.
		if (!zfMonoBehaviourSingleton<MatchmakingSelectManager>.Instance.Shown && !zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Active && !zfMonoBehaviourSingleton<ProfilePicChooserManager>.Instance.Shown && !zfMonoBehaviourSingleton<LoginPanel>.Instance.Shown && !zfMonoBehaviourSingleton<RegisterPanel>.Instance.Shown && !zfMonoBehaviourSingleton<ResetPasswordManager>.Instance.Shown && !zfMonoBehaviourSingleton<ReportBugManager>.Instance.Shown)
		{
			// At most one of the four inputs is handled per frame, checked in the order LB, LT,
			// RB, RT. From any play-area tab, LB goes to Profile; from Profile it goes to
			// Messages, and from Messages to more games. Tabs not listed here, such as MoreGames,
			// ignore LB.
			if (Input.GetButtonDown("Left Bumper"))
			{
				switch (zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.Tab)
				{
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame1:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame2:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame3:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.RunningGames:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Tutorial:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Options:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.DLC:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Credits:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.ProfileClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Profile:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.MessagesClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Messages:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.MoreGamesClicked();
					break;
				}
			}
			else if (Input.GetAxis("Left Trigger") >= 0.5f && oldLeftTrigger < 0.5f)
			{
				// LT steps back through the side tabs: play-area tabs jump to more games, Messages
				// and Profile go to Profile, and both more-games tabs go to Messages.
				switch (zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.Tab)
				{
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame1:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame2:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame3:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.RunningGames:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Tutorial:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Options:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.DLC:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Credits:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.MoreGamesClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Profile:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.ProfileClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Messages:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.ProfileClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.MoreGames:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NordadexMoreGames:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.MessagesClicked();
					break;
				}
			}
			else if (Input.GetButtonDown("Right Bumper"))
			{
				// RB walks forward through the play area: NewGame, RunningGames, Tutorial,
				// Options, DLC, Credits. The side tabs return to the play area through
				// PlayClicked.
				switch (zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.Tab)
				{
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame1:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame2:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame3:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.RunningGames:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.TutorialClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Tutorial:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.OptionsClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Options:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.DLCClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.DLC:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.CreditsClicked();
					break;
				// Credits is the last play-area tab, and RB does not wrap around from it.
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Credits:
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Profile:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Messages:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.MoreGames:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NordadexMoreGames:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.PlayClicked();
					break;
				}
			}
			else if (Input.GetAxis("Right Trigger") >= 0.5f && oldRightTrigger < 0.5f)
			{
				// RT walks the play area backwards, e.g. Credits goes to DLC and Tutorial goes to
				// RunningGames, while the side tabs jump to Credits. The first two NewGame tabs
				// and RunningGames go through PlayClicked.
				switch (zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.Tab)
				{
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame1:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame2:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.PlayClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NewGame3:
					// On NewGame3, RT starts the game through NewGameManager instead of switching
					// tabs, but only when its play button is active in the hierarchy and
					// interactable.
					if (zfMonoBehaviourSingleton<NewGameManager>.Instance.PlayButton.gameObject.activeInHierarchy && zfMonoBehaviourSingleton<NewGameManager>.Instance.PlayButton.interactable)
					{
						zfMonoBehaviourSingleton<NewGameManager>.Instance.PlayClicked();
					}
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.RunningGames:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.PlayClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Tutorial:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Options:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.TutorialClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.DLC:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.OptionsClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Credits:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.DLCClicked();
					break;
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Profile:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.Messages:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.MoreGames:
				case MenuScreenManagerBase<Game, Player, Statistics>.MenuTab.NordadexMoreGames:
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.CreditsClicked();
					break;
				}
			}
		}
		// These are stored on every active frame, even when a popup blocked navigation. A trigger
		// held while a popup closes therefore does not fire until it is released and pulled again.
		oldLeftTrigger = Input.GetAxis("Left Trigger");
		oldRightTrigger = Input.GetAxis("Right Trigger");
	}

	/// <summary>
	/// A name containing "Enter" gives the loading screen focus, and one containing "Exit" revokes
	/// it. "Enter" is checked first, so a name containing both requests focus, and a name
	/// containing neither does nothing.
	/// </summary>
	public void LoadingScreenTween(string tween)
	{
		if (tween.Contains("Enter"))
		{
			LoadingScreen.RequestFocus();
		}
		else if (tween.Contains("Exit"))
		{
			LoadingScreen.RevokeFocus();
		}
	}
}
