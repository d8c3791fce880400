/*
 * Click handler that regenerates the map for the active player. Unless the current bonus
 * interaction is TakeGoods, it turns the map marker back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BackToMyMapButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        zfMonoBehaviourSingleton<MapGenerator>._.Generate(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer);

        if (zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction != InteractionScreenManager.BonusAction.TakeGoods)
            zfMonoBehaviourSingleton<MapGenerator>._.ActivateMarker();
    }
}
