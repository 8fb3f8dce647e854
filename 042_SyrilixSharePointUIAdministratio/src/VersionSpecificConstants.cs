/*
 * Provides fixed name strings and a composite format string whose two placeholders take the
 * leading URL part and the List query value of a list settings page.
 */
using System.Collections.Generic;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    internal static class VersionSpecificConstants
    {
        public static readonly string PRODUCTNAME_FULL = @"BDLC 2022";

        public static readonly string PRODUCTNAME_WSP = @"syrilix.businessdatalistconnector2022.wsp";


        public static readonly string URL_PAGE_LISTSETTINGS = @"{0}/_layouts/16/listedit.aspx?List={1}";
    }
}
