/*
 * Click handler on a scene object that starts the interaction chosen in the inspector. It forwards
 * each of five InteractionState values to the matching Init method on MainGameScreenManager.
 * Clicks arrive through the Unity event system, so the object needs a raycaster able to hit it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionTriggerComponent3D : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private InteractionState interactionType;

    public void OnPointerClick (PointerEventData pointerEventData)
    {
        switch (interactionType)
        {
            case InteractionState.TakeWorker:
                zfMonoBehaviourSingleton<MainGameScreenManager>._.InitTakeWorker();
                break;
            case InteractionState.SellGoods:
                zfMonoBehaviourSingleton<MainGameScreenManager>._.InitSellGoods();
                break;
            case InteractionState.TakeTile:
                zfMonoBehaviourSingleton<MainGameScreenManager>._.InitTakeTile();
                break;
            case InteractionState.PlaceTile:
                zfMonoBehaviourSingleton<MainGameScreenManager>._.InitPlaceTile();
                break;
            case InteractionState.BuyTile:
                zfMonoBehaviourSingleton<MainGameScreenManager>._.InitBuyTile();
                break;
            // Any other InteractionState value makes the click do nothing.
            default:
                break;
        }
    }
}
