// Stand-in for the usage telemetry sink (Application Insights): events are written to the local log, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.MainSystem
{
    internal sealed class ApplicationInsightsMetrics
    {
        public static ApplicationInsightsMetrics Instance { get; } = new ApplicationInsightsMetrics();

        private ApplicationInsightsMetrics()
        {
        }

        public void TrackEvent(string name, IDictionary<string, string> properties)
        {
            var text = string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(x => x.Key + "=" + x.Value));
            Logger.Write(LoggingLevel.Debug, "Usage event '{0}': {1}", name, text);
        }
    }
}
