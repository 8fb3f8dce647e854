/*
 * Runs a search with a new SearchResultHandler that is told whether the target table is a custom
 * API entity, and asks the server for pages of at most 5000 rows before the inherited
 * ExecuteSearch runs.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    internal class SearchCommand : SearchCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            this.handler = new SearchResultHandler();
            SqlParser sqlParser = (SqlParser)context.GetContextData("query");
            // The customAPIEntity flag comes from ListTablesCommand.AddTableRow; since true is the
            // fallback, a table without the flag counts as custom.
            TableInfo tableInfo = CommandHelper.GetTableInfo(context, sqlParser.GetStatement().GetTableName(), true);
            ((SearchResultHandler)handler).SetCustomApiEntity(Utils.ToBool(tableInfo.GetExtraInfo("customAPIEntity"), true));
            // "Prefer: odata.maxpagesize=5000" is the OData header for a preferred page size; it
            // is added to the connection before ExecuteSearch so that the search requests carry
            // it.
            HeaderItem header = ((HttpConnection)context.GetConnection()).AddHeader();
            header.Set("header:name", "Prefer");
            header.Set("header:value", "odata.maxpagesize=5000");

            ExecuteSearch(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
}
