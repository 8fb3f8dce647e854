/*
 * Adapts record-based connections to the DataAdapter fill and update cycle. Filling builds columns
 * and keys from the reader's schema. Updating copies each row's values into command parameters and
 * attaches the row itself, so the commands can queue record operations on the connection.
 * AfterUpdate then sends the queued operations through the connection's Finish.
 */
using System;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    public class RecordDataAdapter : BaseDataAdapter
    {
        public RecordDataAdapter(int maxItems, string name)
            : base(maxItems, name)
        {
            // The adapter does not accept rows per update; the connection's flush accepts each row
            // only after its result was written back without error.
            this.AcceptChangesDuringUpdate = false;
        }

        /// <summary>
        /// A maxRecords of 0, which the Fill overloads use for no limit, is passed to the read
        /// command as -1.
        /// </summary>
        protected override void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
        {
            ((RecordReadCommand)command).MaxRecords = maxRecords == 0 ? -1 : maxRecords;
        }

        public override int ElementsProcessed
        {
            get { return ((RecordDataConnection) SelectCommand.Connection).ElementsProcessed; }
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            var recordDataReader = (RecordDataReader) dataReader;
            var schema = recordDataReader.Schema;

            if (schema.Culture != null)
            {
                dataTable.Locale = schema.Culture;
            }

            foreach (var field in schema.Fields)
            {
                CreateColumn(dataTable, field);
            }

            // When no key is declared, one is guessed from common names and stored in the reader's
            // schema. The primary key is then matched case-sensitively against column names.
            if (!schema.KeyFields.Any())
            {
                schema.AutoDetectKeyField();
            }

            dataTable.PrimaryKey = dataTable.Columns.Cast<DataColumn>().Where(x => schema.KeyFields.Contains(x.ColumnName)).ToArray();
            dataTable.SetDataSourcePrimaryKey(dataTable.PrimaryKey.Select(x => x.ColumnName));

            return dataTable;
        }

        private static void CreateColumn(DataTable dataTable, IField field)
        {
            var column = dataTable.Columns.Add();
            column.ColumnName = field.Name;
            column.AllowDBNull = field.IsNullable;
            column.DataType = field.DataType;
            column.MaxLength = (int)field.MaxLength;
            column.DefaultValue = field.DefaultValue;
            column.ReadOnly = field.IsReadOnly;
            column.Caption = field.DisplayName;

            if (field.DataType == typeof(DateTime))
            {
                column.DateTimeMode = DataSetDateTime.Local;
            }
        }

        protected override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            var parameters = command.Parameters;

            if (!parameters.Contains("Row"))
            {
                var rowParameter = new DataParameter() { ParameterName = "Row" };
                parameters.Add(rowParameter);
            }

            // Plain reads from a deleted DataRow throw in ADO.NET, so the values are read inside
            // the AccessDeleted scope. A parameter whose column is missing or holds DBNull gets
            // null, and the "Row" parameter gets the row for BaseRecordCommand.AddOperation.
            using (row.AccessDeleted())
            {
                foreach (DataParameter parameter in parameters)
                {
                    if (parameter.ParameterName != "Row")
                    {
                        parameter.Value = (!row.Table.Columns.Contains(parameter.SourceColumn) || row[parameter.SourceColumn] == DBNull.Value) ? null : row[parameter.SourceColumn];
                    }
                }

                ((DataParameter)parameters["Row"]).Value = row;
            }
        }

        protected override void AfterUpdate()
        {
            ((RecordDataConnection) SelectCommand.Connection).Finish();
            base.AfterUpdate();
        }
    }
}
