/*
 * Builds a one-line summary from a statistics object. It joins three fixed counts, an optional
 * intentional-skip count and the warning count with commas, ends them with a period, and puts an
 * abort prefix in front when the run was aborted.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// Describes the result of a run in one line, e.g. "3 items synchronized, 1 unchanged, 0 skipped
    /// due to errors, 2 warnings." An aborted run says so first.
    /// </summary>
    public static class SynchronizationStatisticsSummaryExtender
    {
        public static string GetSummaryText(this ISynchronizationStatistics statistics)
        {
            var parts = new List<string>
            {
                Count(statistics.SuccessfulCount, "item") + " synchronized",
                statistics.UnchangedCount + " unchanged",
                statistics.SkippedDueToErrorCount + " skipped due to errors"
            };
            // A null SkippedItems counts as zero, and a zero sum leaves the part out; for example,
            // groups of 2 and 3 add "5 skipped intentionally".
            var skipped = statistics.SkippedItems?.Sum(x => x.Count) ?? 0;
            if (skipped > 0)
            {
                parts.Add(skipped + " skipped intentionally");
            }
            parts.Add(Count(statistics.WarningCount, "warning"));

            var text = string.Join(", ", parts) + ".";
            if (statistics.IsAborted)
            {
                // With an error the prefix reads "Aborted: <message> ", without one "Aborted. ",
                // and the counts follow in both cases.
                text = "Aborted" + (statistics.AbortingError != null ? ": " + statistics.AbortingError.Message : ".") + " " + text;
            }
            return text;
        }

        private static string Count(int count, string noun)
        {
            // Only the successful and warning counts go through here; only a count of exactly 1
            // stays singular, so 0, 1 and 2 give "0 items", "1 item" and "2 items".
            return count + " " + noun + (count == 1 ? string.Empty : "s");
        }
    }
}
