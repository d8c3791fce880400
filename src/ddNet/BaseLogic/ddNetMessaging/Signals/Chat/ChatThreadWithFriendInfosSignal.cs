/*
 * Reply signal listing threads with their friend info; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace ddNet.BaseLogic.ddNetMessaging.Signals.Chat
{
    public class ChatThreadWithFriendInfosSignal : ReplySignal
    {
        public List<ChatThreadWithFriendInfo> ChatThreadWithFriendInfos { get; set; } = new List<ChatThreadWithFriendInfo>();
    }
}
