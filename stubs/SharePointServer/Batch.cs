// Stand-in for SPWeb.ProcessBatchData of Microsoft.SharePoint: runs the Save/Delete methods of a CAML batch on the in-memory lists.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    internal static class BatchProcessor
    {
        private const string FieldPrefix = "urn:schemas-microsoft-com:office:office#";

        internal static string Process(SPWeb web, string batchXml)
        {
            var batch = XElement.Parse(batchXml.Replace("<ows:Batch", "<Batch").Replace("</ows:Batch>", "</Batch>"));
            bool stopOnError = string.Equals((string)batch.Attribute("OnError"), "Return", StringComparison.OrdinalIgnoreCase);
            var results = new StringBuilder("<Results>");
            foreach (var method in batch.Elements("Method"))
            {
                string id = (string)method.Attribute("ID");
                try
                {
                    var list = web.Lists[new Guid(method.Element("SetList").Value.Trim())];
                    string itemId = SetVar(method, "ID");
                    string command = SetVar(method, "Cmd");
                    SPListItem item;
                    if (string.Equals(command, "Delete", StringComparison.OrdinalIgnoreCase))
                    {
                        item = list.GetItemById(int.Parse(itemId, CultureInfo.InvariantCulture));
                        item.Delete();
                    }
                    else if (string.Equals(command, "Save", StringComparison.OrdinalIgnoreCase))
                    {
                        item = string.Equals(itemId, "New", StringComparison.OrdinalIgnoreCase) ? list.AddItem() : list.GetItemById(int.Parse(itemId, CultureInfo.InvariantCulture));
                        foreach (var setVar in method.Elements("SetVar").Where(v => ((string)v.Attribute("Name")).StartsWith(FieldPrefix, StringComparison.Ordinal)))
                        {
                            var field = list.Fields.GetFieldByInternalName(((string)setVar.Attribute("Name")).Substring(FieldPrefix.Length));
                            item[field.InternalName] = Convert(field, setVar.Value);
                        }
                        item.Update();
                    }
                    else
                    {
                        throw new SPException("Unknown batch command '" + command + "'.");
                    }
                    results.AppendFormat("<Result ID=\"{0}\" Code=\"0\"><ID>{1}</ID></Result>", Escape(id), item.ID);
                }
                catch (Exception ex)
                {
                    // Every failure reports the same code in this stub, while SharePoint sets the
                    // code by the kind of error.
                    results.AppendFormat("<Result ID=\"{0}\" Code=\"-2130575306\"><ErrorText>{1}</ErrorText></Result>", Escape(id), Escape(ex.Message));
                    if (stopOnError) break;
                }
            }
            return results.Append("</Results>").ToString();
        }

        private static string SetVar(XElement method, string name) =>
            method.Elements("SetVar").FirstOrDefault(v => (string)v.Attribute("Name") == name)?.Value;

        private static string Escape(string text) => new XText(text ?? string.Empty).ToString().Replace("\"", "&quot;");

        /// <summary>Batch values arrive as text in invariant form; they are stored typed as the field's kind.</summary>
        private static object Convert(SPField field, string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            switch (field.Type)
            {
                case SPFieldType.Number:
                case SPFieldType.Currency:
                    return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                case SPFieldType.Integer:
                case SPFieldType.Counter:
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case SPFieldType.Boolean:
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                case SPFieldType.DateTime:
                    return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default:
                    return value;
            }
        }
    }
}
