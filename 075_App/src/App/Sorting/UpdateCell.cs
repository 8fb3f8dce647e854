/*
 * Sets the value of one worksheet cell. After checking that col, row and value are given, Process
 * settles the cells feed URL and addresses the cell by appending R{row}C{col}. It builds the body
 * with h and sends it through g with If-Match "*" and version "3.0". A reply starting with "<?xml"
 * emits a success record, and anything else is thrown as GoogleApiException.
 */
using System.Data.CData.GoogleSearch;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace App.Sorting
{
    internal class UpdateCell : SheetsServiceBase, IRequestHandler
    {
        // Fields
        internal static  string ActionName = "sheetupdatecell";

        // Methods
        public  void Process(RequestContext context)
        {
            if (FeatureChecker.B())
            {
                FeatureChecker.kL(context, null);
            }
            ahm = context;
             string cellUrl = "";
             string column = context.ES("col");
             string row = context.ES("row");
             string value = context.ES("value");
            if (FeatureChecker.tG(column) || FeatureChecker.tG(row))
            {
                throw new GoogleApiException("Col and Row parameters must be specified");
            }
            // A value that is not given is refused, so this handler cannot send an empty value.
            if (FeatureChecker.tG(value))
            {
                throw ErrorFactory.h("UpdateCellException", "No value specified for row {0} and column {1}", row, column);
            }

             string authorization = this.X(context, SheetsServiceBase.e);
             string id = context.ES("id");
             string name = context.ES("name");
             string sheetName = FeatureChecker.gC(context.ES("sheetname"), "sheet1");
             string cellsFeed = context.ES("cellsfeed");
             string feedLink = context.ES("feedlink");
            // URL precedence: cellsfeed as given, then id with "/worksheets/" swapped for
            // "/cells/" plus "/private/full", then a lookup through D when sheetname comes with
            // name or feedlink.
            if (!FeatureChecker.tG(cellsFeed))
            {
                cellUrl = cellsFeed;
            }
            else
            {
                if (!FeatureChecker.tG(id))
                {
                    cellUrl = id.Replace("/worksheets/", "/cells/") + "/private/full";
                }
                else
                {
                    if (!(FeatureChecker.tG(sheetName) || (FeatureChecker.tG(name) && FeatureChecker.tG(feedLink))))
                    {
                        cellUrl = this.D(context, authorization);
                        if (FeatureChecker.tG(cellUrl))
                        {
                            throw ErrorFactory.h("UpdateCellException", "The specified spreadsheet or worksheet cannot be found.", new object[0]);
                        }
                    }
                    else
                    {
                        throw ErrorFactory.h("UpdateCellException", "You must specify (a) Id, (b) sheetname and name,  or (c) sheetname and feedlink.", new object[0]);
                    }
                }
            }

            // Row 3, column 2 turns ".../private/full" into ".../private/full/R3C2"; row and col
            // are inserted as given.
            cellUrl = cellUrl + "/R" + row + "C" + column;
             string body = this.h(cellUrl, column, row, value);
             string response = null;
            try
            {
                 HeaderCollection headers = new HeaderCollection();
                // If-Match "*" lets the write go ahead whatever the cell's current version is.
                headers.V("If-Match", "*");
                response = this.g(HttpMethods.l, body, authorization, cellUrl, headers, "3.0");
            }
            catch (GoogleSheetsException ex)
            {
                if (!FeatureChecker.tG(response))
                {
                    throw new GoogleApiException(response);
                }
                throw new GoogleApiException(ex);
            }

            // Success is judged only by the reply opening with "<?xml".
            if (response.StartsWith("<?xml"))
            {
                context.uG("success", "true");
                context.ua("Cell value at row " + row + ", column " + column + " changed to: " + value, null);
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
