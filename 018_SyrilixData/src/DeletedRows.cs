/*
 * Enumerable view of a table's deleted rows; each GetEnumerator call creates a
 * DeletedRowEnumerator, which restores the rows at once rather than on the first MoveNext.
 */
using System.Collections.Generic;
using System.Data;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class DeletedRows : IEnumerable<DataRow>
    {
        private readonly DataTable _table;

        public DeletedRows(DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);
            _table = table;
        }

        #region IEnumerable<DataRow> Members

        public IEnumerator<DataRow> GetEnumerator()
        {
            // Rows deleted after this call are not seen by the enumerator it returns.
            return new DeletedRowEnumerator(_table);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
