/*
 * Marks a row as skipped by writing "Skipped_" plus a reason into its RowError, recognises the
 * mark by prefix and recovers the reason. The mark shares RowError with ordinary row errors.
 */
using System.Data;

using Syrilix.Common;

namespace Syrilix.Data
{
    internal static class DataRowSkipMark
    {
        private const string SKIPPED_MARK = "Skipped";

        /// <summary>
        /// Throws when the row is not marked. Otherwise returns RowError with "Skipped_" removed,
        /// so SetSkipped(row, "dup") gives back "dup".
        /// </summary>
        public static string GetSkippedReason(this DataRow dataRow)
        {
            if (!dataRow.IsSkipped())
            {
                throw ErrorHandling.CreateException(string.Format("The row {0} is not marked to be skipped!", dataRow.Id()));
            }
            return dataRow.RowError.Replace("Skipped_", "");
        }

        public static bool IsSkipped(this DataRow dataRow)
        {
            // The check is for "Skipped" without the underscore, so any RowError beginning with
            // that word counts as marked.
            return dataRow.RowError.StartsWith(SKIPPED_MARK);
        }

        public static void SetSkipped(this DataRow dataRow, string reason)
        {
            dataRow.RowError = "Skipped_" + reason;
        }
    }
}
