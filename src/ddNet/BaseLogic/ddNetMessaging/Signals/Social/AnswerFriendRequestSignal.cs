/*
 * Signal answering FriendId's friend request, with separate accept and block flags.
 */
using System;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class AnswerFriendRequestSignal : IddNetSignal
    {
        public bool Accept { get; set; }
        public bool Block { get; set; }
        public Guid FriendId { get; set; }

        /// <summary>
        /// With this constructor both flags start false.
        /// </summary>
        public AnswerFriendRequestSignal() { }

        public AnswerFriendRequestSignal(bool accept, bool block, Guid friendId)
        {
            Accept = accept;
            Block = block;
            FriendId = friendId;
        }
    }
}
