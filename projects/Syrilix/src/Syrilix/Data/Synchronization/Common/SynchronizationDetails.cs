using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The row errors of the last run of a connection, taken from the rows of both sides when the run ends.
    /// </summary>
    public class SynchronizationDetails : ISynchronizationDetails
    {
        /// <summary>
        /// Stands for "no details"; it is compared by reference.
        /// </summary>
        public static readonly SynchronizationDetails None = new SynchronizationDetails();

        public SynchronizationDetails()
        {
            SynchronizationRowErrors = new SynchronizationRowError[0];
        }

        public SynchronizationDetails(DataTable leftTable, DataTable rightTable)
        {
            SynchronizationRowErrors = CollectErrors(leftTable, EntitySide.Left)
                .Concat(CollectErrors(rightTable, EntitySide.Right))
                .ToArray();
        }

        public SynchronizationRowError[] SynchronizationRowErrors { get; set; }

        private static IEnumerable<SynchronizationRowError> CollectErrors(DataTable table, EntitySide side)
        {
            if (table == null)
            {
                yield break;
            }

            foreach (DataRow row in table.Rows)
            {
                if (!row.HasErrors)
                {
                    continue;
                }

                // A deleted row only holds its original values.
                var version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
                yield return new SynchronizationRowError
                {
                    Key = string.Join(";", table.PrimaryKey.Select(column => row[column, version]?.ToString())),
                    Side = side.ToString(),
                    Error = new SimpleError(row.RowError)
                };
            }
        }
    }
}
