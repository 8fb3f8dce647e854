/*
 * Turns a single result into exactly one row. It takes results whose type name does not start with
 * "Xml", that are not strings holding well-formed XML, and that are not non-simple enumerables. A
 * simple value goes into the first column. Otherwise public properties are copied into the columns
 * named by their aliases, recursing into non-null complex property values so that their simple
 * properties land in the same row.
 */
using System;
using System.Data;
using System.Collections;
using Syrilix.Diagnostics;

namespace Syrilix.Soap.SoapProxy
{
    class SimpleResultToDataTable : IObjectToDataTable
    {
        public bool CanHandle(object resultSet)
        {
            // A string that parses as an XML document is left to the XML handler even though
            // strings count as simple.
            if (resultSet.GetType().Name.StartsWith("Xml") ||
                resultSet is string && TypeAnalyzer.IsMinimallyValidXml((string)resultSet) ||
                resultSet is IEnumerable && !TypeAnalyzer.IsTypeSimple(resultSet.GetType()))
            {
                return false;
            }

            return true;
        }

        public DataTable Handle(DataTable table, object resultSet, Data.ProviderBase.Aliaser aliaser)
        {
            var _row = table.NewRow();
            if (TypeAnalyzer.IsTypeSimple(resultSet.GetType()))
            {
                // Writing by index assumes the table already has at least one column.
                _row[0] = resultSet;
            }
            else
            {
                AddColumnsToRow(_row, resultSet, aliaser, string.Empty);
            }

            table.Rows.Add(_row);
            return table;
        }

        private void AddColumnsToRow(DataRow row, object resultSet, Data.ProviderBase.Aliaser aliaser, string columnName)
        {
            if (!(resultSet is System.Collections.IEnumerable))
            {
                var _propInfos = resultSet.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo prop in _propInfos)
                {
                    string _colName = prop.Name;
                    Type _colType = prop.PropertyType;
                    var _colVal = prop.GetValue(resultSet, null);

                    // A property is used only when its alias is a column, so a complex property's
                    // children are reached only if the parent's alias is also a column.
                    if (row.Table.Columns.Contains(aliaser.GetAlias(_colName)))
                    {
                        if (TypeAnalyzer.IsTypeSimple(_colType))
                        {
                            if (_colVal == null)
                            {
                                _colVal = DBNull.Value;
                            }

                            row[aliaser.GetAlias(_colName)] = _colVal;
                        }
                        else if (_colVal != null)
                        {
                            // The parent property name is passed on only for the log message
                            // written when a nested value is a collection.
                            AddColumnsToRow(row, _colVal, aliaser, _colName);
                        }
                    }
                }
            }
            else
            {
                // Collections inside a single result are logged and skipped, since one row cannot
                // hold repeated values.
                Logger.Write(LoggingLevel.Info, Syrilix_Soap_Provider_Texts.MultiOccurrenceFieldsSkipped, columnName, resultSet.GetType());
            }
        }
    }
}
