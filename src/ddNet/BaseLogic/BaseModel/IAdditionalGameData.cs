namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// Game specific setup data that travels with a game (invites, saved and online games).
    /// </summary>
    public interface IAdditionalGameData
    {
    }
}
