/*
 * Marks a row as skipped by writing "Skipped_" plus a reason into its RowError, which also makes
 * HasErrors true and replaces any earlier error text.
 */
using System.Data;

using Syrilix.Common;


namespace Syrilix.Data
{
    public static class DataRowSkipMark
    {
        private const string SKIPPED_MARK = "Skipped";

        public static string GetSkippedReason(this DataRow dataRow)
        {
            if (!dataRow.IsSkipped())
            {
                throw ErrorHandling.CreateException(string.Format("The row {0} is not marked to be skipped!", dataRow.Id()));
            }

            // Removes every "Skipped_" occurrence, e.g. "Skipped_dup" gives "dup"; a row that is
            // not marked throws instead.
            return dataRow.RowError.Replace("Skipped_", "");
        }


        public static bool IsSkipped(this DataRow dataRow)
        {
            // The check uses the prefix without the underscore, so any error text starting with
            // "Skipped" counts.
            return dataRow.RowError.StartsWith(SKIPPED_MARK);
        }


        public static void SetSkipped(this DataRow dataRow, string reason)
        {
            dataRow.RowError = "Skipped_" + reason;
        }
    }
}
