/*
 * Picks the first handler whose CanHandle accepts the result, letting it fill the table. It then
 * checks that every requested field exists as a column under its alias. Finally it trims the table
 * to those columns and to the row limit given at construction.
 */
using System.Data;
using System.Linq;

namespace Syrilix.Soap.SoapProxy
{
    class ObjectToDataTableConverter
    {
        private readonly int _maxRows;
        private readonly System.Collections.Generic.IList<IObjectToDataTable> _handlers = new System.Collections.Generic.List<IObjectToDataTable>();

        public ObjectToDataTableConverter(int maxRows)
        {
            // The order sets precedence: XML first, then enumerables, with single values last.
            _handlers.Add(new XmlResultToDataTable());
            _handlers.Add(new MultiRowResultToDataTable());
            _handlers.Add(new SimpleResultToDataTable());
            _maxRows = maxRows;
        }

        internal DataTable GetDataTable(DataTable table, object resultSet, string[] fieldNames)
        {
            return GetDataTable(table, resultSet, fieldNames, new Data.ProviderBase.Aliaser());
        }

        internal DataTable GetDataTable(DataTable table, object resultSet, string[] fieldNames, Data.ProviderBase.Aliaser aliaser)
        {
            foreach (var handler in _handlers)
            {
                if (handler.CanHandle(resultSet))
                {
                    table = handler.Handle(table, resultSet, aliaser);
                    string[] _missingFields;
                    // Table columns are named by alias, so requested field names are translated
                    // before the existence check.
                    var _aliasedFieldNames = fieldNames.Select(aliaser.GetAlias).ToArray();
                    if (Data.DataTableExtender.AllFieldNamesExistInTable(table, _aliasedFieldNames, out _missingFields))
                    {
                        Data.DataTableExtender.ReduceToColumns(table, _aliasedFieldNames);
                        Data.DataTableExtender.ReduceToMaxRowCount(table, _maxRows);
                        return table;
                    }
                    else
                    {
                        // Reports every missing field at once as a comma-joined list.
                        throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.FieldNameNotPartOfResult, string.Join(",", _missingFields));
                    }
                }
            }

            // Reached only when no handler accepted the result's type.
            throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.ErrorParsingResultSet, resultSet.GetType());
        }
    }
}
