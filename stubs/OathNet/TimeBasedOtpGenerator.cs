// Replacement for the OATH.Net library (not served by NuGet): only the members ElsaRa calls.
using System;
using System.Security.Cryptography;

namespace OathNet
{
    /// <summary>
    /// RFC 4226 HOTP over a time step counter: HMAC-SHA1, dynamic truncation, modulo 10^digits.
    /// </summary>
    public class TimeBasedOtpGenerator
    {
        private readonly Key key;
        private readonly int digits;
        private readonly IHMACAlgorithm hmacAlgorithm = new HMACSHA1Algorithm();

        public TimeBasedOtpGenerator(Key key, int digits)
        {
            this.key = key;
            this.digits = digits;
        }

        public string GenerateOtp(int step)
        {
            byte[] counter = new byte[8];
            long value = step;
            for (int i = 7; i >= 0; i--)
            {
                counter[i] = (byte)(value & 0xFF);
                value >>= 8;
            }

            byte[] hash = hmacAlgorithm.ComputeHash(key.Bytes, counter);
            int offset = hash[hash.Length - 1] & 0x0F;
            int binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            long otp = binary % (long)Math.Pow(10, digits);
            return otp.ToString().PadLeft(digits, '0');
        }

        private class HMACSHA1Algorithm : IHMACAlgorithm
        {
            public byte[] ComputeHash(byte[] key, byte[] buffer)
            {
                using (HMACSHA1 hmac = new HMACSHA1(key))
                {
                    return hmac.ComputeHash(buffer);
                }
            }
        }
    }
}
