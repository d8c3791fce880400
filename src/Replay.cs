/*
 * Shows one saved replay: the two players' names and pictures, start and end times, and a delete
 * button when the user took part and is viewing their own profile. Clicking asks the server for
 * the full replay, then plays a loading transition and hands the replay to the message manager.
 * Deleting asks the server to remove it and tells the profile manager only after the call
 * completes.
 */
using System.Linq;
using Assets._DDNetLibs.Net;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using UnityEngine;
using UnityEngine.UI;

public class Replay : MonoBehaviour
{
    public Text StartTime;
    public Text EndTime;
    public Button DeleteButton;
    public RawImage Player1Image;
    public RawImage Player2Image;
    public Text Player1Name;
    public Text Player2Name;
    
    [HideInInspector] public System.Guid ReplayId;
    
    public void Init(GameReplayData data)
    {
        // PlayerOrder must hold at least two IDs that are both keys of PlayerDict, or these
        // lookups throw.
        var p1 = data.PlayerDict[data.PlayerOrder[0]];
        var p2 = data.PlayerDict[data.PlayerOrder[1]];

        Player1Name.text = p1.Name;
        Player2Name.text = p2.Name;
        
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(p1.ProfilePic).Done(tuple => { Player1Image.texture = tuple.Item2; });
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(p2.ProfilePic).Done(tuple => { Player2Image.texture = tuple.Item2; });
        
        // "g" is the current culture's short date and time pattern, applied after converting to
        // UTC.
        StartTime.text = data.GameStartTime.ToUniversalTime().ToString("g");
        EndTime.text = data.GameEndTime.ToUniversalTime().ToString("g");

        // Visible only when the signed-in account is the first or last PlayerDict key in
        // enumeration order and the profile being viewed is the user's own.
        DeleteButton.gameObject.SetActive((data.PlayerDict.Keys.First() == zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id || data.PlayerDict.Keys.Last() == zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id) && zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.ID == zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id);
        ReplayId = data.GameId;
    }

    public void DeleteReplay()
    {
        Net.Social.RemoveReplayFromAccount(new RemoveReplayFromAccountSignal(zfMonoBehaviourSingleton<ddNetIdentityManager>._.GamePrefix, ReplayId)).Done(signal =>
        {
            // The entry is removed locally only after the server call succeeds.
            zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.RemoveReplay(ReplayId);
        });
    }
    
    public void Clicked()
    {
        Net.Social.ConcreteReplay(new GuidSignal(ReplayId)).Done(signal =>
        {
            // The replay arrives before the transition starts and is displayed in the transition's
            // callback.
            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
            {
                zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayReplayGame(signal.Replay);
            });
        });
    }

    public void DeleteClicked()
    {
        // The button's state is checked again, so a call while it is hidden or not interactable
        // does nothing.
        if (!DeleteButton.gameObject.activeSelf || !DeleteButton.interactable)
            return;
        DeleteReplay();
    }
}
