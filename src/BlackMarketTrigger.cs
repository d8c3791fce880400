/*
 * Routes a click on a market slot by its serialized isTradeGood flag, to selling goods or to
 * buying a tile, passing the slot Index either way.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlackMarketTrigger : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private bool isTradeGood;
    [SerializeField]
    private int Index;
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        if (isTradeGood)
        {
            MainGameScreenManager._.InitSellGoods(Index);
        }
        else
        {
            InteractionScreenManager._.SelectBuyTile(Index);
        }
    }
}
