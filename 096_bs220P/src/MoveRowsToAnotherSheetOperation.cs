using System;
using EvdeFen.Data;

namespace bs220P
{
    internal class MoveRowsToAnotherSheetOperation : eD
    {
        /// <summary>
        /// Execute a query that moves the specified rows from the specified sheet to the destination sheet.
        /// </summary>
        /// <param name="c">The connection object</param>
        public void GF(OperationContext c)
        {
            Record props = c.PP(); // request properties
            String si = props.Pi("SheetId"); // SheetId
            String dsi = props.Pi("DestinationSheetId"); // DestinationSheetId
            String rifp = props.Pi("RowIdsFilePath"), i = props.Pi("Include"), inf = props.Pi("IgnoreRowsNotFound");    // rows
            // RowIdsFilePath takes priority; when it is empty the inline RowIds list is split on
            // commas.
            String[] rowIds = WK.hq(rifp) ? WK.jP(props.Pi("RowIds"), ",") : WK.jP(Mh.f(c, rifp, 2), ",");
            if (WK.hq(si) || rowIds == null || WK.hq(dsi)) throw new ProviderException("500", "You must specify all three (SheetId, RowIds or RowIdsFilePath, DestinationSheetId) parameters!");
            // specify the XHR
            String data = null;
            RequestSettings hr = new RequestSettings(props);
            HttpExchange xhr = new HttpExchange(hr);
            hr.q("Bearer " + props.Pi("accesstoken"));
            hr.Rp("application/json");
            // Generate the request url
            RtV<RequestParameter> parameters = new RtV<RequestParameter>();
            parameters.Add(new RequestParameter("sheetId", si));
            if (!WK.hq(i)) { parameters.Add(new RequestParameter("include", i)); }
            // The flag is sent only when "true", so "false" or any other value leaves the server
            // default.
            if (WK.hf("true", inf)) { parameters.Add(new RequestParameter("ignoreRowsNotFound", inf)); } // already a "true"/"false" string
            //Generate Request URL
            string uri = "https://api.smartsheet.com/2.0/sheets/{sheetId}/rows/move";
            if (parameters != null)
            {
                uri = IM.qq(parameters, "https://api.smartsheet.com/2.0/sheets/{sheetId}/rows/move") + IM.qq(parameters);
            }
            JsonBodyWriter body = new JsonBodyWriter();
            int affected = 0, batchCount = 0, index = 0;
            //while we have something to update we loop, sending batches of at most 5000 rows
            while (index < rowIds.Length)
            {
                String rowId = WK.Fs(rowIds[index]);
                // Blank ids are skipped and never advance batchCount, so array indexes stay dense.
                if (!WK.hq(rowId)) { body.Y("/json/rowIds[" + batchCount + "]", rowId); ++batchCount; }
                //if we reach batch count, or our list is exhausted
                if (batchCount == 5000 || index == (rowIds.Length - 1))
                {
                    try
                    {
                        body.Y("/json/to/sheetId", dsi);
                        hr.Yu(uri);
                        xhr.j(body.ToString());
                        data = new ExchangeSender().q(xhr, "POST");
                    }
                    catch (ProviderException e) { throw new ProviderException("500", WK.sO(e)); }
                    finally
                    {
                        // body.u and the batchCount reset run even on failure so the next batch
                        // starts empty.
                        xhr.O(); body.u();
                        if (!WK.hq(data))
                        {
                            RL reader = new RL();
                            reader.v("StringProcessingOptions=3"); reader.W(data);
                            reader.h("/json/rowMappings");
                            // The affected count adds up the row mappings returned by each batch.
                            affected += reader.L();
                        }//We should get back a list of row mappings
                        batchCount = 0;
                    }
                }
                ++index;
            }

            // Success means at least one row was reported moved, not that every id was found.
            if (affected > 0) { c.Xh("Success", "True"); c.Xh("AffectedRows", "" + affected); }
            else { c.Xh("Success", "False"); c.Xh("AffectedRows", "0"); }
            c.PK();
        }
        /// <summary>
        /// Getter for NextState property.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GQ() { return null; }
    }
}
