/*
 * Fills a DataTable from a webhook provider's reader and counts the rows sent to update. Each
 * BeforeRowUpdate call adds one to a private counter, which ElementsProcessed reports.
 */
using System.Data;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
    internal class BaseWebHookDataAdapter : BaseDataAdapter
    {
        private int _elementsProcessed;

        public BaseWebHookDataAdapter(int maxRecordLicenseRestriction, string providerName)
            : base(maxRecordLicenseRestriction, providerName)
        {
        }

        public sealed override int ElementsProcessed
        {
            get
            {
                return this._elementsProcessed;
            }
        }

        protected sealed override void BeforeRowUpdate(IDbCommand command, DataRow row)
        {
            // Nothing here resets the count, so it keeps growing over every update this adapter
            // runs.
            this._elementsProcessed++;
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            ErrorHandling.CheckForNull("dataTable", dataTable);
            ErrorHandling.CheckForNull("dataReader", dataReader);

            // Ignore drops reader columns the table lacks during a fill instead of adding them.
            this.MissingSchemaAction = MissingSchemaAction.Ignore;

            // The cast throws if another reader type is passed.
            var dataSchema = ((BaseWebHookProviderDataReader)dataReader).GetSchemaTable();
            foreach (DataColumn column in dataSchema.Columns)
            {
                dataTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
            }

            return dataTable;
        }

        protected string GetDataEntityName(DataTable table)
        {
            // A table named "A" whose OppositeDataEntityName property is "B" yields "B".
            if (table.ExtendedProperties.ContainsKey("OppositeDataEntityName"))
            {
                return (string)table.ExtendedProperties["OppositeDataEntityName"];
            }

            return table.TableName;
        }
    }
}
