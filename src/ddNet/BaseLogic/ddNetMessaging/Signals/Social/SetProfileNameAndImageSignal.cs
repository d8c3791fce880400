/*
 * Signal asking to set the profile's display name and picture URL.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.Social
{
    public class SetProfileNameAndImageSignal : IddNetSignal
    {
        public string DisplayName { get; set; }
        public string ProfilePicUrl { get; set; }

        /// <summary>
        /// The empty constructor leaves both members null; the other constructor sets both at once.
        /// </summary>
        public SetProfileNameAndImageSignal() { }

        public SetProfileNameAndImageSignal(string displayName, string profilePicUrl)
        {
            DisplayName = displayName;
            ProfilePicUrl = profilePicUrl;
        }
    }
}
