/*
 * Runs REST requests for the connector and maps error statuses to specific errors. The constructor
 * reads the connection's auth scheme, SetRequestMethod records the method, and ConfigureRequest
 * supplies a row and an insert mode. HandleResponseError uses all three to decide what to throw or
 * validate.
 */
using System;
using System.Data.CData.Xml;
using HubSpotConnector;
using EvdeFen.Sql;

namespace HubSpotConnector {
  internal class RestRequestHandler : RestRequestBase {
    private string requestMethod;
    private string authScheme;

    public RestRequestHandler(ActionContext c) : base(c) {
      LoadAuthScheme(c);
    }

    public override ryB CreateRequest() {
      ryE ryE = new ryE(dio, false);
      ryE.v.B(Wv.alu);

      if (dio.DQ("GetAllRepeatElementTags") > 0) {
        ryE.v.t(StringHelper.ob(dio.Dl("GetAllRepeatElementTags"), true));
      }

      ConnectionProperties map = (ConnectionProperties)dio.OU("repeatNameElementMap");
      if (map != null)
        ryE.v.H(map);

      bool pushPath = StringHelper.oh(dio.Dl("PushRepeatPath"), false);
      ryE.v.k(pushPath);
      ryE.NO();
      ryB j = ryE;
      return j;
    }

    public override void SetRequestMethod(string met) {
      requestMethod = met;
      base.SetRequestMethod(met);
    }

    private InsertValidator.InsertMode insertMode = InsertValidator.InsertMode.Unknown;

    public override void HandleResponseError(System.Exception e) {
      string emsg = "";
      if (e != null) emsg = StringHelper.kP(e);
      int status = dir.m();
      // A 204 after post or delete has no body but still counts as a success. A 204 after any
      // other method falls through to the later checks.
      bool bnc = status == 204 && (StringHelper.oE(requestMethod, "post") || StringHelper.oE(requestMethod, "delete"));

      if (status == 404) {
        throw ErrorHelper.m(new ErrorRecord(0, emsg));
      }
      else if (bnc) {
        dio.WM().KK("Success", "true");
        rys.p(dio, 1);
      }
      else if (status == 401) {
        emsg = StringHelper.Qj(emsg) ? "" : " " + emsg;

        // With a private app token the failure is raised as a data-source error; with any other
        // scheme it is raised as an OAuth error reading Invalid credentials.
        if (StringHelper.oE("PrivateAppToken", authScheme))
          throw ErrorHelper.wl(e, new ErrorRecord(ErrorSource.DATA_SOURCE, 262147, emsg));

        throw ErrorHelper.d(new ErrorRecord(ErrorSource.OAUTH, 262147, "Invalid credentials." + emsg), e);
      }
      else if (status == 403) {
        By by = new By(dir, V);
        by.X(true);
        by.F(dit.r());
        if (!StringHelper.Qj(dio.Dl(""))) dit.q();
        // The 403 message is taken from the response body with double quotes removed, and the
        // status is stored as exception.code.
        string errmsg = StringHelper.bR(by.d(), "\"", "");
        throw ErrorHelper.wR(e, new ErrorRecord.Builder().WithMessage(errmsg).WithCode(0).WithSource(ErrorSource.DATA_SOURCE).WithProperty("exception.code", StringHelper.jm(status)).Build());
      }
      else if (this.targetRow != null || (status == 400 && StringHelper.bt(emsg, "INVALID_OPTION", true))) {
        InsertValidator grg = new InsertValidator(dio, this.targetRow);
        grg.SetMode(insertMode);
        grg.Execute();
      }
      else if (status == 400) {
        try {
          tt td = new tt();
          td.hj("StringProcessingOptions=1");
          td.q(w());
          td.A();
          // Other 400 responses use /json/category from the body as exception.code. If reading it
          // throws RecordWrapException, base handling applies instead.
          td.hO("/json/category");
          string errCode = td.o();
          throw ErrorHelper.wR(e, new ErrorRecord.Builder().WithMessage(emsg).WithCode(0).WithSource(ErrorSource.DATA_SOURCE).WithProperty("exception.code", errCode).Build());
        }
        catch (RecordWrapException) {
          base.HandleResponseError(e);
        }
      }
      else
        base.HandleResponseError(e);
    }

    ResultRow targetRow;

    public void ConfigureRequest(ResultRow remove, InsertValidator.InsertMode result) {
      targetRow = remove;
      insertMode = result;
    }

    private void LoadAuthScheme(ActionContext c) {
      var dicrap = (IDataConnection)c.OU("connection");
      // This runs in the constructor, so the context must hold a connection before the handler is
      // built.
      authScheme = dicrap.GetConnectionProperty("authscheme");
    }
  }
}
