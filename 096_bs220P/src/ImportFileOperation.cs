/*
 * Imports a local CSV or XLSX file as a new sheet through the sheets/import endpoint. The file
 * extension chooses the content type sent with the request, and an optional FolderId or
 * WorkspaceId chooses the base URL; giving both is rejected. The JSON reply is read with RL. Only
 * when its message is SUCCESS are the new sheet's Id, Name, AccessLevel and Permalink written to
 * the output; any other message throws a 500 error.
 */
using System;
using EvdeFen.Data;

namespace bs220P
{
    internal class ImportFileOperation : eD
    {
        public void GF(OperationContext c)
        {
            Record props = c.PP();
            String cfn = props.Pi("FileName"); // FileName
            String ext = WK.l(cfn);
            bool ev_csv = WK.hf(ext, ".csv"), ev_xlsx = WK.hf(ext, ".xlsx");
            String crn = props.Pi("SheetName"), hri = props.Pi("HeaderRowIndex"),  // SheetName, HeaderRowIndex
                pci = props.Pi("PrimaryColumnIndex"), fi = props.Pi("FolderId"),    // PrimaryColumnIndex, FolderId
                wi = props.Pi("WorkspaceId");                                      // WorkspaceId
            // These flags are used only for the check that FolderId and WorkspaceId are not both
            // given; the parameters below test each property again.
            bool fip = !WK.hq(fi), wip = !WK.hq(wi);
            if (!ev_csv && !ev_xlsx) throw new ProviderException("500", "Please specify a CSV or XLSX file");
            if (fip && wip) throw new ProviderException("500", "Please specify only one of the two: FolderId, WorkspaceId");
            String data = null;
            // specify the XHR
            RequestSettings hr = new RequestSettings(props);
            HttpExchange xhr = new HttpExchange(hr);
            // The token is read straight from the properties, and no empty check is made here.
            hr.q("Bearer " + props.Pi("accesstoken"));
            hr.T("Content-Disposition", "attachment");
            if (ev_csv) hr.Rp("text/csv");
            else if (ev_xlsx) hr.Rp("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            RtV<RequestParameter> parameters = new RtV<RequestParameter>();
            parameters.Add(new RequestParameter("sheetName", crn));
            if (!WK.hq(hri)) { parameters.Add(new RequestParameter("headerRowIndex", hri)); }
            if (!WK.hq(pci)) { parameters.Add(new RequestParameter("primaryColumnIndex", pci)); }
            if (!WK.hq(fi)) { parameters.Add(new RequestParameter("folderId", fi)); }
            if (!WK.hq(wi)) { parameters.Add(new RequestParameter("workspaceId", wi)); }
            // IM.qu receives the parameters and three base templates in the order folder,
            // workspace, plain. Then "sheets/import" and the query string from IM.qq are appended.
            String uri = IM.qu(parameters, new String[] { "https://api.smartsheet.com/2.0/folders/{folderId}/", "https://api.smartsheet.com/2.0/workspaces/{workspaceId}/", "https://api.smartsheet.com/2.0/" }) + "sheets/import" + IM.qq(parameters);
            try
            {
                hr.Yu(uri);
                xhr.j("file://" + cfn);
                // xhr.O() runs in the finally block even when the POST throws.
                data = new ExchangeSender().q(xhr, "POST");
            }
            finally { xhr.O(); }
            // read results
            RL reader = new RL();
            reader.v("StringProcessingOptions=3"); reader.W(data);
            reader.h("/json/message");
            // The result fields are read only after the message check, so a failed import writes
            // no output before the error is thrown.
            if (WK.hf(reader.s(), "SUCCESS"))
            {
                reader.h("/json/result/id"); c.Xh("Id", reader.s());
                reader.h("/json/result/name"); c.Xh("Name", reader.s());
                reader.h("/json/result/accessLevel"); c.Xh("AccessLevel", reader.s());
                reader.h("/json/result/permalink"); c.Xh("Permalink", reader.s());
            }
            else
            {
                throw new ProviderException("500", "The sheet was not successfully imported");
            }
            c.PK();
        }

        /// <summary>
        /// Getter for NextState property.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GQ() { return null; }
    }
}
