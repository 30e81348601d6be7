// Replacement for the OATH.Net library (not served by NuGet): only the members ElsaRa calls.
using System;
using System.Collections.Generic;

namespace OathNet
{
    /// <summary>
    /// A shared secret given as a base32 string (RFC 4648 alphabet, padding optional).
    /// </summary>
    public class Key
    {
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public Key(string base32Key)
        {
            List<byte> bytes = new List<byte>();
            int buffer = 0;
            int bits = 0;
            foreach (char c in base32Key.Trim().TrimEnd('=').ToUpperInvariant())
            {
                int value = Base32Alphabet.IndexOf(c);
                if (value < 0)
                {
                    throw new ArgumentException("The key is not a base32 string.");
                }

                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    bytes.Add((byte)(buffer >> bits));
                }
            }
            Bytes = bytes.ToArray();
        }

        public byte[] Bytes { get; }
    }
}
