/*
 * Turns one non-XML, non-collection result into a single DataTable row. CanHandle rejects values
 * whose type name starts with "Xml", strings judged minimally valid XML, and enumerables not
 * counted as simple. Handle puts a simple value in the first column, or copies public property
 * values into columns already named by their alias.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;

namespace Syrilix.Soap.SoapProxy
{
   internal class SimpleResultToDataTable : IObjectToDataTable
   {
      public bool CanHandle(object resultSet)
      {
         if (resultSet.GetType().Name.StartsWith("Xml") ||
            (resultSet is string && TypeAnalyzer.IsMinimallyValidXml((string)resultSet)) ||
            (resultSet is IEnumerable && !TypeAnalyzer.IsTypeSimple(resultSet.GetType()))
            )
         {
            return false;
         }
         return true;
      }

      public DataTable Handle(DataTable table, object resultSet, Aliaser aliaser)
      {
         var row = table.NewRow();
         if (TypeAnalyzer.IsTypeSimple(resultSet.GetType()))
         {
            // The table must already have at least one column, since a simple result only fills
            // column 0.
            row[0] = resultSet;
         }
         else
         {
            AddColumnsToRow(row, resultSet, aliaser, string.Empty);
         }
         table.Rows.Add(row);
         return table;
      }

      private void AddColumnsToRow(DataRow row, object resultSet, Aliaser aliaser, string columnName)
      {
         if (!(resultSet is IEnumerable))
         {
            foreach (var pi in resultSet.GetType().GetProperties())
            {
               var name = pi.Name;
               var type = pi.PropertyType;
               var value = pi.GetValue(resultSet, null);

               // Properties without a matching aliased column are skipped, so a nested object is
               // only walked when its parent's alias is itself a column.
               if (row.Table.Columns.Contains(aliaser.GetAlias(name)))
               {
                  if (TypeAnalyzer.IsTypeSimple(type))
                  {
                     if (value == null)
                        value = DBNull.Value;
                     row[aliaser.GetAlias(name)] = value;
                  }
                  else if (value != null)
                  {
                     AddColumnsToRow(row, value, aliaser, name);
                  }
               }
            }
         }
         else
         {
            // A collection cannot fit one row, so it is logged with its property name (empty at
            // top level) and skipped.
            Logger.Write(LoggingLevel.Warning, Syrilix_Soap_Provider_Texts.MultiOccurrenceFieldsSkipped,
               columnName,
               resultSet.GetType());
         }
      }
   }
}
