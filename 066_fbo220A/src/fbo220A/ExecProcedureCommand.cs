/*
 * Runs a procedure call by passing the context and a new MetadataFactory to the inherited
 * ExecuteProcedure; GetHelp returns an empty string.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    #region pACK
    internal class ExecProcedureCommand : ExecProcedureCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteProcedure(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
