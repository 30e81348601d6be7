/*
 * Read access to the PIN, lockout and account settings the app uses; FailedAttempts and PIN are
 * the only members that can also be set.
 */
namespace ElsaRa
{
    public interface IAccounsManager
    {
        bool HasPin
        {
            get;
        }

        int TimeOut
        {
            get;
        }

        int FailedWipe
        {
            get;
        }

        int FailedAttempts
        {
            get; set;
        }

        string PIN
        {
            get; set;
        }

        string PrevPIN
        {
            get;
        }

        PinLength PINLength
        {
            get;
        }

        string RegistrationUrl
        {
            get;
        }

        int AccountCount
        {
            get;
        }
    }
}
