/*
 * Lists the worksheets of one spreadsheet and emits one record per worksheet. Process first
 * settles the worksheets feed URL, then fetches it with version "3.0" and scans the FeedReader
 * elements the same way the spreadsheet list does. For each entry it sets the sheet name, id, list
 * and cells feed links, row and column counts, and the visualization and edit links.
 * RenameWorksheet runs this handler through uZ and reads its sheetname, editlink, rowcount and
 * colcount results under a ggl: prefix, so it relies on those output names.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;

namespace App.Sorting
{
    internal class ListWorksheets : SheetsServiceBase, IRequestHandler
    {
        // Fields
        public static  string ActionName = "sheetlistworksheets";

        // Methods
        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             string authorization = this.X(context, SheetsServiceBase.e);
             string feedLink = context.ES("feedlink");
             string id = context.ES("id");
             string name = context.ES("name");
            string url;
            // The URL source is chosen in order: feedlink as given, then id, then name resolved
            // through h; when none is given, the exception below reports it.
            if (!FeatureChecker.tG(feedLink))
            {
                url = feedLink;
            }
            else
            {
                if (!FeatureChecker.tG(id))
                {
                    // Only the part of id past its last '/' is used between "worksheets/" and
                    // "/private/full"; an id with no '/' gives LastIndexOf -1, so offset 0 is
                    // passed.
                    url = SheetsServiceBase.R + "worksheets/" + StringHelper.D(id, id.LastIndexOf("/") + 1) + "/private/full";
                }
                else
                {
                    if (!FeatureChecker.tG(name))
                    {
                        url = this.h(context, authorization);
                        if (FeatureChecker.tG(url))
                        {
                            throw ErrorFactory.h("ListWorksheetsException", "The specified spreadsheet or worksheet cannot be found.", new object[0]);
                        }
                    }
                    else
                    {
                        throw ErrorFactory.h("ListWorksheetsException", "The feed link, Id, or name must be specified.", new object[0]);
                    }
                }
            }

             string response = this.N(HttpMethods.Q, null, authorization, url, "3.0");
             FeedReader reader = new FeedReader(context, response);
             int entryIndex = 0;
            for (int element = 1; element <= reader.V(); element += 1)
            {
                if (reader.O(element - 1).ToLower().Equals("entry"))
                {
                    entryIndex += 1;
                     string title = reader.j("/feed/entry[" + entryIndex + "]/title", null);
                    // The input id is overwritten here; it is no longer needed once the URL is
                    // built, and each record gets the worksheet's own id.
                    id = reader.j("/feed/entry[" + entryIndex + "]/id", null);
                    context.uG("id", id);
                    // Here rss:guid is the entry id, whereas the spreadsheet list uses the
                    // alternate link.
                    context.uG("rss:guid", id);
                    context.uG("sheetname", title);
                    context.uG("listfeed", reader.j("/feed/entry[" + entryIndex + "]/content", "src"));
                    context.uG("cellsfeed", reader.j("/feed/entry[" + entryIndex + "]/link[@rel='http://schemas.google.com/spreadsheets/2006#cellsfeed']", "href"));
                    context.uG("updated", reader.j("/feed/entry[" + entryIndex + "]/updated", null));
                    context.uG("rowcount", reader.j("/feed/entry[" + entryIndex + "]/gs:rowCount", null));
                    context.uG("colcount", reader.j("/feed/entry[" + entryIndex + "]/gs:colCount", null));
                    context.uG("visapilink", reader.j("/feed/entry[" + entryIndex + "]/link[@rel='http://schemas.google.com/visualization/2008#visualizationApi']", "href"));
                    context.uG("editlink", reader.j("/feed/entry[" + entryIndex + "]/link[@rel='edit']", "href"));
                    context.ua("Google worksheet #" + entryIndex, title);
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
