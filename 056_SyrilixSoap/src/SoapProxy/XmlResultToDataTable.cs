/*
 * Converts an XML result, given as an XmlElement or as a string that passes
 * TypeAnalyzer.IsMinimallyValidXml, into a DataTable: the XML is loaded into a DataSet, which
 * infers its tables, one of them is picked, and its column names are replaced with aliases.
 */
using System;
using System.Data;
using System.Xml;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap.SoapProxy
{
    class XmlResultToDataTable : IObjectToDataTable
    {
        public bool CanHandle(object resultSet)
        {
            // Since && binds tighter than ||, this accepts an XmlElement whose runtime type name
            // starts with "Xml", or any string that passes the XML check.
            if (resultSet.GetType().Name.StartsWith("Xml") && resultSet is XmlElement || (resultSet is string && TypeAnalyzer.IsMinimallyValidXml((string) resultSet)))
                return true;

            return false;
        }

        public DataTable Handle(DataTable table, object resultSet, Aliaser aliaser)
        {
            var ds = new DataSet();

            var xmlDocument = new XmlDocument();
            var xmlEl = resultSet as XmlElement;
            var xmlStr = resultSet as string;
            if (xmlEl != null)
            {
                xmlDocument.LoadXml(xmlEl.OuterXml);
            }
            else if (xmlStr != null)
            {
                xmlDocument.LoadXml(xmlStr);
            }
            var xr = new XmlNodeReader(xmlDocument);
            ds.ReadXml(xr);

            // When the DataSet infers several tables, the second one is returned; when it infers
            // none, the table passed in is kept.
            if (ds.Tables.Count > 1)
            {
                table = ds.Tables[1];
            }
            else if (ds.Tables.Count == 1)
            {
                table = ds.Tables[0];
            }

            TranslateColumnNamesToAliases(ref table, aliaser);

            return table;
        }

        private void TranslateColumnNamesToAliases(ref DataTable table, Aliaser aliaser)
        {
            // The columns are copied to an array and read from that snapshot while the table's
            // columns are renamed.
            var columns = new DataColumn[table.Columns.Count];
            table.Columns.CopyTo(columns, 0);
            foreach (var result in columns)
            {
                var alias = aliaser.GetAlias(result.ColumnName);

                // Columns with a null or empty alias keep their name; renaming to a name another
                // column already has makes DataColumn throw a DuplicateNameException.
                if (!string.IsNullOrEmpty(alias))
                    table.Columns[result.ColumnName].ColumnName = alias;
            }
        }
    }
}
