/*
 * Fills a DataTable through a data adapter that the adapter factory builds lazily from the
 * provider and select command. The adapter is then reused for both schema and data loads until the
 * filler is disposed. FillSchema adds key information to the table. Fill then loads either all
 * rows or only the first count rows.
 */
using System;
using System.Data;
using System.Data.Common;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class DataAdapterTableFiller : ITableFiller, IDisposable, IProgressIndicator
    {
        private readonly IAdapterFactory _adapterFactory;
        private readonly DbCommand _command;
        private readonly DbProviderFactory _provider;

        private DbDataAdapter _adapter;

        public DataAdapterTableFiller(DbProviderFactory provider, DbCommand command,
            IAdapterFactory adapterFactory)
        {
            _provider = provider;
            _command = command;
            _adapterFactory = adapterFactory;
        }

        private DbDataAdapter Adapter
        {
            get
            {
                // The adapter is created on first use. After Dispose, the next access builds a new
                // one.
                if (_adapter == null)
                    _adapter = _adapterFactory.CreateAdapter(_provider, _command);
                return _adapter;
            }
        }

        public void FillSchema(DataTable table)
        {
            Adapter.SelectCommand = _command;
            // AddWithKey brings primary key and constraint information into the table along with
            // the columns.
            Adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            Adapter.FillSchema(table, SchemaType.Source);
        }

        public void Fill(DataTable table, int count)
        {
            // Once WasSchemaModified reports true, columns returned by the source that the table
            // lacks are skipped rather than added.
            if (table.WasSchemaModified())
                Adapter.MissingSchemaAction = MissingSchemaAction.Ignore;

            // Any negative count loads every row. Otherwise records are loaded starting at index
            // 0; a count of 0 is passed through, and DbDataAdapter treats maxRecords 0 as no
            // limit.
            if (count > -1)
                Adapter.Fill(0, count, table);
            else
                Adapter.Fill(table);
        }

        public void Dispose()
        {
            if (_adapter != null)
            {
                _adapter.Dispose();
                _adapter = null;
            }
        }

        /// <summary>
        /// Returns -1 when the adapter does not report progress. Reading this property creates the
        /// adapter if it does not exist yet.
        /// </summary>
        public int ElementsProcessed => (Adapter as IProgressIndicator)?.ElementsProcessed ?? -1;
    }
}
