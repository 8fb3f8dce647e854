/*
 * Keeps one static map of named string maps, plus one string map per instance.
 */
namespace AnalyticsConnector {
  internal partial class NestedMapCache {
    private static KeyValueMap<string, KeyValueMap<string, string>> sharedMaps;
    private KeyValueMap<string, string> entries = new KeyValueMap<string, string>();

    /// <summary>
    /// Private, so only this class's own code can create instances.
    /// </summary>
    private NestedMapCache() {
    }
  }
}
