/*
 * Lists the spreadsheets visible to the caller's authorization and emits one output record per
 * feed entry. Process builds the authorization with X, requests R + "spreadsheets/private/full"
 * with version "3.0", wraps the reply in a FeedReader and walks its elements by position. Each
 * element named "entry" (in any case) is read through XPath queries that use a running 1-based
 * entry index. Its fields are set on the context with uG, and ua then emits the record.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;

namespace App.Sorting
{
    internal class ListSpreadsheets : SheetsServiceBase, IRequestHandler
    {
        // Fields
        public static  string ActionName = "sheetlistspreadsheets";

        // Methods
        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             string authorization = this.X(context, SheetsServiceBase.e);
             string feedUrl = SheetsServiceBase.R + "spreadsheets/private/full";
             string response = this.N(HttpMethods.Q, null, authorization, feedUrl, "3.0");
             FeedReader reader = new FeedReader(context, response);
             // Counts only entry elements, so other elements before or between them do not shift
             // the XPath index; if elements 3 and 5 are the only entries, they are read as
             // entry[1] and entry[2].
             int entryIndex = 0;
             string entryPath = "/feed/entry";
            // The loop variable runs from 1 to V() while O is given element - 1, so positions 0
            // through V() - 1 are inspected.
            for (int element = 1; element <= reader.V(); element += 1)
            {
                if (reader.O(element - 1).ToLower().Equals("entry"))
                {
                    entryIndex += 1;
                     string title = reader.j(entryPath + "[" + entryIndex + "]/title", null);
                     string link = reader.j(entryPath + "[" + entryIndex + "]/link[@rel='alternate']", "href");
                     string id = reader.j(entryPath + "[" + entryIndex + "]/id", null);
                    context.uG("rss:link", link);
                    // The alternate link serves as rss:link, rss:guid and weblink alike.
                    context.uG("rss:guid", link);
                    context.uG("weblink", link);
                    context.uG("author_name", reader.j(entryPath + "[" + entryIndex + "]/author/name", null));
                    context.uG("author_email", reader.j(entryPath + "[" + entryIndex + "]/author/email", null));
                    context.uG("id", id);
                    context.uG("feedlink", reader.j(entryPath + "[" + entryIndex + "]/content", "src"));
                    context.uG("name", title);
                    context.uG("updated", reader.j(entryPath + "[" + entryIndex + "]/updated", null));
                    context.ua("Google spreadsheet " + title, null);
                }
                reader.j("//");
            }
        }

        public  string GetDescription()
        {
             return "";
        }
    }
}
