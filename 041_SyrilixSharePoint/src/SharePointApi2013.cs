/*
 * API for server version 15.0 and above: the same as the pre-2013 API, except that Created and
 * Modified may be written.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointApi2013 : SharePointApiBefore2013
    {
        #region overrides

        public override bool CanWriteToCreatedAndModified
        {
            get { return true; }
        }

        public override System.Version MinVersion
        {
            get { return new System.Version(15, 0); }
        }

        #endregion
    }
}
