using Microsoft.Win32;

namespace ElsaRa
{
    public static class RegHelper
    {
        /// <summary>
        /// Returns null when the key or the value is absent.
        /// </summary>
        public static object GetRegValue(string keyPath, string valueName, RegistryHive hive)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey key = baseKey.OpenSubKey(keyPath))
            {
                return key?.GetValue(valueName);
            }
        }
    }
}
