using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Common;

namespace Syrilix.Exchange
{
    /// <summary>
    /// A <see cref="DataAdapter"/> for Exchange.
    /// </summary>
    [DesignerCategory("Code")]
    internal class DataAdapter : BaseDataAdapter
    {
        #region Fields

        private readonly ProgressTracker _progressTracker = new ProgressTracker();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAdapter"/> class.
        /// </summary>
        public DataAdapter(int maxRecordLicenseRestriction, string providerName)
            : base(maxRecordLicenseRestriction, providerName)
        {
            RegisterSkippableExeption(typeof(UnsupportedFieldException));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///  Gets the number of elements processed
        /// </summary>
        public override int ElementsProcessed
        {
            get { return _progressTracker.ElementsProcessed; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called before the read-command executed for reading the current table-schema.
        /// </summary>
        /// <param name="table">The table the command is about to be executed for.</param>
        /// <param name="maxRecords">The max records to read.</param>
        /// <param name="command">The command, the adapter will take the command-text from.</param>
        protected override void BeforeFill(DataTable table, int maxRecords, IDbCommand command)
        {
            _progressTracker.Reset();
            var command2 = (ReadCommand)command;
            command2.ItemsLoadedCallback = i =>
            {
                _progressTracker.Add(i);
            };
            command2.MaxRecords = maxRecords;
        }

        /// <summary>
        /// Called after the command that is to update the specified value has been executed.
        /// </summary>
        /// <param name="value">The event-arguments.</param>
        protected override void AfterRowUpdate(RowUpdatedEventArgs value)
        {
            base.AfterRowUpdate(value);
            _progressTracker.Step();
        }

        /// <summary>Configures the schema to match that of the table based on reading from the data source for specified <see cref="T:System.Data.DataTable" /> and <see cref="T:System.Data.SchemaType" />.</summary>
        /// <returns>The <see cref="T:System.Data.DataTable" /> data table that was filled with schema from the <see cref="T:System.Data.IDataReader" />.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// dataTable.</exception>
        /// <exception cref="T:System.ArgumentNullException">dataReader.</exception>
        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            ErrorHandling.CheckForNull("dataTable", dataTable);
            MissingSchemaAction = MissingSchemaAction.Ignore;
            var reader = (DataReader)dataReader;
            dataTable.Locale = reader.Culture;
            dataTable.TableNewRow += NewRow;
            foreach (var field in reader.GetFields())
            {
                AddField(dataTable, field, reader.Aliaser);
            }
            return dataTable;
        }

        private static void NewRow(object sender, DataTableNewRowEventArgs e)
        {
            var col = e.Row.Table.Columns["ID"];
            col.ReadOnly = false;
            try
            {
                e.Row["ID"] = Guid.NewGuid().ToString();
            }
            finally
            {
                col.ReadOnly = true;
            }
        }

        private static void AddField(DataTable dataTable, IExchangePropertyDefinition exchangePropertyDefinition, Aliaser aliaser)
        {
            var type = exchangePropertyDefinition.DataType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = Nullable.GetUnderlyingType(type);
            }
            var columnName = aliaser.GetAlias(exchangePropertyDefinition.Name);
            var column = dataTable.Columns.Add(columnName, type);
            column.ReadOnly = exchangePropertyDefinition.ReadOnly;
            column.AllowDBNull = true;
            if (column.ColumnName.Equals(aliaser.GetAlias("Id"), StringComparison.InvariantCultureIgnoreCase))
            {
                dataTable.PrimaryKey = new[] { column };
            }
        }

        #endregion Methods
    }
}
