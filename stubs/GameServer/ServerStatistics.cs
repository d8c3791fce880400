// Stand-in for the game's server: an account's match record for one game.
namespace GameServer
{
    public class ServerStatistics
    {
        public int Elo = 1000;
        public int Played, Won, Lost, FriendlyPlayed, FriendlyWon, FriendlyLost;
    }
}
