/*
 * Turns an enumerable result set into DataTable rows, one row per element, filling the columns the
 * table already has. Handle asks the aliaser for the name behind each column and reads that value
 * from the element, first as a direct property, then as a dotted path through nested objects;
 * missing or null values become DBNull.Value.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Syrilix.Soap.SoapProxy
{
    class MultiRowResultToDataTable : IObjectToDataTable
    {
        public bool CanHandle(object resultSet)
        {
            // Accepts only enumerable results that are not simple types, and rejects any type
            // whose name starts with "Xml".
            return resultSet.GetType().Name.StartsWith("Xml") != true && resultSet is System.Collections.IEnumerable &&
                !TypeAnalyzer.IsTypeSimple(resultSet.GetType());
        }

        public DataTable Handle(DataTable table, object resultSet, Data.ProviderBase.Aliaser aliaser)
        {
            foreach (var resultElement in (System.Collections.IEnumerable)resultSet)
            {
                var _tableRow = table.NewRow();
                foreach (DataColumn _tableCol in table.Columns)
                {
                    // The name is lowercased because the dotted-path search compares against
                    // lowercased property names.
                    _tableRow[_tableCol.ColumnName] = GetPropValue(resultElement, aliaser.GetName(_tableCol.ColumnName).ToLower());
                }
                table.Rows.Add(_tableRow);
            }

            return table;
        }

        private object GetPropValue(object src, string propName)
        {
            if (src.GetType().GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null)
            {
                // A null property value is stored as DBNull.Value, since that is how DataRow marks
                // an empty cell.
                return src.GetType().GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).GetValue(src, null) ?? DBNull.Value;
            }
            else if (propName.Contains('.'))
            {
                // A dotted path is tried only when no direct property has that name, and the
                // search starts with an empty prefix.
                return GetSubPropValueByReflection(src, string.Empty, propName);
            }

            return DBNull.Value;
        }

        /// <summary>
        /// This is a depth-first search for a dotted path. namePrefix holds the lowercased parent
        /// names, matching the lowercase propName. The first non-null match wins.
        /// </summary>
        private object GetSubPropValueByReflection(object src, string namePrefix, string propName)
        {
            if (src != null)
            {
                var _fieldsRead = Reflection.FastReflection.Reflect(src.GetType()).Properties;
                foreach (var _propInfo in _fieldsRead)
                {
                    var _propType = Reflection.FastReflection.Unwrap(_propInfo.PropertyType);
                    if (!TypeAnalyzer.IsTypeSimple(_propType) && _propInfo.PropertyType.Properties.Any())
                    {
                        // A collection found at the exact requested path is logged and skipped,
                        // and the search moves on to later properties.
                        if (namePrefix + _propInfo.Name.ToLower() == propName && _propInfo.GetValue(src) is System.Collections.IEnumerable)
                        {
                            Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Info, Syrilix_Soap_Provider_Texts.MultiOccurrenceFieldsSkipped, propName, _propType.ToString());
                            continue;
                        }

                        // For example, a request for "address.city" descends into Address with the
                        // prefix "address." and then matches its City property.
                        var _res = GetSubPropValueByReflection(_propInfo.GetValue(src), namePrefix + _propInfo.Name.ToLower() + ".", propName);
                        if (_res == DBNull.Value)
                        {
                            continue;
                        }

                        return _res;
                    }
                    else if (namePrefix + _propInfo.Name.ToLower() == propName)
                    {
                        return _propInfo.GetValue(src) ?? DBNull.Value;
                    }
                }
            }

            // Reached when src is null or nothing on this branch matches.
            return DBNull.Value;
        }
    }
}
