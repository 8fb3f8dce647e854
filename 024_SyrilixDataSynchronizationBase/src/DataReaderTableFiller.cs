/*
 * Reads a command's result set into DataTables. The reader is opened on first use, FillSchema adds
 * one column per result field, and Fill appends rows, either all of them or a batch at a time. The
 * same reader is kept across calls, so each Fill goes on from where the last one stopped. Dispose
 * closes the reader and clears it, so a later access would execute the command again.
 */
using System;
using System.Data;
using System.Data.Common;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class DataReaderTableFiller : ITableFiller, IDisposable, IProgressIndicator
    {
        private readonly DbCommand _command;
        private DbDataReader _reader;

        public DataReaderTableFiller(DbCommand command)
        {
            _command = command;
        }

        private DbDataReader Reader
        {
            get
            {
                if (_reader == null)
                    _reader = _command.ExecuteReader();
                return _reader;
            }
        }

        public void FillSchema(DataTable table)
        {
            for (var i = 0; i < Reader.FieldCount; i++)
            {
                var type = Reader.GetFieldType(i);
                // Fields whose type the reader does not report become string columns.
                table.Columns.Add(Reader.GetName(i), type ?? typeof(string));
            }
        }

        public void Fill(DataTable table, int count)
        {
            // The counter starts at 0, so after n rows it is n; with count 5 the loop stops
            // after 5 rows without reading a sixth.
            ElementsProcessed = 0;
            // A count of zero or less means read until the reader is exhausted.
            while (!(count > 0 && ElementsProcessed >= count) && Reader.Read())
            {
                var values = new object[Reader.FieldCount];
                Reader.GetValues(values);
                table.Rows.Add(values);
                ElementsProcessed++;
            }
        }

        public void Dispose()
        {
            if (_reader == null)
                return;
            _reader.Dispose();
            _reader = null;
        }

        public int ElementsProcessed { get; private set; }
    }
}
