using System;

namespace Assets.Scripts.Network.Social
{
    /// <summary>
    /// Id of the chat thread two accounts share: both ids written one after the other, the one that
    /// compares greater (character by character) first, so either side gets the same id.
    /// </summary>
    public static class ChatThreadIds
    {
        public static string ForTwoUsers(Guid a, Guid b)
        {
            string sa = a.ToString(), sb = b.ToString();
            return string.CompareOrdinal(sa, sb) >= 0 ? sa + sb : sb + sa;
        }
    }
}
