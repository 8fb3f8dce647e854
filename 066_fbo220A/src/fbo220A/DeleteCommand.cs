/*
 * Issues a delete through the inherited ExecuteDelete with a new MetadataFactory, and overrides
 * only how the request URL is chosen for the Company table.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    internal class DeleteCommand: DeleteCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteDelete(context, new MetadataFactory());
        }

        protected internal override string BuildRequestUrl(ObjectMap<string, ColumnInfo> columns, TableInfo tableInfo, double value, bool 
flag, ParameterSet request, string text)
        {
            string result;

            // Same rule as in UpdateCommand: without a Company connection property, a delete on
            // the Company table goes to the table's stored "other:TableHref" and not to the URL
            // the base would build.
            if (Utils.IsNullOrEmpty(dataConnection.GetConnectionProperty("Company")) && Utils.EqualsIgnoreCase(tableInfo.GetTableName(), "Company"))
            {
                result = tableInfo.GetExtraInfo("other:TableHref");
            }
            else
            {
                result = base.BuildRequestUrl(columns, tableInfo, value, flag, request, text);
            }

            return result;
        }
        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
}
