/*
 * Downloads a file in two requests. The first gets a signed URL for FileId, and its JSON response
 * is parsed using the DownloadFile columns. The second fetches the content from that URL into the
 * LocalPath or supplied stream, or otherwise into FileData. Request failures are reported as
 * Success false with Details instead of being thrown.
 */
using System;
using System.IO;
using EvdeFen.Sql;
using HubSpotConnector;

namespace HubSpotConnector {
  internal class FileDownloadOperation : HubSpotBatchConnector, IRequestHandler, IResultCallback {    
    public void Execute(ActionContext b) {
      Configure(b);
      string ed = b.Dl("LocalPath");
      DataStream fs = (DataStream)b.OU("stream:FileStream");
      // This is set only when the stream was opened here from LocalPath, so the finally block
      // closes just that stream and never one taken from the context.
      bool cdfr = false;
      DataConnection conn = (DataConnection)b.OU("connection");

      if (!StringHelper.Qj(ed)) {
        conn.s(CapabilityFlags.j, b.Dl("operationName"));

        try {
          if (!(StringHelper.jQ(ed) || StringHelper.t(ed)))
            new FileLocator(ed).k();

          fs = (DataStream)tDB.k(b, ed, 2, false);
          cdfr = true;
        }
        catch (System.Exception exc) {
          throw ErrorHelper.wR(exc, new ErrorRecord(ErrorSource.DATA_SOURCE, "LocalPath must be an absolute path that includes the file name. " + StringHelper.kP(exc)));
        }
      }

      try {
        dgz = new RestRequestHandler(b);
        dgz.w(null, BuildSignedUrl());
        ParseSignedUrlResponse(dgz.w("get"));
        DownloadContent(fs);
      }
      catch (System.Exception exc) {
        b.RJ("Success", StringHelper.jP(false));
        b.RJ("Details", StringHelper.kP(exc));
      }
      finally {
        if (cdfr) {
          try { fs.WU(); } catch (Exception) { }
        }

        b.WI();
      }
    }

    private string BuildSignedUrl() {
      string dl = dgu.Dl("FileId"), si = dgu.Dl("Size"), u = dgu.Dl("Upscale"), es = dgu.Dl("ExpirationSeconds");
      UrlBuilder urlBuilder = new UrlBuilder(HubSpotQueries.t(true, false) +  StringHelper.Sk("/files/v3/files/{0}/signed-url", dl));

      if (!StringHelper.Qj(si)) {
        urlBuilder.X("size", si);
        // upscale is added whenever Size is set, even if Upscale itself is empty.
        urlBuilder.X("upscale", u);
      }

      if (!StringHelper.Qj(es)) urlBuilder.X("expirationSeconds", es);

      string ret = urlBuilder.ToString();
      return ret;
    }

    private void ParseSignedUrlResponse(string rs) {
      ProcedureResult ctcb = ((ConnectorBase)this).n.FindProcedureSet("", "", "DownloadFile");
      string xp = "/json"; 
      ConnectionProperties map = new ConnectionProperties();

      for (int i = 0; i < ctcb.r(); i++) {
        string gf = ctcb.u(i);
        // Each DownloadFile column name maps to the path /json/ followed by that name, so the
        // parser fills one value per column.
        map.o(xp + "/" + gf, gf);
      }

      WN tss = new WN(dgu);
      tss.A(map);
      tss.s(true);
      tss.JH(false);
      tss.Jt(this);
      tss.n(rs, xp);
    }

    private void DownloadContent(DataStream fls) {
      dgz = new RestRequestHandler(dgu);
      // dgx holds the URL that SetRequestUrl read from the url value of the parsed row.
      dgz.w(null, dgx);

      if (fls != null)
        dgz.V.YE(fls);

      BL m = new BL();
      dgz.dir.j(m);
      dgz.dir.J();

      // Without a stream, the body is buffered in m and written to FileData.
      if (fls == null)
        dgu.RJ("FileData", StringHelper.Qz(m.t()));

      dgu.RJ("Success", StringHelper.jP(true));
    }

    public void SetRequestUrl(ActionContext b) {
      dgx = b.WM().Oc("url");
    }

    public void OnCompleted(ItemList<ResultRow> k) {
    }

    public string GetUrlSuffix() {
      string url = null;
      return url;
    }
  }
}
