using Microsoft.Win32;

namespace SystemUtility
{
    /// <summary>
    /// 注册表 (HKEY_LOCAL_MACHINE).
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// Whether the key exists.
        /// </summary>
        public static bool CheckRegistry(string keyPath)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key != null;
            }
        }

        /// <summary>
        /// The value's text, or "" when the key or value is missing.
        /// </summary>
        public static string ReadRegistry(string keyPath, string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                var value = key == null ? null : key.GetValue(name);
                return value == null ? "" : value.ToString();
            }
        }
    }
}
