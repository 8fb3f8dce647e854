/*
 * Fills DataTables from the Exchange provider and counts progress. BeforeFill resets the shared
 * tracker and gives the ReadCommand a callback that adds loaded-item counts to it, and each
 * applied row update advances it by one step; ElementsProcessed reports its value.
 * FillSchemaInternal builds one column per property definition of the reader, named through the
 * reader's aliaser. It also hooks NewRow so that rows created later get an ID value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class DataAdapter : BaseDataAdapter
    {
        private readonly ProgressTracker _progressTracker = new ProgressTracker();

        public DataAdapter(int maxRecordLicenseRestriction, string providerName) : base(maxRecordLicenseRestriction,
            providerName)
        {
            RegisterSkippableException(typeof(UnsupportedFieldException));
        }

        public override int ElementsProcessed => _progressTracker.ElementsProcessed;

        protected override void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
        {
            _progressTracker.Reset();

            var readCommand = (ReadCommand) command;
            // The command reports how many items each load delivered; MaxRecords passes the fill's
            // limit down to ReadCommand.GetItemLimit, where 0 means no limit.
            readCommand.ItemsLoadedCallback = i => _progressTracker.Add(i);
            readCommand.MaxRecords = maxRecords;
        }

        protected override void AfterRowUpdate(RowUpdatedEventArgs value)
        {
            base.AfterRowUpdate(value);

            _progressTracker.Step();
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType,
            IDataReader dataReader)
        {
            ErrorHandling.CheckForNull(nameof(dataTable), dataTable);

            // Don't allow exceptions to escape.
            MissingSchemaAction = MissingSchemaAction.Ignore;

            var reader = (DataReader) dataReader;

            dataTable.Locale = reader.Culture;
            dataTable.TableNewRow += NewRow;

            foreach (var exchangePropertyDefinition in reader.GetFields())
            {
                AddField(dataTable, exchangePropertyDefinition, reader.Aliaser);
            }

            return dataTable;
        }

        private static void NewRow(object sender, DataTableNewRowEventArgs e)
        {
            // This little bit, creates an empty row and enforces creation of an id-field, when
            // new rows are created in the DataSet.
            var idField = e.Row.Table.Columns[Constants.IdFieldName];

            // The ID column is read-only, so it is unlocked only for this write; the finally
            // restores the flag even if the assignment throws.
            idField.ReadOnly = false;

            try
            {
                e.Row[Constants.IdFieldName] = Guid.NewGuid().ToString();
            }
            finally
            {
                idField.ReadOnly = true;
            }
        }

        private static void AddField(DataTable dataTable, IExchangePropertyDefinition exchangePropertyDefinition,
            Aliaser aliaser)
        {
            var type = exchangePropertyDefinition.DataType;

            // DataColumn does not accept Nullable<T>, so a DateTime? property becomes a DateTime
            // column, and nulls are allowed through AllowDBNull instead.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = Nullable.GetUnderlyingType(type);
            }

            var dataColumnName = aliaser.GetAlias(exchangePropertyDefinition.Name);

            var column = dataTable.Columns.Add(dataColumnName, type);

            column.ReadOnly = exchangePropertyDefinition.ReadOnly;
            column.AllowDBNull = true;

            // The column whose name matches the alias of "Id", ignoring case, becomes the table's
            // single primary key.
            if (column.ColumnName.Equals(aliaser.GetAlias("Id"), StringComparison.InvariantCultureIgnoreCase))
            {
                dataTable.PrimaryKey = new[] {column};
            }
        }
    }
}
