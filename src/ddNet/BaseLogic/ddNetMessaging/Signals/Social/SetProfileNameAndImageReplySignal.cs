/*
 * Reply to a profile change: whether it was done, whether the name changed, the resulting name and
 * picture, and an error code.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class SetProfileNameAndImageReplySignal : ReplySignal
    {
        public bool Done { get; set; }
        public bool NameChanged { get; set; }
        public string DisplayName { get; set; }
        public string ProfilePicUrl { get; set; }
        public string ErrorCode { get; set; }
    }
}
