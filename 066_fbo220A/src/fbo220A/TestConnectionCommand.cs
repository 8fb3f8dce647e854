/*
 * Tests the connection by passing the context and a new MetadataFactory to the inherited
 * ExecuteTestConnection; GetHelp returns an empty string.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    #region pACK
    internal class TestConnectionCommand : TestConnectionCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteTestConnection(context, new MetadataFactory());
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
