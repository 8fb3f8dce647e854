/*
 * Runs a SOAP web method through the connection's proxy and wraps the resulting table in a
 * DataReader. The schema is fetched first. A schema-only request is answered from it only when it
 * looks typed; otherwise the method is invoked and its rows are filled.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Syrilix.Soap
{
    public class ReadCommand : SoapBaseDataCommand
    {
        public int MaxRecords { private get; set; }

        protected override bool SupportsCommandText
        {
            get { return true; }
        }

        public override int ExecuteNonQuery()
        {
            // Returns the number of rows fetched, because the method is called just as it is for a
            // read.
            return ExecuteReaderInternal(CommandBehavior.Default).ItemCount;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReaderInternal(behavior);
        }

        private DataReader ExecuteReaderInternal(CommandBehavior behavior)
        {
            var wsProvider = (DataConnection)Connection;
            var selectedFieldNames = GetFieldNames();
            var schemaTable = wsProvider.WsProxy.GetSchemaTable(Method, selectedFieldNames, Aliaser);
            // A first column typed as object marks the schema as unknown, so even a SchemaOnly
            // request falls through to a real call.
            var hasValidSchema = schemaTable.Columns.Count > 0 && schemaTable.Columns[0].DataType != typeof(object);
            var schemaOnly = (behavior & CommandBehavior.SchemaOnly) == CommandBehavior.SchemaOnly;

            if (schemaOnly && hasValidSchema)
            {
                return new DataReader(schemaTable, Aliaser);
            }

            return new DataReader(
                wsProvider.WsProxy.FillTable(Method,
                    (object[])GetMethodParameters(),
                    selectedFieldNames,
                    Aliaser,
                    GetItemLimit()),
                Aliaser);
        }

        private int GetItemLimit()
        {
            var limit = MaxRecords;
            if (SqlParser.Top > 0)
            {
                // MaxRecords 50 with TOP 10 gives 10, and MaxRecords 0 with TOP 10 also gives 10,
                // since 0 counts as unset. When TOP is 0, MaxRecords is kept.
                limit = limit > 0 ? Math.Min(limit, SqlParser.Top) : SqlParser.Top;
            }
            return limit;
        }
    }
}
