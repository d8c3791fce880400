/*
 * Provides the small profile card as an abstract singleton base, leaves statistics and rank
 * loading to subclasses, and adds controller focus handling. Init fills the card and, under
 * controller input, moves focus to the first usable control. Closing the card, or a confirmed
 * answer to a friend request, revokes that focus. The friend actions update the local profile
 * repository and the server, and after a successful add or remove the card is rebuilt for the
 * user's own profile.
 */
using System;
using Assets._DDNetLibs.Net;
using Assets.Scripts;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.Profile;
using UnityEngine;
using UnityEngine.UI;

public abstract class SmallProfileManager: zfMonoBehaviourSingleton<SmallProfileManager>
{
	public RawImage ProfileImage;
	public Button AddButton;
	public Button RemoveButton;
	public Button AcceptButton;
	public Button RejectButton;
	protected Guid ID;
	public Guid myID;
	public Text Name;
	public Text GamesPlayedText;
	public Text ELOText;
	public Text GamesWonText;
	public Text GamesLostText;
	public Image[] RankImages;
	public bool Shown;

	public void Start()
	{
		Clear();
	}
    
	/// <summary>
	/// The flags drive the buttons as follows: the user's own profile gets an inert Add button, a
	/// current friend gets Remove, and a pending request gets Accept and Reject; a local player
	/// skips the statistics and rank requests.
	/// </summary>
	public void Init(bool isai, bool islocal, Guid id, string name, string profilepicurl, bool isOwn, bool canAddFriend, bool acceptrejectfriend)
	{
		Clear();
		ID = id;
		if (isOwn)
		{
			myID = ID;
		}

		if (!islocal)
		{
			GetStatistics();
			GetRank();	
		}

		Name.text = name;

		ProfileManagerBase.GetProfileImage(profilepicurl).Done(d => {
			ProfileImage.texture = d;
		});

		AddButton.gameObject.SetActive(canAddFriend || islocal || isOwn);
		AddButton.interactable = !isOwn && !islocal;
		AddButton.transform.GetChild(0).gameObject.SetActive(!isOwn && !islocal);
		AcceptButton.gameObject.SetActive(acceptrejectfriend && !islocal);
		RejectButton.gameObject.SetActive(acceptrejectfriend && !islocal);
		RemoveButton.gameObject.SetActive(!isOwn && !canAddFriend && !acceptrejectfriend && !islocal);

		Shown = true;
		
		// Focus goes to Accept, then Remove, then an interactable Add, and otherwise to the
		// ControllerSelectable on the profile image or one of its parents. On a pending request
		// Accept wins even when Add is also visible.
		if (InputTypeHelper.Controller)
		{
			if (AcceptButton.gameObject.activeSelf)
            		{
	            		FocusManager.Instance.RequestFocus(AcceptButton.gameObject);
            		}
            		else if (RemoveButton.gameObject.activeSelf)
            		{
	            		FocusManager.Instance.RequestFocus(RemoveButton.gameObject);
            		}
            		else if (AddButton.gameObject.activeSelf && AddButton.interactable)
            		{
	            		FocusManager.Instance.RequestFocus(AddButton.gameObject);
            		}
            		else
            		{
	            		FocusManager.Instance.RequestFocus(ProfileImage.GetComponentInParent<ControllerSelectable>().gameObject);
            		}
		}
	}

	/// <summary>
	/// Subclasses fill the statistics texts and RankImages for ID; Init calls both only for
	/// non-local players.
	/// </summary>
	protected abstract void GetRank();

	protected abstract void GetStatistics();
	
	/// <summary>
	/// Resets only the Add button, the picture, the statistics texts and the rank images; Init sets
	/// Name and the other buttons.
	/// </summary>
	private void Clear()
	{
		AddButton.gameObject.SetActive(false);
		ProfileImage.texture = null;
		GamesPlayedText.text = string.Empty;
		GamesWonText.text = string.Empty;
		GamesLostText.text = string.Empty;
		ELOText.text = string.Empty;
        foreach (Image ri in RankImages)
		{
            ri.gameObject.SetActive(false);
		}
	}

	public void Clicked()
	{
		zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSmallProfile");
		Shown = false;

		if (InputTypeHelper.Controller)
		{
			// Focus is revoked only under controller input, matching the case in which Init
			// requested it.
			FocusManager.Instance.RevokeAllFocus(gameObject);
		}
	}

	
	public void AddFriendClicked()
	{
		SoundManager.Instance.Play("Click");

		var fi = new FriendInfo
		{
			ddNetAccountID = ID, 
			DisplayName = Name.text, 
			AcceptedOther = false,
			AcceptedSelf = true
		};
		// The friend is added locally as accepted by us only, and removed again if the server
		// returns false or cannot be reached.
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.AddFriend(fi);
		Net.Social.PublishFriendRequest(new FriendInfoSignal(fi)).Done(ret=> {
			if (ret.Value)
			{
				zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyProfile.Done(info => {
					// A successful request rebuilds the card for the user's own profile.
					Init(false, false, info.ddNetId, info.DisplayName, info.ProfilePicUrl, true, false, false);
				});
			}
			else
			{
				zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(fi.ddNetAccountID);
			}
		}).Fail(() => zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(fi.ddNetAccountID));
	}

	public void RemoveFriendClicked()
	{
		SoundManager.Instance.Play("Click");

		// The local entry is removed before the server replies, and the card is reloaded with the
		// user's own profile only on success.
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(ID);
		Net.Social.RemoveFriend(new GuidSignal(ID)).Done(_ => {
			zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyProfile.Done(info => {
				Init(false, false, info.ddNetId, info.DisplayName, info.ProfilePicUrl, true, false, false);
			});
		});
	}

	public void AcceptFriendship()
	{
		SoundManager.Instance.Play("Click");

		Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(true, false, ID)).Done(_ => {
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSmallProfile");
			// Focus is dropped only after the server takes the answer, together with the exit
			// transition.
			if (InputTypeHelper.Controller)
			{
				FocusManager.Instance.RevokeAllFocus(gameObject);
			}
		});

		// Added immediately as accepted by both sides, without waiting for the server.
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.AddFriend(new FriendInfo
		{
			ddNetAccountID = ID,
			DisplayName = Name.text,
			AcceptedOther = true,
			AcceptedSelf = true
		});
	}

	public void RejectFriendship()
	{
		SoundManager.Instance.Play("Click");

		zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(ID);
		Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(false, false, ID)).Done(_ => {
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSmallProfile");
			if (InputTypeHelper.Controller)
			{
				FocusManager.Instance.RevokeAllFocus(gameObject);
			}
		});
	}

	/// <summary>
	/// Exposes the protected ID of the player currently shown.
	/// </summary>
	public Guid GetID()
	{
		return ID;
	}
}
