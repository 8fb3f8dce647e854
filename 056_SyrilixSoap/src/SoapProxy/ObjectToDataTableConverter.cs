/*
 * Picks the first handler that accepts a web-method result, lets it fill the table, then keeps
 * only the requested fields and caps the row count. Handlers are tried in the order XML,
 * multi-row, then simple. Once one accepts, no later handler is tried, even if fields turn out to
 * be missing.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap.SoapProxy
{
   internal class ObjectToDataTableConverter
   {
      readonly int _maxRows;
      readonly IList<IObjectToDataTable> _handlers = new List<IObjectToDataTable>();

      public ObjectToDataTableConverter(int maxRows)
      {
         _handlers.Add(new XmlResultToDataTable());
         _handlers.Add(new MultiRowResultToDataTable());
         _handlers.Add(new SimpleResultToDataTable());
         _maxRows = maxRows;
      }

      internal DataTable GetDataTable(DataTable table, object resultSet, string[] fieldNames)
      {
         return GetDataTable(table, resultSet, fieldNames, new Aliaser());
      }

      internal DataTable GetDataTable(DataTable table, object resultSet, string[] fieldNames, Aliaser aliaser)
      {
         foreach (var handler in _handlers)
         {
            if (handler.CanHandle(resultSet))
            {
               table = handler.Handle(table, resultSet, aliaser);
               string[] missingFieldNames;
               // Requested names are compared as aliases, matching how the handlers name columns.
               var aliases = fieldNames.Select(aliaser.GetAlias).ToArray();
               if (table.AllFieldNamesExistInTable(aliases, out missingFieldNames))
               {
                  table.ReduceToColumns(aliases);
                  table.ReduceToMaxRowCount(_maxRows);
                  return table;
               } 
               // All missing fields are reported at once, comma-joined, for example a,b.
               throw ErrorHandling.CreateException(
                  Syrilix_Soap_Provider_Texts.FieldNameNotPartOfResult,
                  string.Join(",", missingFieldNames));
            }
         }
         // Reached only when no handler accepts the result; the message carries the result's
         // runtime type.
         throw ErrorHandling.CreateException(
            Syrilix_Soap_Provider_Texts.ErrorParsingResultSet,
            resultSet.GetType());
      }
   }
}
