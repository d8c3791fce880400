// Stand-in for the game's server: one side of a friendship as its owner sees it.
namespace GameServer
{
    public class ServerFriendship
    {
        /// <summary>The owner agreed.</summary>
        public bool AcceptedSelf;
        /// <summary>The other account agreed.</summary>
        public bool AcceptedOther;
    }
}
