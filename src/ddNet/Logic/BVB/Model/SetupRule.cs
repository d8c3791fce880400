namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// How the players' maps are set up: None and Simple need no choice, the others offer the
    /// standard map A (id 1) beside an optional map B (OneMap shows only map B).
    /// </summary>
    public enum SetupRule
    {
        None,
        STD,
        Simple,
        InAppOrder,
        Random,
        Choice,
        OneMap
    }
}
