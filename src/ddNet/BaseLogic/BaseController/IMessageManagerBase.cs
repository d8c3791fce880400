namespace ddNet.BaseLogic.BaseController
{
    /// <summary>
    /// What a game logic controller reports through; each game extends it with its own
    /// Display/Interaction/Request calls.
    /// </summary>
    public interface IMessageManagerBase
    {
    }
}
