/*
 * Converts an XML web method result into a DataTable by letting a DataSet infer tables from it,
 * then renames the columns through an Aliaser.
 */
using System.Data;
using System.Linq;
using System.Xml;

namespace Syrilix.Soap.SoapProxy
{
  internal class XmlResultToDataTable : IObjectToDataTable
  {
    #region IObjectToDataTable Members

    public bool CanHandle(object resultSet)
    {
      // Accepted are XmlElement results and strings that pass the minimal XML check.
      if ((resultSet.GetType().Name.StartsWith("Xml") && resultSet is XmlElement)
        || (resultSet is string && TypeAnalyzer.IsMinimallyValidXml((string)resultSet)))
      {
        return true;
      }
      return false;
    }

    public DataTable Handle(DataTable table, object resultSet, Data.ProviderBase.Aliaser aliaser)
    {
      var dtSet = new DataSet();
      var xmlDoc = new XmlDocument();
      var xmlEle = resultSet as XmlElement;
      var xmlStr = resultSet as string;
      if (xmlEle != null)
      {
        xmlDoc.LoadXml(xmlEle.OuterXml);
      }
      else if (xmlStr != null)
      {
        xmlDoc.LoadXml(xmlStr);
      }

      var reader = new XmlNodeReader(xmlDoc);

      dtSet.ReadXml(reader);
      // With several inferred tables the second is used, otherwise the only one; if none were
      // inferred, the schema table passed in is returned.
      if (dtSet.Tables.Count > 1)
      {
        table = dtSet.Tables[1];
        
      }
      else if (dtSet.Tables.Count == 1)
      {
        table = dtSet.Tables[0];
      }

      TranslateColumnNamesToAliases(ref table, aliaser);

      return table;
    }

    private void TranslateColumnNamesToAliases(ref DataTable table, Data.ProviderBase.Aliaser aliaser)
    {
      DataColumn[] columnArray = new DataColumn[table.Columns.Count];
      table.Columns.CopyTo(columnArray, 0);

      // Only columns whose alias is non-empty are renamed.
      foreach (DataColumn column in columnArray.Where(x => !string.IsNullOrEmpty(aliaser.GetAlias(x.ColumnName))))
        table.Columns[column.ColumnName].ColumnName = aliaser.GetAlias(column.ColumnName);
    }
    #endregion
  }
}
