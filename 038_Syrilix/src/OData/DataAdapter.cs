/*
 * Before a non-insert row update, reads the stored record by primary key and copies its ETag into
 * the command's Metadata.ETag parameter. This happens only when the row's table has the
 * WriteOnlyTable extended property set to true and a Metadata.ETag column. GetFilterQuery builds
 * the OData $filter used for that read. FillSchemaInternal marks the Metadata.ETag column with an
 * extended property whenever the schema is filled.
 */
namespace Syrilix.OData
{
    using System.Linq;

    using Syrilix.Data;
    using Syrilix.Data.Sdr;
    using Syrilix.Data.Sdr.Extensions;
    using Syrilix.Data.Sdr.Operations.Ado;

    /// <summary>
    /// ETag aware data adapter.
    /// </summary>
    internal class DataAdapter : RecordDataAdapter
    {
        /// <summary>
        /// Extended property key that FillSchemaInternal sets to true on the Metadata.ETag column.
        /// </summary>
        private const string METABASE_MANDATORY_PROPERTY = "CloudConnector.MetabaseMandatoryField";
        /// <summary>
        /// Initializes a new instance of the <see cref="DataAdapter" /> class.
        /// </summary>
        /// <param name="maxItems">Record counter limit.</param>
        public DataAdapter(int maxItems, string name)
            : base(maxItems, name)
        {
        }

        /// <summary>
        /// Called before a row is updated.
        /// </summary>
        /// <param name="command">The command being executed.</param>
        /// <param name="row">The row about to be updated.</param>
        protected override void BeforeRowUpdate(System.Data.IDbCommand command, System.Data.DataRow row)
        {
            // The base handling runs first, before any ETag lookup.
            base.BeforeRowUpdate(command, row);

            //Insert action, nothing to look up.
            if (command is RecordInsertCommand)
            {
                // Inserts return here, so only other commands get the ETag lookup.
                return;
            }

            //Get mandatory Metadata ETag
            using (row.AccessDeleted())
            {
                System.Data.DataTable parameterizedTable = row.Table;
                // The lookup is skipped, leaving the parameter unchanged, unless the table is
                // flagged WriteOnlyTable and has the ETag column.
                if (!parameterizedTable.GetExtendedProperty(
                        "WriteOnlyTable", defaultValue: false)
                    || !parameterizedTable.Columns.Contains("Metadata.ETag"))
                {
                    return;
                }

                string filter = GetFilterQuery(row);
                // Reads at most one record; the command's connection must be a
                // RecordDataConnection or the cast throws.
                RecordSet records = (( RecordDataConnection )command.Connection).Read(filter, 1);

                //If the metadata etag exists, use it.
                if (records.Any())
                {
                    // If no record matches, the parameter is left as it was; if the record lacks
                    // the field, an empty string is written.
                    string eTag = records.ElementAt(0).GetFieldValue<string>(
                        "Metadata.ETag", defaultValue: string.Empty);
                    (( DataParameter )command.Parameters["Metadata.ETag"]).Value = eTag;
                }
            }
        }

        private static string GetFilterQuery(System.Data.DataRow row)
        {
            System.Data.DataTable parameterizedTable = row.Table;
            string filter = "$filter=";
            System.Collections.Generic.List<string> conditions = new System.Collections.Generic.List<string>();
            // Example: key columns Id (int 5) and Code (string O'Neil) give "$filter=Id eq 5 and
            // Code eq 'O''Neil'". A table with no primary key gives just "$filter=".
            foreach (System.Data.DataColumn pkColumn in parameterizedTable.PrimaryKey)
            {
                string singleQuote = string.Empty;
                // Only string and Guid keys are quoted; other types are written bare.
                if ((pkColumn.DataType == typeof(string)) || (pkColumn.DataType == typeof(System.Guid)))
                {
                    singleQuote = "'";
                }

                object keyValue = row[pkColumn.ColumnName];
                if (pkColumn.DataType == typeof(string) && keyValue is string)
                {
                    // Doubling single quotes keeps a quote inside a value from ending the OData
                    // literal.
                    keyValue = ((string)keyValue).Replace("'", "''");
                }

                // Invariant culture keeps number formatting the same whatever the current culture.
                conditions.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0} eq {1}{2}{3}", pkColumn.ColumnName, singleQuote, keyValue, singleQuote));
            }

            filter += string.Join(" and ", conditions.ToArray());
            return filter;
        }

        protected override System.Data.DataTable FillSchemaInternal(System.Data.DataTable dataTable,
            System.Data.SchemaType schemaType, System.Data.IDataReader dataReader)
        {
            System.Data.DataTable dt = base.FillSchemaInternal(dataTable, schemaType, dataReader);
            if(dt.Columns.Contains("Metadata.ETag"))
                dt.Columns["Metadata.ETag"].ExtendedProperties.Add(METABASE_MANDATORY_PROPERTY, true);
            return dt;
        }
    }
}
