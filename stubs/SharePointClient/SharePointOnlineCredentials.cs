// Stand-in for Microsoft.SharePoint.Client.SharePointOnlineCredentials (sign-in to SharePoint Online), which cannot be had here.
using System;
using System.Security;

namespace Microsoft.SharePoint.Client
{
    public class SharePointOnlineCredentials
    {
        private readonly string _userName;

        public SharePointOnlineCredentials(string userName, SecureString password)
        {
            _userName = userName;
        }

        /// <summary>
        /// The sign-in runs against Microsoft's online service, which this stand-in does not reach.
        /// </summary>
        public string GetAuthenticationCookie(Uri url, bool alwaysThrowOnFailure)
        {
            throw new NotSupportedException("Signing in '" + _userName + "' to SharePoint Online at '" + url + "' is not available in this build.");
        }
    }
}
