using ddNet.BaseLogic.ddNetMessaging.Signals;

namespace ddNet.BaseLogic.Messaging.ddNetMessaging.Signals
{
    /// <summary>
    /// Signs in with Email and Password when given, else the account kept on this device under
    /// UserKey; an unknown key, or an unknown e-mail with Register, registers a new account with the
    /// given name and picture.
    /// </summary>
    public class LoginSignal : IddNetSignal
    {
        public string UserKey { get; set; }
        public string DisplayName { get; set; }
        public string ProfilePicUrl { get; set; }
        public string GamePrefix { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool Register { get; set; }
    }
}
