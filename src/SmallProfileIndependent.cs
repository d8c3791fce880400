/*
 * Shows a small profile card for one player with name, picture, match statistics and a rank badge,
 * and offers the friend actions that fit the relationship. Init clears the card, starts
 * asynchronous statistics and rank requests unless the player is local, and sets button visibility
 * from its flags. The friend handlers update the local profile repository and the server, and
 * after a successful add or remove the card switches to the user's own profile. A failed
 * statistics or rank request shows a blocking message whose Ok button hides it.
 */
using System;
using Assets._DDNetLibs.Net;
using Assets.Scripts;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;
using ddNet.BaseLogic.Profile;
using UnityEngine;
using UnityEngine.UI;

public class SmallProfileIndependent : MonoBehaviour
{
	public RawImage ProfileImage;
	public Button AddButton;
	public Button RemoveButton;
	public Button AcceptButton;
	public Button RejectButton;
	protected Guid ID;
	/// <summary>
	/// Only updated when Init is called for the user's own profile; otherwise it keeps its previous
	/// value.
	/// </summary>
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
	/// For the user's own profile the Add button is visible but not interactable, with its first
	/// child hidden, and Remove stays hidden. A current friend (all three flags false, not local)
	/// gets only Remove, and a pending request gets Accept and Reject. A local player gets no
	/// statistics, no rank and only the inert Add button.
	/// </summary>
	public void Init(bool isai, bool islocal, Guid id, string name, string profilepicurl, bool isOwn, bool canAddFriend, bool acceptrejectfriend)
	{
		// Clearing first keeps the statistics and rank images of a previously shown player off the
		// card while the new requests are pending.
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
	}

	protected void GetRank()
	{
		MessageManager.GameHub.Ranking(new GuidSignal(ID)).Done(delegate(RankingReplySignal signal) {
			// The text after the first four characters of the rank name must parse as an integer,
			// or Convert.ToInt32 throws. It indexes RankImages, so a value of 2 shows only the
			// third image and a value outside the array hides all of them.
			int rank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));

			for (int i = 0; i < RankImages.Length; i++)
			{
				RankImages[i].gameObject.SetActive(i == rank);
			}
		}).Fail(signal => {
			string message = "An error occured";
			zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, "Ok", delegate {
				zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
			}, 0f);
		});
	}

	protected void GetStatistics()
	{
		MessageManager.GameHub.Statistics(new GuidSignal(ID)).Done(delegate(StatisticsReplySignal signal) {
			ELOText.text = signal.GameStatistics.CurrentELOScore.ToString();
			GamesWonText.text = signal.GameStatistics.WonMatches.ToString();
			GamesLostText.text = signal.GameStatistics.LostMatches.ToString();
			GamesPlayedText.text = signal.GameStatistics.PlayedMatches.ToString();
		}).Fail(delegate(StatisticsReplySignal reply) {
			string message = "An error occured";
			zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, "Ok", delegate {
				zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
			}, 0f);
		});
	}
	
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
	}

	
	public void AddFriendClicked()
	{
		SoundManager.Instance.Play("Click");

		// The friend is stored locally as accepted by us only; if the server refuses the request or
		// cannot be reached, it is removed again.
		var fi = new FriendInfo
		{
			ddNetAccountID = ID, 
			DisplayName = Name.text, 
			AcceptedOther = false,
			AcceptedSelf = true
		};
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.AddFriend(fi);
		Net.Social.PublishFriendRequest(new FriendInfoSignal(fi)).Done(ret=> {
			if (ret.Value)
			{
				zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyProfile.Done(info => {
					// On success the card is rebuilt for the user's own profile, with isOwn true.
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

		// The local entry is removed before the server call and does not wait for its reply.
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
		});

		// Runs right after the answer is sent rather than when it succeeds, and stores the friend
		// as accepted on both sides.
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

		// The local entry is removed first; the card closes only once the server has taken the
		// refusal.
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(ID);
		Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(false, false, ID)).Done(_ => {
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSmallProfile");
		});
	}
}
