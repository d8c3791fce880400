/*
 * Carries the e-mail address for which a password reset token is requested.
 */
namespace ddNet.Logic.Base.ddNetApiCommands
{
    public class CreatePasswordResetTokenApiCommand
    {
        public string Email { get; set; }
    }
}
