namespace Assets._DDNetSharedScripts.BaseInterfaces
{
    /// <summary>
    /// The running games list as code that does not know the game's types reaches it.
    /// </summary>
    public interface IOnlinePlayManagerBase
    {
        void SetOpenOnlineGames(long number);
    }
}
