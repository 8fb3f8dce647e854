/*
 * Keeps a per-instance string map beside a static map of string maps shared across all instances.
 */
namespace ActiveDirectoryProvider.Settings
{
    internal partial class NestedIndex
    {
        private static KeyValueMap<string, KeyValueMap<string, string>> sharedMaps;

        private KeyValueMap<string, string> values = new KeyValueMap<string, string>();

        /// <summary>
        /// Being private, only code inside NestedIndex can create instances.
        /// </summary>
        private NestedIndex() { }
    }
}
