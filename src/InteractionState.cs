/// <summary>
/// The action panel the local player has open.
/// </summary>
public enum InteractionState
{
    Default,
    TakeWorker,
    SellGoods,
    TakeTile,
    PlaceTile,
    BuyTile,
    TakeGoods
}
