using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Provides an enumerator to iterate over all <see cref="SynchronizationRow"/>s of an original table.
    /// </summary>
    internal class SynchronizationLinker : IEnumerator<SynchronizationRow>
    {
        /// <summary>Keeps the passed <see cref="IDataColumnComparer"/> used for the column-comparison of the columns of the <see cref="SynchronizationRow"/>s.</summary>
        private readonly IDataColumnComparer _comparer;

        /// <summary>Keeps the passed <see cref="IDataColumnConverter"/> used for the column-conversion of the columns of the <see cref="SynchronizationRow"/>s.</summary>
        private readonly IDataColumnConverter _converter;

        /// <summary>Stores the passed left table.</summary>
        private readonly DataTable _leftTable;

        /// <summary>Stores the <see cref="Mapping{IConflictResolutionStrategy}"/>s of <see cref="DataColumn"/>s of the 2 <see cref="DataTable"/>s.</summary>
        private readonly Mapping<IConflictResolutionStrategy> _mapping;

        /// <summary>Stores the corresponding meta base table of the original tables.</summary>
        private readonly DataTable _metabase;

        /// <summary>Stores the passed right table.</summary>
        private readonly DataTable _rightTable;

        /// <summary>Stores the <see cref="TableLinker"/> that is used to link the 2 <see cref="DataTable"/>s.</summary>
        private readonly TableLinker _tableLinker;

        /// <summary>Stores the enumerator used to enumerate over all <see cref="SynchronizationRow"/>s of an original table.</summary>
        private readonly IEnumerator<SynchronizationRow> _enumerator;

        /// <summary>Initializes a new instance of the <see cref="SynchronizationLinker"/> class using both the given <see cref="DataTable"/>s and a given <see cref="Mapping{IConflictResolutionStrategy}"/> for them.
        /// A corresponding <see cref="DataTable"/> is automatically used as meta base table using naming schemes.</summary>
        /// <param name="converter">The <see cref="IDataColumnConverter"/> used for the column conversions of the <see cref="SynchronizationRow"/>s.</param>
        /// <param name="comparer">The <see cref="IDataColumnComparer"/> used for the column comparisons of the <see cref="SynchronizationRow"/>s.</param>
        /// <param name="leftTable">The left <see cref="DataTable"/> to be synchronized with the other right <see cref="DataTable"/>.</param>
        /// <param name="rightTable">The right <see cref="DataTable"/> to be synchronized with the other left <see cref="DataTable"/>.</param>
        /// <param name="metabase">The meta base <see cref="DataTable"/> storing all relevant information about the other 2 tables.</param>
        /// <param name="mapping">The <see cref="Mapping{IConflictResolutionStrategy}"/> storing associations of <see cref="DataColumn"/>s with each other.</param>
        public SynchronizationLinker(IDataColumnConverter converter, IDataColumnComparer comparer, DataTable leftTable, DataTable rightTable, DataTable metabase, Mapping<IConflictResolutionStrategy> mapping)
            : this(converter, comparer, leftTable, rightTable, metabase, mapping, false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="SynchronizationLinker"/> class using both the given <see cref="DataTable"/>s and a given <see cref="Mapping{IConflictResolutionStrategy}"/> for them.</summary>
        /// <param name="converter">The <see cref="IDataColumnConverter"/> used for the column conversions of the <see cref="SynchronizationRow"/>s.</param>
        /// <param name="comparer">The <see cref="IDataColumnComparer"/> used for the column comparisons of the <see cref="SynchronizationRow"/>s.</param>
        /// <param name="leftTable">The left <see cref="DataTable"/> to be synchronized with the other right <see cref="DataTable"/>.</param>
        /// <param name="rightTable">The right <see cref="DataTable"/> to be synchronized with the other left <see cref="DataTable"/>.</param>
        /// <param name="metabase">The meta base <see cref="DataTable"/> storing all relevant information about the other 2 tables.</param>
        /// <param name="mapping">The <see cref="Mapping{IConflictResolutionStrategy}"/> storing associations of <see cref="DataColumn"/>s with each other.</param>
        /// <param name="includeChangedRows">When <c>true</c>, all <see cref="SynchronizationRow"/>s will be contained in this <see cref="IEnumerator{SynchronizationRow}"/>, even
        /// those ones that do not have <see cref="DataRow"/>s with version <see cref="DataRowVersion.Original"/> in both tables.
        /// Otherwise only withunchanged <see cref="DataRow"/>s or <see cref="DataRow"/>s that were changed in both tables will be included, but only
        /// when all columns that have been mapped are equal or all columns that have been mapped do contain <c>null</c> values in both
        /// of the 2 <see cref="DataRow"/>s that are currently examined.</param>
        public SynchronizationLinker(IDataColumnConverter converter, IDataColumnComparer comparer, DataTable leftTable, DataTable rightTable, DataTable metabase, Mapping<IConflictResolutionStrategy> mapping, bool includeChangedRows)
        {
            leftTable.EnsurePrimaryKey();
            rightTable.EnsurePrimaryKey();

            var dataSet = new DataSet();
            metabase.ClearDataSet();
            leftTable.ClearDataSet();
            rightTable.ClearDataSet();
            dataSet.Tables.Add(metabase);
            dataSet.Tables.Add(leftTable);
            dataSet.Tables.Add(rightTable);
            dataSet.Relations.Add("MetabaseToLeft", GetCorrespondingPrimaryKey(leftTable, metabase, "LeftKey"), leftTable.PrimaryKey, false);
            dataSet.Relations.Add("MetabaseToRight", GetCorrespondingPrimaryKey(rightTable, metabase, "RightKey"), rightTable.PrimaryKey, false);
            _comparer = comparer;
            _converter = converter;
            _mapping = mapping;
            _leftTable = leftTable;
            _rightTable = rightTable;
            _metabase = metabase;
            bool isMappingExistingForPrimaryKey = mapping.MappingExists(_leftTable.PrimaryKey, _rightTable.PrimaryKey);
            _tableLinker = new TableLinker(dataSet, includeChangedRows, isMappingExistingForPrimaryKey);
            _enumerator = new ConvertingEnumerator<LinkedRows, SynchronizationRow>(_tableLinker.GetEnumerator(), CreateSynchronizationRow);
        }

        /// <summary>Clears resources used for the enumeration.</summary>
        public void Dispose()
        {
            _tableLinker.FinalizeAndDispose();
        }

        /// <summary>
        /// Returns the corresponding primary key of the <paramref name="sourceTable"/> inside of the <paramref name="targetTable"/>.
        /// </summary>
        /// <param name="sourceTable">The source <see cref="DataTable"/> whose primary key should be returned.</param>
        /// <param name="targetTable">The meta base table whose <see cref="DataColumn"/>s should be returned.</param>
        /// <param name="keyPrefix">The prefix of the columns inside of <paramref name="targetTable"/> that represent a corresponding primary key of the <paramref name="sourceTable"/>.</param>
        /// <returns>The <see cref="DataColumn"/>s of the <paramref name="targetTable"/> that correspond to the primary key of the <paramref name="sourceTable"/>.</returns>
        private static DataColumn[] GetCorrespondingPrimaryKey(DataTable sourceTable, DataTable targetTable, string keyPrefix)
        {
            var result = new List<DataColumn>();
            for (int i = 0; i < sourceTable.PrimaryKey.Length; i++)
            {
                var columnName = keyPrefix + i.ToString();
                result.Add(targetTable.Columns[columnName]);
            }
            return result.ToArray();
        }

        /// <summary>Creates a single <see cref="SynchronizationRow"/> by taking the rows contained in the <paramref name="rows"/> parameter.</summary>
        /// <param name="rows">The <see cref="LinkedRows"/> that should be put into a new <see cref="SynchronizationRow"/>.</param>
        /// <returns>The <see cref="SynchronizationRow"/> containing the <paramref name="rows"/> given as parameter.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="rows"/> parameter is <c>null</c>.</exception>
        private SynchronizationRow CreateSynchronizationRow(LinkedRows rows)
        {
            var result = new SynchronizationRow(_converter, _comparer, _mapping);
            result.AddRole(TableRole.Metabase, _metabase, rows.GetRow(_metabase));
            result.AddRole(TableRole.Left, _leftTable, rows.GetRow(_leftTable));
            result.AddRole(TableRole.Right, _rightTable, rows.GetRow(_rightTable));
            return result;
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">
        /// The collection was modified after the enumerator was created.
        /// </exception>
        /// <filterpriority>2</filterpriority>
        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">
        /// The collection was modified after the enumerator was created.
        /// </exception>
        /// <filterpriority>2</filterpriority>
        public void Reset()
        {
            _enumerator.Reset();
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <returns>
        /// The element in the collection at the current position of the enumerator.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public SynchronizationRow Current
        {
            get { return _enumerator.Current; }
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <returns>
        /// The current element in the collection.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">
        /// The enumerator is positioned before the first element of the collection or after the last element.
        /// </exception>
        /// <filterpriority>2</filterpriority>
        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
