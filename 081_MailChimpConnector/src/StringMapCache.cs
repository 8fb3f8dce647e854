/*
 * Keeps a per-instance string map plus one static map of such maps, shared by all instances.
 */
namespace MailChimpConnector {
    internal partial class StringMapCache {
        private static FilterDictionary<string, FilterDictionary<string, string>> cache;
        private FilterDictionary<string, string> map = new FilterDictionary<string, string>();

        /// <summary>
        /// Only code within this class can create instances.
        /// </summary>
        private StringMapCache()
        {
        }
    }
}
