/*
 * Lists a procedure's parameters by handing the context and a new MetadataFactory to the inherited
 * ExecuteListProcedureParams; GetHelp returns an empty string.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    internal class ListProcedureParamsCommand : ListProcedureParamsCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteListProcedureParams(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
}
