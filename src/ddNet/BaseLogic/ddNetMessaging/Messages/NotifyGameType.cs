/*
 * Three notification categories: unseen ended game, my turn, other player's turn.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Messages
{
    public enum NotifyGameType
    {
        UnseenEndedGame, MyTurnGame, OtherTurnGame
    }
}
