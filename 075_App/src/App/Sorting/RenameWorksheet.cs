/*
 * Renames a worksheet that is found by its current name. Process settles the worksheets feed URL
 * in the same feedlink, id, name order as the worksheet list. It then runs ListWorksheets through
 * uZ on a copy of the inputs and takes the first worksheet whose sheet name equals oldName. That
 * sheet's edit link, row count and column count, with newName, go into the body built by Y, which
 * is sent with If-Match "*" and version "3.0". A reply starting with "<?xml" counts as success,
 * and any other reply is thrown.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace App.Sorting
{
    internal class RenameWorksheet : SheetsServiceBase, IRequestHandler
    {
        // Fields
        public static  string ActionName = "sheetrenameworksheet";

        // Methods
        public  string GetDescription()
        {
             return "";
        }

        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             string authorization = this.X(context, SheetsServiceBase.e);
             string url = "";
             string feedLink = context.ES("feedlink");
             string id = context.ES("id");
             string name = context.ES("name");
            if (!FeatureChecker.tG(feedLink))
            {
                url = feedLink;
            }
            else
            {
                if (!FeatureChecker.tG(id))
                {
                    url = SheetsServiceBase.R + "worksheets/" + StringHelper.D(id, id.LastIndexOf("/") + 1) + "/private/full";
                }
                else
                {
                    if (!FeatureChecker.tG(name))
                    {
                        url = this.h(context, authorization);
                        if (FeatureChecker.tG(url))
                        {
                            throw ErrorFactory.h("RenameWorksheetException", "The specified spreadsheet or worksheet cannot be found.", new object[0]);
                        }
                    }
                    else
                    {
                        throw ErrorFactory.h("RenameWorksheetException", "The feed link, Id, or name must be specified.", new object[0]);
                    }
                }
            }

             // Every request input is copied into a fresh entry so that ListWorksheets sees the
             // same values.
             FeedEntry input = context.ER();
             string[] keys = context.EW().EZ();
            for (int index = 0; index < keys.Length; index = index + 1)
            {
                 string key = keys[index];
                input.vJ(key, context.ES(key));
            }

            // feedlink is overwritten with the resolved URL, so ListWorksheets takes its first
            // branch and does no second name lookup.
            input.vJ("feedlink", url);
             string editLink = "";
             string rowCount = "";
             string colCount = "";
             // oldName is checked only after URL resolution, so a name lookup may already have
             // been sent by the time it turns out to be absent.
             string oldName = context.ES("oldName");
            if (FeatureChecker.tG(oldName))
            {
                throw new GoogleApiException("OldName parameter must be specified");
            }

             // context must actually be a SpreadsheetService, or the cast throws
             // InvalidCastException.
             FeedEntry[] worksheets = ((SpreadsheetService)context).uZ(new ListWorksheets(), input);
             FeedEntry[] candidates = worksheets;
            for (int position = 0; position < candidates.Length; position = position + 1)
            {
                 FeedEntry sheet = candidates[position];
                // string.Equals is ordinal and case-sensitive, so "Sheet1" does not match
                // "sheet1"; the first match wins.
                if (sheet.EG("ggl:sheetname").Equals(oldName))
                {
                    editLink = sheet.EG("ggl:editlink");
                    rowCount = sheet.EG("ggl:rowcount");
                    colCount = sheet.EG("ggl:colcount");
                    break;
                }
            }

            if (FeatureChecker.tG(editLink))
            {
                throw ErrorFactory.h("RenameWorksheetException", "Sheet cannot be renamed: No sheet with name {0} can be found.", oldName);
            }

            input.vJ("sheetname", oldName);
             string newName = context.ES("newName");
            if (FeatureChecker.tG(newName))
            {
                throw new GoogleApiException("NewName parameter must be specified");
            }

             string body = this.Y(newName, rowCount, colCount);
             HeaderCollection headers = new HeaderCollection();
            // If-Match "*" matches any current version of the entry, so the update is not refused
            // over a stale ETag.
            headers.V("If-Match", "*");
             string response = this.g(HttpMethods.l, body, authorization, editLink, headers, "3.0");
            if (response.StartsWith("<?xml"))
            {
                 FeedReader reader = new FeedReader(context, response);
                context.uG("success", "true");
                context.ua("Worksheet renamed.", null);
            }
            else
            {
                throw new GoogleApiException(response);
            }
        }
    }
}
