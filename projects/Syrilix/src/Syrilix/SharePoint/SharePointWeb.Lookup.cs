using System;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal partial class SharePointWeb
    {
        /// <summary>
        /// Finds the ID of the item in the lookup's target list (by id or title, on the lookup's web) whose
        /// lookup field holds the value; -1 when there is none.
        /// </summary>
        private int RetrieveLookupId(LookupIdentifier identifier)
        {
            var web = GetWebById(identifier.WebId);
            var list = identifier.ListId != Guid.Empty ? web.Lists.GetById(identifier.ListId) : web.Lists.GetByTitle(identifier.ListTitle);
            var query = new CamlQuery
            {
                ViewXml = "<View Scope=\"RecursiveAll\"><Query><Where><Eq><FieldRef Name=\"" + identifier.FieldName +
                          "\" /><Value Type=\"Text\"><![CDATA[" + identifier.LookupValue + "]]></Value></Eq></Where></Query></View>"
            };
            var items = list.GetItems(query);
            _context.LoadAndExecute(items);
            return GetLookupIdFromItems(identifier, items);
        }
    }
}
