namespace ddNet.Logic.BVB.Model
{
    /// <summary>
    /// Kind of a field on a player's map and colour of the tiles that fit it. The values 0..5 index
    /// per-colour arrays (region banners, completion bonuses, depot HasColor); the colour names are
    /// the same kinds as the screens name them.
    /// </summary>
    public enum FieldColor
    {
        Castle = 0,
        Ship = 1,
        Mine = 2,
        Building = 3,
        Knowledge = 4,
        Pasture = 5,

        Grey = Castle,
        Blue = Ship,
        Brown = Building,
        TanToQuestion = Knowledge,
        Gray = Knowledge,
        Yellow = Pasture
    }
}
