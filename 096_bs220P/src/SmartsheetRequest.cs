/*
 * Turns parameter records into Smartsheet API calls for listing sheets, updating rows, copying
 * rows or sheets, creating and deleting sheets, and deleting or downloading attachments. Most
 * operations put url, requesttype, jsonpath and, where needed, postdata into a record, then pass
 * that record with a new ApiCallOperation and themselves as a third argument. The copy-sheet,
 * create-sheet and delete operations define Gh to mark a row Success True and call PK on the
 * context they saved in GF, so GF must run before Gh. The copy-rows and download operations drive
 * RequestSettings, HttpExchange and a reader directly, then set Success on the context themselves.
 */
using System;
using System.Linq;
using bs220P;
using System.IO;

namespace bs220P
{
    #region Metadata
    /// <summary>
    /// Returns all sheets (spreadsheets) the authenticated user can access.
    /// </summary>
    class TestConnectionOperation : SmartsheetOperationBase, eD
    {
        /// <summary>
        /// Builds a GET to the sheets path under the ddb prefix; jsonPath is left empty rather than
        /// pointing into /json/result as the other operations do.
        /// </summary>
        public void GF(OperationContext httpRequest)
        {
            I(httpRequest);
            m.tP("requesttype", "GET");
            m.tP("url", ddb + "sheets");
            m.tP("jsonPath", "");

            httpRequest.XN(new ApiCallOperation(), m);
        }

        /// <summary>
        /// GQ returns null here, as it does in every class in this file.
        /// </summary>
        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Aggregation
    /// <summary>
    /// Updates rows of the specified sheet with a PUT request and
    /// returns metadata about the affected rows.
    /// </summary>

    class UpdateOperation : SmartsheetOperationBase, eD, hD
    {
        /// <summary>
        /// u is true when the update carries a select. GF sets it and Gh reads it, so it must be
        /// assigned before any row reaches Gh.
        /// </summary>
        internal bool u = false;
        /// <summary>
        /// W gathers the rows Gh keeps while u is true; GF passes it to IM.B afterwards.
        /// </summary>
        internal Cgn<Record> W = new Cgn<Record>();

        public void GF(OperationContext httpRequest)
        {
            I(httpRequest);
            a(httpRequest);

            string url = ddb + dcy.n();

            u = dda.GetUpdate().GetSelect() != null;

            m.tP("url", url);
            m.tP("requesttype", "PUT");
            m.tP("jsonPath", "/json/result");
            m.tP("postdata", this.I(u, "update"));


            // The operation passes itself as the third argument, and its Gh depends on u and fills
            // W, which is why u is set above.
            dcx.et(new ApiCallOperation(), m, this);

            // With a select, the rows in W go to IM.B; otherwise U() runs and W is not used here.
            if (u)
            {
                IM.B(null, dcw.eu(), W);
            }
            else
            {
                U();
            }
        }

        public string GQ()
        {
            return null;

        }

        /// <summary>
        /// The Smartsheet API returns the row(s) in the Result. This method
        /// adds metadata (affectedRows, success) to the rows provided.
        /// </summary>
        /// <param name="row">The row to use as a container of the other values</param>
        public void Gh(Record row)
        {
            // R and v take the row's id for every row, whether or not u is set.
            R = "id";
            v = row.Pi("id");

            if (u)
            {
                // Add the parameters passed in as a row
                row.tP("Success", "true");
                // Each returned row counts as one affected row, so a PUT that returns three rows
                // adds three rows to W, each with @affectedrows 1.
                row.tP("@affectedrows", "1");
                W.Add(row);
            }
        }
    }
    #endregion

    #region Actions

    #region Copy Row

    class CopyRowsToAnotherSheetOperation : eD
    {

        /// <summary>
        /// Sends the row ids to the rows/copy endpoint in POST batches of at most 5000, adds up the
        /// count from each response and reports Success and AffectedRows on the context.
        /// </summary>
        public void GF(OperationContext httpRequest)
        {
            Record curParams = httpRequest.PP();
            string sourceSheetId = curParams.Pi("SheetId");
            string destinationSheetId = curParams.Pi("DestinationSheetId");
            string rowIdsFilePath = curParams.Pi("RowIdsFilePath");
            string include = curParams.Pi("Include");
            string ignoreRowsNotFound = curParams.Pi("IgnoreRowsNotFound");

            // The source of the ids depends on WK.hq applied to RowIdsFilePath: one branch takes
            // RowIds directly, the other passes the path to Mh.f.
            string rowIdsString;
            if (WK.hq(rowIdsFilePath))
            {
                // Take the raw value
                rowIdsString = curParams.Pi("RowIds");
            }
            else
            {
                // Read in the file
                rowIdsString = Mh.f(httpRequest, rowIdsFilePath, 2);
            }
            // The id text is split on commas. The check below throws when the split gives null, or
            // when either sheet id fails WK.hq.
            string[] rowIds = WK.jP(rowIdsString, ",");

            if (WK.hq(sourceSheetId) || rowIds == null || WK.hq(destinationSheetId))
            {
                throw new ProviderException("500", "You must specify all three (SheetId, RowIds or RowIdsFilePath, DestinationSheetId) parameters!");
            }

            // Should be a JSON string
            string result = null;

            // One RequestSettings and HttpExchange pair is reused for every batch, so the token
            // and content type are set only once, before the loop.
            RequestSettings http = new RequestSettings(curParams);
            HttpExchange writer = new HttpExchange(http);
            http.q("Bearer " + curParams.Pi("accesstoken"));
            http.Rp("application/json");

            // Append all relevant params at the end
            RtV<RequestParameter> allParams = new RtV<RequestParameter>();
            allParams.Add(new RequestParameter("sheetId", sourceSheetId));
            if (!WK.hq(include))
            {
                allParams.Add(new RequestParameter("include", include));
            }
            if (WK.hf("true", ignoreRowsNotFound))
            {
                allParams.Add(new RequestParameter("ignoreRowsNotFound", ignoreRowsNotFound));
            }
            // allParams holds sheetId plus include and ignoreRowsNotFound when their checks pass.
            // It is given to IM.qq twice, once with the template and once alone, and the two
            // results are joined.
            string url = IM.qq(allParams, "https://api.smartsheet.com/2.0/sheets/{sheetId}/rows/copy") + IM.qq(allParams);

            JsonBodyWriter jsonBody = new JsonBodyWriter();
            // curParam is both the next array index in the JSON body and the size of the current
            // batch; affected is the running total across batches.
            int curParam = 0;
            int affected = 0;
            for (int f = 0; f < rowIds.Length; f++)
            {
                string curId = WK.Fs(rowIds[f]);
                // Ids that fail the check are not written and do not advance curParam, so the
                // array indices in the body stay contiguous.
                if (!WK.hq(curId))
                {
                    jsonBody.Y("/json/rowIds[" + curParam + "]", curId);
                    curParam++;
                }

                // A batch goes out when it reaches 5000 ids or at the last input entry. For 12000
                // ids that means three posts, of 5000, 5000 and 2000 ids.
                if (curParam == 5000 || f == rowIds.Length - 1)
                {
                    // Execute the contents of the previous
                    try
                    {
                        // The destination is added to each batch body just before it is sent,
                        // after that batch's ids.
                        jsonBody.Y("/json/to/sheetId", destinationSheetId);
                        http.Yu(url);

                        // Write out the JSON with the current rowIds
                        writer.j(jsonBody.ToString());

                        // Send it
                        ExchangeSender stream = new ExchangeSender();
                        result = stream.q(writer, "POST");
                    }
                    catch (ProviderException ve)
                    {
                        // A ProviderException from the send is rethrown with code 500 and the text
                        // from WK.sO. The finally block still runs before it leaves the method.
                        throw new ProviderException("500", WK.sO(ve));
                    }
                    finally
                    {
                        // Close any streams
                        writer.O();
                        // Cleanup, counting and the reset of curParam run after every batch,
                        // whether the send succeeded or not.
                        jsonBody.u();

                        // Count the copied rows
                        if (!WK.hq(result))
                        {
                            // The response goes to RL with the options string shown, and the
                            // number L gives after h("/json/rowMappings") is added to affected.
                            RL currentRow = new RL();
                            currentRow.v("StringProcessingOptions=3");
                            currentRow.W(result);

                            currentRow.h("/json/rowMappings");

                            // Add the number of rows affected
                            affected += currentRow.L();
                        }

                        // Reset the position
                        curParam = 0;
                    }
                }
            }

            // Return metadata
            if (affected > 0)
            {
                // Any positive total reports True with the count; a total of zero reports False
                // and AffectedRows 0.
                httpRequest.Xh("Success", "True");
                httpRequest.Xh("AffectedRows", affected + "");
            }
            else
            {
                httpRequest.Xh("Success", "False");
                httpRequest.Xh("AffectedRows", "0");
            }

            httpRequest.PK();
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Copy Sheet

    class CopySheetOperation : eD, hD
    {
        /// <summary>
        /// Post stores the context here so that Gh, which receives only a row, can call PK on the
        /// same context.
        /// </summary>
        private OperationContext request;

        public void GF(OperationContext httpRequest)
        {
            // Post gets the action copy and the three names that must be present. Any other action
            // string leaves out newName, include and exclude.
            Post(httpRequest, "copy", "SheetId", "DestinationType", "NewName");
        }

        // Posts the sheet to sheets/{sheetId}/copy or /move with its destination (a copy with its new name and the
        // include/exclude parameters); DestinationId is required unless the destination is home.
        internal void Post(OperationContext httpRequest, string action, params string[] required)
        {
            request = httpRequest;
            Record curParams = httpRequest.Ph();
            WK.yw(httpRequest.PP(), curParams, false);
            // The required list is used as given when DestinationType passes WK.hf with home;
            // otherwise DestinationId is added. For a copy to a folder the checked names are
            // SheetId, DestinationType, NewName and DestinationId.
            foreach (string name in WK.hf(curParams.Pi("DestinationType"), "home") ? required : required.Concat(new[] { "DestinationId" }))
            {
                if (WK.hq(curParams.Pi(name)))
                {
                    // The first missing name stops the operation with a 500 from
                    // DriverMessageSource.g, and nothing is sent.
                    throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", name);
                }
            }
            // Only the exact string copy adds newName and the include and exclude query
            // parameters.
            bool copy = action == "copy";

            JsonBodyWriter body = new JsonBodyWriter();
            body.Y("/json/destinationType", curParams.Pi("DestinationType"), JsonBodyValueKind.k);
            if (!WK.hq(curParams.Pi("DestinationId")))
            {
                // destinationId is written with value kind M, while the text fields use k.
                body.Y("/json/destinationId", curParams.Pi("DestinationId"), JsonBodyValueKind.M);
            }
            if (copy)
            {
                body.Y("/json/newName", curParams.Pi("NewName"), JsonBodyValueKind.k);
            }

            RtV<RequestParameter> allParams = new RtV<RequestParameter>();
            allParams.Add(new RequestParameter("sheetId", curParams.Pi("SheetId")));
            // For any action other than copy the empty array makes this loop do nothing.
            foreach (string name in copy ? new[] { "include", "exclude" } : new string[0])
            {
                if (!WK.hq(curParams.Pi(name)))
                {
                    allParams.Add(new RequestParameter(name, curParams.Pi(name)));
                }
            }
            // For copy with include set, IM.qq gets the list and the template ending in
            // /sheets/{sheetId}/copy, and its result is joined with IM.qq on the list alone.
            string url = IM.qq(allParams, "https://api.smartsheet.com/2.0/sheets/{sheetId}/" + action) + IM.qq(allParams);
            curParams.tP("url", url);
            curParams.tP("requesttype", "POST");
            curParams.tP("jsonpath", "/json/result");
            curParams.tP("postdata", body.ToString());

            // The record goes out with a new ApiCallOperation and this operation as the third
            // argument; Gh relies on the request field set above.
            httpRequest.et(new ApiCallOperation(), curParams, this);
        }

        public void Gh(Record row)
        {
            row.tP("Success", "True");
            request.PK();
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Create Sheet (from JSON)

    class CreateSheetOperation : eD, hD
    {
        private JsonBodyWriter body;
        private OperationContext request;

        public void GF(OperationContext httpRequest)
        {
            request = httpRequest;
            Record curProps = httpRequest.Ph();
            WK.yw(httpRequest.PP(), curProps, false);

            body = new JsonBodyWriter();
            // The top-level name of the sheet is required
            string sheetName = curProps.Pi("SheetName");
            if (WK.hq(sheetName))
            {
                throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", "SheetName");
            }
            body.Y("/json/name", sheetName, JsonBodyValueKind.k);

            // Apply each column
            // Name (required), Type (required), PrimaryColumn (optional)
            for (int f = 0; f < curProps.PQ("ColumnName"); f++)
            {
                // PQ on ColumnName sets the loop count, and ColumnType and PrimaryColumn are read
                // at the same index. The second name, type and flag therefore all use f = 1 and
                // land in columns[1].
                string curName = curProps.tL("ColumnName", f);
                string curType = curProps.tL("ColumnType", f);
                bool curIsPrimary = WK.hB(curProps.tL("PrimaryColumn", f), false);

                // Title and type are each written only when their checks pass, but the column
                // index in the path is always f.
                if (!WK.hq(curName))
                {
                    body.Y("/json/columns[" + f + "]/title", curName, JsonBodyValueKind.k);
                }

                if (!WK.hq(curType))
                {
                    body.Y("/json/columns[" + f + "]/type", curType, JsonBodyValueKind.k);
                }

                if (curIsPrimary)
                {
                    // The primary flag is written with value kind q rather than k, and only when
                    // hB returns true.
                    body.Y("/json/columns[" + f + "]/primary", "true", JsonBodyValueKind.q);
                }
            }

            // The POST goes to the bare sheets endpoint, and the result is read from /json/result.
            string url = "https://api.smartsheet.com/2.0/sheets";
            curProps.tP("url", url);
            curProps.tP("requesttype", "POST");
            curProps.tP("jsonpath", "/json/result");
            curProps.tP("postdata", body.ToString());

            httpRequest.et(new ApiCallOperation(), curProps, this);
        }

        public void Gh(Record row)
        {
            row.tP("Success", "True");
            request.PK();
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Delete Attachment
    class DeleteAttachmentOperation : eD, hD
    {
        private OperationContext request;

        public void GF(OperationContext httpRequest)
        {
            request = httpRequest;
            Record curParams = httpRequest.Ph();
            WK.yw(httpRequest.PP(), curParams, false);

            // Extract both 
            string sheetId = curParams.Pi("SheetId");
            string attachmentId = curParams.Pi("AttachmentId");

            // The double negations come down to throwing when either id fails WK.hq, so both must
            // pass before the URL is built.
            if (!(!WK.hq(sheetId)) || !(!WK.hq(attachmentId)))
            {
                throw new ProviderException("500", "Please specify a sheetId and an attachmentId");
            }

            RtV<RequestParameter> temp = new RtV<RequestParameter>();
            temp.Add(new RequestParameter("sheetId", sheetId));
            temp.Add(new RequestParameter("attachmentId", attachmentId));
            // Both ids are given with the template to IM.qu. Unlike the copy operations, no second
            // call for query parameters is appended.
            string url = IM.qu(temp, "https://api.smartsheet.com/2.0/sheets/{sheetId}/attachments/{attachmentId}/");

            curParams.tP("url", url);
            curParams.tP("requesttype", "DELETE");
            // No postdata is set for this DELETE, and the response path is /json rather than
            // /json/result.
            curParams.tP("jsonpath", "/json");

            // Execute
            httpRequest.et(new ApiCallOperation(), curParams, this);
        }

        public void Gh(Record row)
        {
            row.tP("Success", "True");
            request.PK();
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Delete Sheet
    class DeleteSheetOperation : eD, hD
    {
        private OperationContext request;

        public void GF(OperationContext httpRequest)
        {
            request = httpRequest;
            Record curParams = httpRequest.Ph();
            WK.yw(httpRequest.PP(), curParams, false);

            string elementId = curParams.Pi("SheetId");

            // When SheetId fails the check, GF returns without a request and without throwing,
            // unlike the other operations here.
            if (!WK.hq(elementId))
            {

                // The id is joined onto the path directly, so SheetId 42 gives .../2.0/sheets/42.
                string url = "https://api.smartsheet.com/2.0/sheets/" + elementId;
                curParams.tP("url", url);
                curParams.tP("requesttype", "DELETE");
                curParams.tP("jsonpath", "/json");

                // Execute
                httpRequest.et(new ApiCallOperation(), curParams, this);
            }
        }
        public void Gh(Record row)
        {
            row.tP("Success", "True");
            request.PK();
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #region Download Attachment

    /// <summary>
    /// Downloads an Attachment to a local file.  If an AttachmentId and SheetId is not provided, or
    /// if Smartsheet return an error then the request is terminated.  After the attachment metadata is
    /// downloaded, the request is sent for the AttachmentUrl which is a temporary URL for downloading the full
    /// file contents.
    /// </summary>
    class DownloadAttachmentOperation : eD
    {
        /// <summary>
        /// Fetches the attachment metadata, takes the download URL and the name out of the JSON
        /// text by position, then fetches the content. The content is written to a file when a
        /// location is given and returned inline otherwise.
        /// </summary>
        public void GF(OperationContext httpRequest)
        {
            // Retrieve the accessToken
            Record curParams = httpRequest.PP();

            // Prepare the file download request
            RequestSettings http = new RequestSettings(curParams);
            HttpExchange writer = new HttpExchange(http);
            // reader serves both the metadata call and, after the second URL, the content returned
            // by N.
            Cs reader = new Cs();
            http.q("Bearer " + curParams.Pi("accesstoken"));
            http.Rp("application/json");

            string sheetId = httpRequest.Pt("sheetid");
            string attachmentId = httpRequest.Pt("attachmentid");

            // Not required
            string localPath = WK.ha(httpRequest.Pt("location"), "");

            // localPathCopy keeps the bare folder because localPath is later extended with
            // /fileName, and the timestamped branch needs the folder.
            string localPathCopy = localPath;
            string fileName = httpRequest.Pt("filename");
            // The overwrite choice comes from the parameter named override.
            string overwrite = httpRequest.Pt("override");

            bool enableFileStorage = false;

            // Only null ids throw here. The location parameter is optional and decides
            // enableFileStorage below.
            if (sheetId == null || attachmentId == null)
            {
                throw new ProviderException("500", "One of the required inputs (SheetId, AttachmentId) is missing.");
            }

            if (!WK.hq(localPathCopy))
            {
                enableFileStorage = true;
            }

            // URI for attachment metadata
            string attachmentURL = WK.jD("https://api.smartsheet.com/2.0/sheets/{0}/attachments/{1}",
                new String[] { sheetId, attachmentId });

            string jsonResult = "";
            string urlToDownload = "";

            try
            {
                http.Yu(attachmentURL);
                // Any exception from the metadata fetch, not only ProviderException, sets Success
                // False and becomes a 500.
                jsonResult = reader.l(writer);
            }
            catch (Exception)
            {
                httpRequest.Xh("Success", "False");
                throw new ProviderException("500", "Error while downloading file");
            }

            if (jsonResult.IndexOf("\"url\":") != -1 && jsonResult.IndexOf("\"attachmentType\"") != -1)
            {
                // For the text "url":"u1","attachmentType", "url": sits at 0, so the start is 7
                // (the u after the opening quote), and "attachmentType" sits at 11, so the end is
                // 9 (the closing quote).
                urlToDownload = Cxg.C(jsonResult, jsonResult.IndexOf("\"url\":") + 7, jsonResult.IndexOf("\"attachmentType\"") - 2);
                string attachmentName = "";

                if (jsonResult.IndexOf("\"name\"") != -1)
                {
                    // For the text "name":"a.pdf","url":, the start is 0 + 8 = 8 (the a), and
                    // "url" sits at 15, giving an end of 13 (the closing quote).
                    attachmentName = GetAttachmentFileName(Cxg.C(jsonResult, jsonResult.IndexOf("\"name\":") + 8, jsonResult.IndexOf("\"url\"") - 2));

                    if (WK.hq(fileName))
                    {
                        // Filename not specified, use the attachment name
                        fileName = attachmentName;
                    }
                    else
                    {
                        // Filename specified
                        // If it does not have any extensions, add the attachment extensions and create the filename.
                        if (!WK.z(fileName, ".", true))
                        {
                            string[] parts = WK.jS(attachmentName, '.');
                            fileName = fileName + "." + parts[parts.Length - 1];
                        }
                    }
                }

                // Form the complete path if file storage is being used
                // Path + AttachmentName
                localPath = localPath + "/" + fileName;

                // writer.O runs before the exchange is reused for the second URL, and q, which
                // received the Bearer value earlier, is now given an empty string.
                writer.O();
                http.q("");

                http.Yu(urlToDownload);

                // Download the file contents
                http.n(writer, "utf-8");

                if (enableFileStorage)
                {
                    // An existing file with override set to false is written to the path WK.R
                    // builds from the file name and the folder; every other case writes to
                    // folder/fileName.
                    if (WK.hf(overwrite, "false") && WK.x(localPath))
                    {
                        try
                        {
                            // Timestamp the attachment
                            Mh.V(httpRequest, reader.N(), WK.R(fileName, localPathCopy), 2, true);
                        }
                        catch (IOException e)
                        {
                            // An IOException from that write becomes a 500 with the WK.sO text;
                            // the other write path has no such catch.
                            throw new ProviderException("500", WK.sO(e));
                        }
                    }
                    else
                    {
                        Mh.V(httpRequest, reader.N(), localPath, 2, true);
                    }
                }
                else
                {
                    // Return the contents inline
                    httpRequest.Xh("Content", WK.Fa(reader.N()));
                }

                writer.O();

                // Return the row with success = true
                httpRequest.Xh("URL", urlToDownload);
                // URL and Success are set only after the content has been written or attached.
                httpRequest.Xh("Success", "true");

                // Return the response
                httpRequest.PK();
            }
            else
            {
                // This branch runs when either key is missing from the metadata JSON.
                throw new ProviderException("500", "URL to download the file could not be retrieved");
            }
        }

        // Returns the last segment of the attachment name so it names a file within the target folder
        private static string GetAttachmentFileName(string name)
        {
            // Both separator kinds are checked and the later one wins, so a/b\c.pdf gives c.pdf.
            // With neither separator the index is -1 and the whole name is kept.
            int index = Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\'));
            string result = index == -1 ? name : name.Substring(index + 1);
            // . and .. are rejected because they name folders rather than files. A name that ends
            // in a separator yields an empty string, which is returned as it is.
            if (result == "." || result == "..")
            {
                throw new ProviderException("500", "The attachment name [" + name + "] is not a valid file name.");
            }
            return result;
        }

        public string GQ()
        {
            return null;
        }
    }
    #endregion

    #endregion
}
