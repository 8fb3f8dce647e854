/*
 * Tests a connection by sending one GET for a single-result search through a new fVe handler, with
 * xpathbyid set to /json.
 */
using EvdeFen.Sql;

namespace App.Sorting {
  internal class SearchTestConnectionCommand : npu, IRequestHandler {
    public void Execute(RequestContext args) {
      this.k(args);
      crw.vJ("requesttype", "GET");
      crw.vJ("xpathbyid", "/json");
      crw.vJ("url", "https://www.googleapis.com/customsearch/v1/?q=EVDEFEN&num=1");

      args.uZ((IRequestHandler)new fVe(), crw);
    }

    public string GetResumeToken() {
      string getResource = "";
      return getResource;
    }
  }
}
