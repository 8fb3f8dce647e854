/*
 * Counters reported by LogListener: the first five count configuration maintenance done by the
 * listener, the last four are copied from its target each time Metrics is read.
 */
namespace Syrilix.Diagnostics
{
    public class LogListenerMetrics
    {
        public int RuleRecreated { get; internal set; }
        public int ConfigurationRecreated { get; internal set; }
        public int ConfigurationRefreshed { get; internal set; }
        public int ConfigurationReloadedEvent { get; internal set; }
        public int ConfigurationChangedEvent { get; internal set; }
        
        public int LogEntries { get; internal set; }
        public int EntriesCaptured { get; internal set; }
        public int EntriesFiltered { get; internal set; }
        public int EntriesReceived { get; internal set; }
    }
}
