/*
 * Combines plugin results by changing and returning the first one; a blank or whitespace field in
 * the next result keeps the current value.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal static class AdoPluginResultExtension
    {
        public static AdoPluginResult Merge(this AdoPluginResult result, AdoPluginResult nextResult)
        {
            if (!string.IsNullOrWhiteSpace(nextResult.ChangeDetectionField))
            {
                result.ChangeDetectionField = nextResult.ChangeDetectionField;
            }

            return result;
        }
    }
}
