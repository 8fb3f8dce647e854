/*
 * Reads one registry value by splitting registryPath into its parent key and leaf entry name,
 * returning defaultValue when Registry.GetValue finds nothing and otherwise converting the result
 * to T.
 */
using Microsoft.Win32;

namespace Syrilix.Common
{
    /// <summary>
    /// Registry utility methods.
    /// </summary>
    public static class RegistryUtility
    {
        public static T ReadValue<T>(string registryPath, T defaultValue)
        {
            var pathUtility = PathUtility.GenericPath;
            string key = pathUtility.RemoveLastSegment(registryPath);
            string entry = pathUtility.GetLeafName(registryPath);

            object obj = Registry.GetValue(key, entry, null);
            return obj == null ? defaultValue : obj.Convert<T>();
        }
    }
}
