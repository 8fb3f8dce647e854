/*
 * Writes several cells in one batch request. col, row and value are read as parallel lists: entry
 * i of each forms one cell, and the largest row number is tracked along the way. After the cells
 * feed URL is settled as in UpdateCell, the worksheet may first be grown to reach that row. The
 * cell list is then posted to the URL plus "/batch". Each entry of the reply is emitted as a
 * record, and an entry whose title StringHelper.N matches against "error" stops processing with an
 * exception.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace App.Sorting
{
    internal class UpdateMultiCells : SheetsServiceBase, IRequestHandler
    {
        // Fields
        internal static  string ActionName = "sheetupdatemulticells";

        // Methods
        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             int colCount = context.Ev("col");
             int rowCount = context.Ev("row");
             int valueCount = context.Ev("value");
            // Counts come from Ev. value only needs a nonzero count; it is read at the same
            // indexes as col and row and passed through gC with "".
            if ((colCount == 0) || (rowCount == 0) || (valueCount == 0))
            {
                throw new GoogleApiException("The 'col', 'row' and 'value' must be specified.");
            }
            // Cells are paired by index, so the col and row lists must be the same length.
            if (colCount != rowCount)
            {
                throw new GoogleApiException("The 'col' count doesn't equal to 'row' count.");
            }

             ParameterList cells = new ParameterList();
             int maxRow = 0;
             int index = 0;
            while (index < colCount)
            {
                 HeaderCollection cell = new HeaderCollection();
                cell.V("col", context.ui("col", index));
                cell.V("row", context.ui("row", index));
                cell.V("value", FeatureChecker.gC(context.ui("value", index), ""));
                cells.Add(cell);
                // Row text goes through FeatureChecker.L with 0 as the second argument; for rows
                // "3", "12" and "7", maxRow ends at 12.
                if (maxRow < FeatureChecker.L(context.ui("row", index), 0))
                {
                    maxRow = FeatureChecker.L(context.ui("row", index), 0);
                }
                index += 1;
            }

             string authorization = this.X(context, SheetsServiceBase.e);
             string cellsUrl = "";
             string id = context.ES("id");
             string name = context.ES("name");
             string sheetName = FeatureChecker.gC(context.ES("sheetname"), "sheet1");
             string cellsFeed = context.ES("cellsfeed");
             string feedLink = context.ES("feedlink");
            // URL precedence matches UpdateCell: cellsfeed first, then id rewritten to its /cells/
            // form, then the D lookup.
            if (!FeatureChecker.tG(cellsFeed))
            {
                cellsUrl = cellsFeed;
            }
            else
            {
                if (!FeatureChecker.tG(id))
                {
                    cellsUrl = id.Replace("/worksheets/", "/cells/") + "/private/full";
                }
                else
                {
                    if (!(FeatureChecker.tG(sheetName) || (FeatureChecker.tG(name) && FeatureChecker.tG(feedLink))))
                    {
                        cellsUrl = this.D(context, authorization);
                        if (FeatureChecker.tG(cellsUrl))
                        {
                            throw new GoogleApiException("Specified spreadsheet or worksheet was not found. Please check the spreadsheet name and worksheet name, then try this again.");
                        }
                    }
                    else
                    {
                        throw ErrorFactory.h("UpdateMultiCellsException", "You must specify (a) Id, (b) sheetname and name,  or (c) sheetname and feedlink.", new object[0]);
                    }
                }
            }

            // Resizing runs only when p, K and ctk are all non-null and maxRow is larger than L(p,
            // 0). With maxRow 12 against 10, the body that Y builds from sheetName, tN(12) and K
            // is sent to ctk.
            if ((this.p != null) && (this.K != null) && (this.ctk != null) && (maxRow > FeatureChecker.L(this.p, 0)))
            {
                try
                {
                     string resizeBody = this.Y(sheetName, FeatureChecker.tN(maxRow), this.K);
                     HeaderCollection resizeHeaders = new HeaderCollection();
                    resizeHeaders.V("If-Match", "*");
                     string resizeResponse = this.g(HttpMethods.l, resizeBody, authorization, this.ctk, resizeHeaders, "3.0");
                }
                catch (System.Exception)
                {
                    throw new GoogleSheetsException("SheetUpdateMultiCells", "Unable to resize the worksheet to insert new rows.");
                }
            }

             string batchBody = this.V(cellsUrl, cells);
             // The batch goes to the cells URL plus "/batch" and is sent through m, without the
             // version argument used elsewhere.
             string batchUrl = cellsUrl + "/batch";
             string response = "";
            try
            {
                 HeaderCollection batchHeaders = new HeaderCollection();
                batchHeaders.V("If-Match", "*");
                response = this.m(HttpMethods.E, batchBody, authorization, batchUrl, batchHeaders);
            }
            catch (GoogleSheetsException ex)
            {
                if (!FeatureChecker.tG(response))
                {
                    throw new GoogleApiException(response);
                }
                else
                {
                    throw new GoogleApiException(ex);
                }
            }

            if (response.StartsWith("<?xml"))
            {
                 FeedReader reader = new FeedReader(context, response);
                 int entryIndex = 0;
                // This loop is 0-based and passes element straight to O, so it inspects the same
                // positions as the 1-based loops in the list handlers.
                for (int element = 0; element < reader.V(); element += 1)
                {
                    if (reader.O(element).ToLower().Equals("entry"))
                    {
                        entryIndex += 1;
                        context.uG("id", reader.j("/feed/entry[" + entryIndex + "]/id", null));
                        context.uG("updated", reader.j("/feed/entry[" + entryIndex + "]/updated", null));
                         string title = reader.j("/feed/entry[" + entryIndex + "]/title", null);
                        context.uG("title", title);
                        context.uG("content", reader.j("/feed/entry[" + entryIndex + "]/content", null));
                        context.uG("batchid", reader.j("/feed/entry[" + entryIndex + "]/batch:id", null));
                         string reason = reader.j("/feed/entry[" + entryIndex + "]/batch:status", "reason");
                        context.uG("batchreason", reason);
                        context.uG("batchtype", reader.j("/feed/entry[" + entryIndex + "]/batch:operation", "type"));
                        context.uG("batchinterrupted", reader.j("/feed/entry[" + entryIndex + "]/batch:interrupted", "reason"));
                        // row and col are read as attributes of the entry's gs:cell element
                        // through reader.m.
                        context.uG("row", reader.m("/feed/entry[" + entryIndex + "]/gs:cell", "row", null));
                        context.uG("col", reader.m("/feed/entry[" + entryIndex + "]/gs:cell", "col", null));
                        context.ua("Update " + reader.j("/feed/entry[" + entryIndex + "]/batch:id", null), null);
                        // The error check comes after ua, so the failing entry and every entry
                        // before it have already been emitted when the exception is thrown; later
                        // entries are not.
                        if (StringHelper.N(title, "error"))
                        {
                            throw new GoogleSheetsException("googlesheetsupdate", "Unable to update one of the cells in the row. Error: " + reason);
                        }
                    }
                    reader.j("//");
                }
            }
            else
            {
                throw new GoogleApiException(response);
            }
        }

        public  string GetDescription()
        {
             return "";
        }
    }
}
