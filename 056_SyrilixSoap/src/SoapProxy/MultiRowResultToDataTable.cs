/*
 * Turns an enumerable web-method result into table rows, one per item, filling each existing
 * column from a matching public property of the item. Column names go through aliaser.GetName and
 * are lowercased. A dotted name such as address.city is resolved by walking nested properties, and
 * unmatched or null values become DBNull.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using Syrilix.Data.ProviderBase;
using Syrilix.Diagnostics;
using Syrilix.Reflection;

namespace Syrilix.Soap.SoapProxy
{
   internal class MultiRowResultToDataTable : IObjectToDataTable
   {
      public bool CanHandle(object resultSet)
      {
         // Strings are enumerable but count as simple, so they are rejected here, as are types
         // whose name starts with Xml.
         if ((resultSet.GetType().Name.StartsWith("Xml") == false) &&
            resultSet is IEnumerable &&
             !TypeAnalyzer.IsTypeSimple(resultSet.GetType()))
         {
            return true;
         }
         return false;
      }

      // each row is not necessarily a DataRow instance but shares some common properties or fields with DataTable
      public DataTable Handle(DataTable table, object resultSet, Aliaser aliaser)
      {
         // Only columns already in the table are filled; this method adds none.
         foreach (object o in (IEnumerable)resultSet)
         {
            DataRow r = table.NewRow();
            foreach (DataColumn col in table.Columns)
            {
               r[col.ColumnName] = GetPropValue(o, aliaser.GetName(col.ColumnName).ToLower());
            }
            table.Rows.Add(r);
         }
         return table;
      }

      private object GetPropValue(object src, string propName)
      {
         if (src.GetType().GetProperty(propName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public) != null)
            return src.GetType().GetProperty(propName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public).GetValue(src, null) ?? DBNull.Value;
         else
         {
            // A name without a dot that matches no property yields DBNull; only dotted names start
            // the nested search.
            if (propName.Contains('.'))
            {
               return GetSubPropValueByReflection(src, string.Empty, propName);
            }
            else
               return DBNull.Value;
         }
      }

      /// <summary>
      /// Searches depth-first through every non-simple property, building a lowercased dotted path
      /// as it goes down. For address.city it enters Address with the prefix address. and matches
      /// City there. A null source or no match returns DBNull, so a DBNull from one branch means
      /// the search goes on to the next.
      /// </summary>
      private object GetSubPropValueByReflection(object src, string namePrefix, string propName)
      {
         if (src != null)
         {
            foreach (var prop in FastReflection.Reflect(src.GetType()).Properties)
            {
               var propType = FastReflection.Unwrap(prop.PropertyType);
               if (!TypeAnalyzer.IsTypeSimple(propType) && prop.PropertyType.Properties.Any())
               {
                  if (namePrefix + prop.Name.ToLower() == propName && prop.GetValue(src) is IEnumerable)
                  {
                     Logger.Write(LoggingLevel.Warning, Syrilix_Soap_Provider_Texts.MultiOccurrenceFieldsSkipped, propName, propType.ToString());
                     continue; // multi-row sub-properties would require a row for each list item, so skip instead of checking deeper
                  }
                  object result = GetSubPropValueByReflection(prop.GetValue(src), namePrefix + prop.Name.ToLower() + ".", propName);
                  if (result == DBNull.Value)
                     continue;
                  else // got a match return result
                  {
                     return result;
                  }
               }
               else
               { 
                  if (namePrefix + prop.Name.ToLower() == propName)
                  {
                     return prop.GetValue(src) ?? DBNull.Value;
                  }
               }
            }
         }
         return DBNull.Value;
      }
   }
}
