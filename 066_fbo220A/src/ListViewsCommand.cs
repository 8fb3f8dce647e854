/*
 * Entry point for listing views: Execute hands the context and a new MetadataFactory to the
 * inherited ExecuteViews, which does all of the work.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;namespace fbo220A {
    #region pACK
    internal class ListViewsCommand : ListViewsCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteViews(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
