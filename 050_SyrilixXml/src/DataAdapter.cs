using System.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    /// <summary>Defines the data adapter used by the provider.</summary>
    /// <remarks>The <see cref="DataAdapter"/> class is used as a bridge between the Source and the DataSet. For more information on the DataAdapter, see the sample provider in the article Writing a .NET Framework Data Provider.</remarks>
    public class DataAdapter : BaseDataAdapter
    {
        /// <summary>Instantiates a new object.</summary>
        public DataAdapter (int maxRecordLicenseRestriction, string providerName) : base (maxRecordLicenseRestriction, providerName)
        {
        }

        /// <summary>
        /// The schema comes from the connection, not the reader. AddWithKey makes a fill also bring
        /// across primary keys, such as the file-path key set on merged results.
        /// </summary>
        protected override DataTable FillSchemaInternal (DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
        {
            MissingSchemaAction = MissingSchemaAction.AddWithKey;
            var connection = (DataConnection) SelectCommand.Connection;
            return connection.GetSchemaDataTable();
        }
    }
}
