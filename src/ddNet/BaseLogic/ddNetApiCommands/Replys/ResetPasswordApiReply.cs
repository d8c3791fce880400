/*
 * Reply to a password reset: a done flag and an error text.
 */
namespace ddNet.BaseLogic.ddNetApiCommands.Replys
{
    public class ResetPasswordApiReply
    {
        public bool Done { get; set; }
        public string ResetPasswordError { get; set; }
    }
}
