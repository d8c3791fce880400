/*
 * Plays a short on-screen animation and a sound for one game action, and returns a promise that
 * tells the caller when to continue. If GUIMovementDuration equals the fast movement setting,
 * nothing plays and the promise resolves at once. Otherwise the sound starts after 0.2 seconds and
 * the action's animator restarts. The promise resolves after a fixed 0.75 seconds, whatever the
 * clip's length. SellGoods and TakeGoods share one animator and differ only in which banner image
 * is enabled.
 */
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class ActionIndicationController : zfMonoBehaviourSingleton<ActionIndicationController>
{
    [SerializeField]
    private Animator buildAction;
    [SerializeField]
    private Animator buyAction;
    [SerializeField]
    private Animator marketAction;
    [SerializeField]
    private Animator sellAction;
    [SerializeField]
    private Animator workerAction;

    [SerializeField]
    private Image boatBanner;
    [SerializeField]
    private Image sellBanner;

    public Promise PlayAction(InteractionState action)
    {
        Deferred def = new Deferred();

        if (zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration == zfMonoBehaviourSingleton<OptionsManager>._.FastMovementDuration)
        {
            def.Resolve();
            return def.Promise();
        }

        // The sound key is "Action" plus the enum name, for example TakeTile gives
        // "ActionTakeTile".
        Run.After(0.2f, () => {
            zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Action" + action.ToString());
        });

        switch (action)
        {
            case InteractionState.BuyTile:
                // Layer -1 with normalized time 0 restarts the state from its first frame even if
                // it is already playing. An action without a case still gets the sound and the
                // 0.75 second delay.
                marketAction.Play("MarketAction_Idle", -1, 0f);
                break;
            case InteractionState.PlaceTile:
                buildAction.Play("BuildAction_Idle", -1, 0f);
                break;
            case InteractionState.SellGoods:
                boatBanner.enabled = false;
                sellBanner.enabled = true;
                sellAction.Play("SellAction_Idle", -1, 0f);
                break;
            case InteractionState.TakeGoods:
                boatBanner.enabled = true;
                sellBanner.enabled = false;
                sellAction.Play("SellAction_Idle", -1, 0f);
                break;
            case InteractionState.TakeTile:
                buyAction.Play("BuyAction_Idle", -1, 0f);
                break;
            case InteractionState.TakeWorker:
                workerAction.Play("WorkerAction_Idle", -1, 0f);
                break;
        }

        Run.After(0.75f, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }
}
