/*
 * Two shared string constants naming providers, used across the synchronization code.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public class Constants
    {
        public static readonly string SharePointProviderInvariantName = "Syrilix.SharePoint.Provider";
        public static readonly string IntegratedCDataProviderNamespace = "Syrilix.LaCuaba";
    }
}
