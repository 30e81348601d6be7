/*
 * Holds the stored OTP settings text, the account list and the config format version; Save writes
 * them out.
 */
using System.Collections.Generic;

namespace ElsaRa
{
    public interface IConfigImpl
    {
        string BaseOtpSettings
        {
            get; set;
        }

        List<string> AccountsList
        {
            get; set;
        }

        VersionType Version
        {
            get; set;
        }

        void Save();
    }
}
