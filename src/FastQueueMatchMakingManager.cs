/*
 * Draws three debug IMGUI buttons in the top-left corner: two send a fast-queue join or leave
 * signal to the game hub, and the third shows the account merge name and key in a blocking dialog.
 * The class records whether it joined the queue. When the app loses focus or is paused on a
 * platform other than the Windows editor or a Windows, Linux or macOS player, and it is in the
 * queue and online, it sends a leave signal.
 */
using I2.Loc;
using UnityEngine;
using SuperStarfighter;

public class FastQueueMatchMakingManager : MonoBehaviour
{
    /// <summary>
    /// Only the two buttons change this flag; the focus and pause handlers read it but do not
    /// change it.
    /// </summary>
    private bool isInFastQueue = false;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnGUI()
    {

        // Buttons are 100×20 and stacked at y = 0, 20 and 40, so they do not overlap.
        if (GUI.Button(new Rect(0, 0, 100, 20), "JoinFastQueue"))
        {
            MessageManager.GameHub.FastQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.BoolSignal(true));
            isInFastQueue = true;
        }

        if (GUI.Button(new Rect(0, 20, 100, 20), "LeaveFastQueue"))
        {
            MessageManager.GameHub.FastQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.BoolSignal(false));
            isInFastQueue = false;
        }

        if (GUI.Button(new Rect(0, 40, 100, 20), "Get Merge Infos"))
        {
            _DDNetSharedScripts.Helpers.NetHelpers.AccountMergeInfos().Done(signal =>
            {
                // The dialog's Ok action only hides the block again.
                LoadingBlockerManager.Instance.ShowBlock("AccName: " + signal.AccountMergeKeySet.AccountName + " / Key: " + signal.AccountMergeKeySet.Key, ScriptLocalization.Get("Ok"), () => LoadingBlockerManager.Instance.HideBlock());
            });
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Desktop players and the Windows editor skip this, so on those platforms losing focus
        // keeps the queue entry.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.LinuxPlayer && Application.platform != RuntimePlatform.OSXPlayer)
        {
            if (focusStatus == false)
            {
                if (isInFastQueue && zfMonoBehaviourSingleton<SRManager>._.IsOnline)
                {
                    MessageManager.GameHub.FastQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.BoolSignal(false));
                }
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.LinuxPlayer && Application.platform != RuntimePlatform.OSXPlayer)
        {
            // Pausing follows the same rule as losing focus: leave the queue only if this object
            // joined it and the connection is online.
            if (pauseStatus == true)
            {
                if (isInFastQueue && zfMonoBehaviourSingleton<SRManager>._.IsOnline)
                {
                    MessageManager.GameHub.FastQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.BoolSignal(false));
                }
            }
        }
    }

}
