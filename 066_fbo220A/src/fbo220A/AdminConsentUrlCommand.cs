/*
 * Runs the inherited OAuth flow with a BusinessCentralOAuth in "AdminAuthURL" mode, so the
 * requested scope is always the host's "/.default".
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A {
    internal class AdminConsentUrlCommand: AdminConsentCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteOAuthMethod(context, new BusinessCentralOAuth("AdminAuthURL"));
        }
    }
}
