/*
 * Extends the record adapter's schema filling: after the base builds the schema, the table is
 * given "Modified" as its change-detection field, and the "Modified" and "Created" columns are
 * flagged to be left out of automatic mapping.
 */
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Common;
using System.Data;

namespace Syrilix.SharePoint.FastFileUpload
{
    public class DataAdapter : RecordDataAdapter
    {
        public DataAdapter(int maxItems, string name) : base(maxItems, name)
        {
        }

        protected override DataTable FillSchemaInternal(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            DataTable table = base.FillSchemaInternal(dataTable, schemaType, dataReader);

            dataTable.SetChangeDetectionField("Modified");
            // Both columns must exist in the schema, because the column indexer returns null for
            // an unknown name and the assignment would then throw.
            dataTable.Columns["Modified"].ExtendedProperties["excludeFromAutoMapping"] = true;
            dataTable.Columns["Created"].ExtendedProperties["excludeFromAutoMapping"] = true;

            return table;
        }

    }
}
