using Syrilix.Data.ProviderBase;
using System.Data;

namespace Syrilix.Soap.SoapProxy
{
    /// <summary>
    /// Maps result-sets to a DataTable.
    /// </summary>
    interface IObjectToDataTable
    {
        bool CanHandle(object resultSet);

        /// <summary>
        /// Returns the table built from the result, which may replace the one passed in.
        /// </summary>
        DataTable Handle(DataTable table, object resultSet, Aliaser aliaser);
    }
}
