/*
 * Obtains an OAuth access token through the inherited ExecuteOAuthMethod, using a
 * BusinessCentralOAuth in "AccessToken" mode, which the scope choice treats like any non-admin
 * mode.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace fbo220A { 
    #region pACK
    internal class OAuthAccessTokenCommand : AccessTokenCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            ExecuteOAuthMethod(context, new BusinessCentralOAuth("AccessToken"));
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
