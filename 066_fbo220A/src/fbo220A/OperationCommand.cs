/*
 * Adds nothing to OperationCommandBase; ProviderOptions registers it for the execute-operation
 * command key.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    internal class OperationCommand: OperationCommandBase
    {
    }
}
