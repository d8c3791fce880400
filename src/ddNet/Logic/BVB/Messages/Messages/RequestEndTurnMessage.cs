/*
 * Ends the sender's turn; only the base game and player ids matter.
 */
using ddNet.Logic.Base;

namespace ddNet.Logic.BVB.Messages.Messages
{
    public class RequestEndTurnMessage : GameMessageBase
    {
    }
}
