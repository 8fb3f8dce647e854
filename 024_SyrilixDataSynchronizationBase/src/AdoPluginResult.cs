/*
 * Holds what a plugin reports back for an event: the change detection field.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal class AdoPluginResult
    {
        public string ChangeDetectionField { get; set; }
    }
}
