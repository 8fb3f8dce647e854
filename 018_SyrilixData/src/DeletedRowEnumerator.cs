/*
 * Lets code walk the deleted rows of a DataTable by undoing their deletion for a while.
 * Construction saves the table's constraints and primary key, removes the constraints and calls
 * RejectChanges on each row so its values can be read; Dispose deletes the rows again and restores
 * the constraints and key. Callers must dispose the enumerator, as foreach does, or the rows stay
 * undeleted and the constraints stay removed.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
    internal class DeletedRowEnumerator : IEnumerator<DataRow>
    {
        private DataTable _table;
        private IEnumerable<DataRow> _rows;
        private IEnumerable<Constraint> _constraints;
        private DataColumn[] _primaryKey;
        private IEnumerator<DataRow> _enumerator;

        public DeletedRowEnumerator(DataTable table)
        {
            ErrorHandling.CheckForNull("table", table);
            Initialize(table, table.Rows.Cast<DataRow>().Where(x => x.RowState == DataRowState.Deleted));
        }

        public DeletedRowEnumerator(DataRow row)
        {
            ErrorHandling.CheckForNull("row", row);
            Initialize(row.Table, new[] { row });
        }

        private void Initialize(DataTable table, IEnumerable<DataRow> rows)
        {
            _constraints = table.Constraints.Cast<Constraint>().ToArray();
            _primaryKey = table.PrimaryKey;
            table.Constraints.Clear();

            _table = table;
            // Materialised before RejectChanges, because restored rows no longer match the Deleted
            // filter and a lazy query would then yield nothing.
            _rows = rows.ToArray();

            foreach (var row in _rows)
            {
                row.RejectChanges();
            }

            _enumerator = _rows.GetEnumerator();
        }

        #region IEnumerator<DataRow> Members

        public void Dispose()
        {
            foreach (var row in _rows)
            {
                row.Delete();
            }

            // The primary key is reassigned after the constraints are re-added, from the copy
            // taken before they were cleared.
            _table.Constraints.AddRange(_constraints.ToArray());
            _table.PrimaryKey = _primaryKey;
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        public DataRow Current
        {
            get { return _enumerator.Current; }
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion
    }
}
