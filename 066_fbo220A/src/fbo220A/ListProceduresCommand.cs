/*
 * Lists procedures by handing the context and a new MetadataFactory to the inherited
 * ExecuteProcedures; GetHelp returns an empty string.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    #region pACK
    internal class ListProceduresCommand : ListProceduresCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteProcedures(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
