/*
 * Base page for layouts pages that work on one list named by a GUID query-string parameter. OnLoad
 * first rejects a request without that parameter with an SPException, then resolves the list and
 * hands it to PageTarget.
 */
namespace Syrilix.SharePoint.UI.Administration.Lists.ApplicationPages
{
    using System;
    using System.Web;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;
    using Microsoft.SharePoint.WebControls;

    public class ListPageBase : LayoutsPageBase
    {
        private SPList _list;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            CheckQueryString();

            // This causes the check to occur.
            base.PageTarget = this.List;
        }

        public static void CheckQueryString()
        {
            string[] lists = HttpContext.Current.Request.QueryString.GetValues(Constants.LIST);
            if (lists == null || lists.Length == 0)
            {
                throw new SPException(SPResource.GetString(Constants.INVALID_QUERYSTRING, new object[] { Constants.LIST }));
            }
        }

        protected SPList List
        {
            get
            {
                // Uses only the first value of the parameter; a malformed GUID makes the Guid
                // constructor throw here, and the list is cached in _list after the first lookup.
                return _list ?? (_list = this.Web.Lists.GetList(new Guid(this.Request.QueryString.GetValues(Constants.LIST)[0]), true));
            }
        }

        protected string ListEditPageLayoutsRelativeUrl
        {
            get
            {
                return Constants.URL_LISTEDIT + SPHttpUtility.UrlKeyValueEncode(List.ID);
            }
        }

    }
}
