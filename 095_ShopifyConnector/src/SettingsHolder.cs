/*
 * Declares an empty internal class that has no fields or methods.
 */
namespace ShopifyConnector {
    internal class SettingsHolder
    {
    }
}
