/*
 * Provides the settings encryption and file locations, plus a few system helpers. Keys are SHA-256
 * hashes, 32 bytes, of the Windows user SID with the machine name, or of the SID alone for the
 * older key. Encryption XML-serializes an object, generates a fresh IV, and stores Base64 of the
 * IV followed by the ciphertext; Decrypt reads the IV back from the front. The serialize and
 * deserialize methods report failure through their bool result instead of throwing. The other
 * members compute epoch seconds, deep-copy through XML, check the network and OS version, and add
 * or remove Trusted Sites registry entries.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace ElsaRa
{
    /// <summary>
    /// Encryption of the stored settings, the settings paths, time and the trusted-site entries.
    /// Encrypted text is Base64 of the IV followed by the AES ciphertext.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// This value is written for each scheme under a host's zone map key to place that host in
        /// the Trusted Sites zone.
        /// </summary>
        private const int kTrustedSitesZone = 2;

        /// <summary>
        /// The same key on every start for the same Windows user on the same machine.
        /// </summary>
        public byte[] GetEncryptionKey()
        {
            // No random salt is used, so the key is reproducible. Data encrypted under another
            // user or machine will not decrypt with it.
            return Sha256(WindowsIdentity.GetCurrent().User.Value + Environment.MachineName);
        }

        /// <summary>
        /// The version 1.0 key was bound to the Windows user alone.
        /// </summary>
        public static byte[] GetEncryptionKeyVersion1_0()
        {
            return Sha256(WindowsIdentity.GetCurrent().User.Value);
        }

        public static bool SerializeAndEncryptObject<T>(T obj, Aes aes, out string value)
        {
            value = string.Empty;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, obj);
                    // A new IV each call means the same object encrypts to different text each
                    // time. This also replaces the IV on the Aes object passed in.
                    aes.GenerateIV();
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        byte[] plain = stream.ToArray();
                        byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                        // Example: 40 bytes of XML with the default PKCS7 padding give 48 cipher
                        // bytes, plus a 16-byte IV makes 64 bytes before Base64.
                        byte[] result = new byte[aes.IV.Length + cipher.Length];
                        aes.IV.CopyTo(result, 0);
                        cipher.CopyTo(result, aes.IV.Length);
                        value = Convert.ToBase64String(result);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure in serializing or encrypting leaves value empty and returns false.
                return false;
            }
        }

        public static bool DeserializeAndDecryptObject<T>(string value, Aes aes, out T obj)
        {
            obj = default(T);
            try
            {
                using (MemoryStream stream = new MemoryStream(Decrypt(value, aes)))
                {
                    obj = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                return true;
            }
            catch (Exception)
            {
                // Bad Base64, a wrong key, or malformed XML all end here, with obj left at its
                // default.
                return false;
            }
        }

        /// <summary>
        /// Decrypts the version 1.0 EncryptedValues setting to its "key=value;key=value" text.
        /// </summary>
        public static string DecryptValue(string value, Aes aes)
        {
            return Encoding.UTF8.GetString(Decrypt(value, aes));
        }

        /// <summary>
        /// The folder that holds version 1.0's per-user .NET settings: the company folder under
        /// local application data.
        /// </summary>
        public static string GetConfigFileDirVersion1_0()
        {
            string userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            // Three GetDirectoryName calls strip the file name, the version folder and the
            // per-application folder from the user config path.
            return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(userConfig)));
        }

        /// <summary>
        /// The settings file, beside the log file in the roaming application data folder.
        /// </summary>
        public static string GetConfigFilePath()
        {
            string name = Assembly.GetEntryAssembly().GetName().Name;
            // Example: an entry assembly named "App" gives the folder App under roaming
            // application data, holding App.config.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name, name + ".config");
        }

        public static int EpochTime(DateTime dateTime)
        {
            // Counts seconds since the Unix epoch in UTC, with fractions dropped by the int cast.
            // A local time is converted first, and a time one hour past the epoch gives 3600.
            return (int)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static T DeepCopy<T>(T obj)
        {
            // Only what XmlSerializer handles, such as public read/write properties and fields,
            // survives the copy.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        public static bool IsConnectedToInternet()
        {
            // Returns true when any network interface is up, which does not show that the internet
            // is reachable.
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static bool IsWin8OrGreater()
        {
            // 6.2 is the Windows 8 version number.
            return Environment.OSVersion.Version >= new Version(6, 2);
        }

        /// <summary>
        /// Puts the site's host into the Trusted Sites zone for its scheme.
        /// </summary>
        public static bool AddTrustedSiteToIE(string siteUrl)
        {
            try
            {
                Uri site = new Uri(siteUrl);
                foreach (string zoneMapPath in new[] { ConstHolder.TRUSTED_IE_SITES_DOMAINS, ConstHolder.TRUSTED_IE_SITES_ESC_DOMAINS })
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(zoneMapPath + site.Host))
                    {
                        key.SetValue(site.Scheme, kTrustedSitesZone, RegistryValueKind.DWord);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void DeleteTrustedSiteFromIE(string siteUrl)
        {
            Uri site = new Uri(siteUrl);
            // Passing false ignores missing keys. Unlike the add method, an invalid URL throws
            // here.
            Registry.CurrentUser.DeleteSubKeyTree(ConstHolder.TRUSTED_IE_SITES_DOMAINS + site.Host, false);
            Registry.CurrentUser.DeleteSubKeyTree(ConstHolder.TRUSTED_IE_SITES_ESC_DOMAINS + site.Host, false);
        }

        private static byte[] Decrypt(string value, Aes aes)
        {
            byte[] data = Convert.FromBase64String(value);
            // The IV length is the block size in bytes, 16 for AES. Everything after it is
            // ciphertext.
            byte[] iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            // The Aes object keeps this IV after the call.
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
            }
        }

        private static byte[] Sha256(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }
    }
}
