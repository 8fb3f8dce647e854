/*
 * Deletes one file by id through the GDPR delete endpoint, after a query on the files table
 * confirms the file exists. It reports the outcome as Success, ErrorCode and ErrorMessage on the
 * output row.
 */
using System;
using System.Linq;
using System.IO;
using EvdeFen.Sql;
using HubSpotConnector;

namespace HubSpotConnector {
  internal class FileDeleteOperation : HubSpotBatchConnector, IRequestHandler, IDefinitionReader {    
    public void Execute(ActionContext b) {
      Configure(b);
      e.KK("IsDeleteProcedure", "true");
      string dl = b.Dl("fileId"), sc = "true", ed = "", em = "";
      if (StringHelper.Qj(dl)) throw ErrorFactory2.CreateSqlError("FileId is required to delete a file.");
      ResultRow[] airg = QueryExecutor.q("Select * from files where id='" + dl.Replace("'", "''") + "'", ((ConnectorBase)this).n);
      if (airg.Length > 0) {
        e.KK("url", HubSpotQueries.t(true, false) + "/files/v3/files/" + dl + "/gdpr-delete");
        e.KK("requesttype", "DELETE");
        RestRequestHandler rd = new RestRequestHandler(b);

        try {
          b.fZ(rd, e, this);
        }
        catch (ApiException exc) {
          int i = rd.dir.m();

          // Statuses 401, 403 and 500 are rethrown to the caller. Any other failure becomes a
          // Success false row with the status as ErrorCode.
          if (i != 401 && i != 403 && i != 500) {
            ed = StringHelper.jm(i);
            em = StringHelper.kP(exc);
            sc = "false";
          }
          else
            throw;
        }
      }
      else {
        // When no row matches, no request is sent and a 404 result is reported instead.
        sc = "false";
        ed = "404";
        em = "File Not Found.";
      }
      b.WM().KK("Success", sc);
      b.WM().KK("ErrorCode", ed);
      b.WM().KK("ErrorMessage", em);
      b.WI();
    }

    public string GetUrlSuffix() {
      string url = null;
      return url;
    }

    public void WriteResult(ResultRow b) {
      dgu.RJ("Success", b.Oc("Success"));
      dgu.WI();
    }
  }
}
