/*
 * Carries the e-mail, new password and reset token for one password reset request.
 */
namespace ddNet.Logic.Base.ddNetApiCommands
{
    public class ResetPasswordApiCommand
    {
        public string Email { get; set; }
        public string NewPassword { get; set; }
        public string Token { get; set; }
    }
}
