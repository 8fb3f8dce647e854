/*
 * Produces the OAuth authorization URL through the inherited flow, using a BusinessCentralOAuth in
 * "AuthURL" mode, which gets the delegated user scope unless the connection uses a client grant or
 * a service principal.
 */
using EvdeFen.Sql;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Xml.Serialization;namespace fbo220A {
    #region pACK
    internal class OAuthAuthorizationUrlCommand : AuthorizationUrlCommandBase, ICommand
    {
        public void Execute(IDataContext context)
        {
            GetOAuthAuthorizationURL(context, new BusinessCentralOAuth("AuthURL"));
        }

        public string GetHelp()
        {
            string result = "";
            return result;
        }
    }
    #endregion
}
