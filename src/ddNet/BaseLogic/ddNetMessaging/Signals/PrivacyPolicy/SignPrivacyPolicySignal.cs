/*
 * Signal with one acceptance flag each for the EULA, the privacy policy and the terms of use.
 */
namespace ddNet.BaseLogic.ddNetMessaging.Signals.PrivacyPolicy
{
    public class SignPrivacyPolicySignal : IddNetSignal
    {
        public bool AcceptEula { get; set; }
        public bool AcceptPrivacyPolicy { get; set; }
        public bool AcceptTermsOfUse { get; set; }
    }
}
