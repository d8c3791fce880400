namespace ddNet.Logic.BVB.Model.Actions
{
    /// <summary>
    /// Kind of a bonus action a player still has to complete in the current turn.
    /// </summary>
    public enum ActionType
    {
        TakeGoods,
        IncreaseWorkers,
        TakeTile,
        PlaceTile,
        SellGoods
    }
}
