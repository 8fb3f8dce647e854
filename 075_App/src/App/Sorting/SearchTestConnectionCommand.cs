/*
 * Checks the connection by sending a single GET for a fixed one-result query, with '/json' as
 * xpathbyid, to a SearchRequestHandler through args.uZ.
 */
using EvdeFen.Sql;

namespace App.Sorting {
  internal class SearchTestConnectionCommand : SearchOperationBase, IRequestHandler {
    public void Execute(RequestContext args) {
      this.k(args);
      crw.vJ("requesttype", "GET");
      crw.vJ("xpathbyid", "/json");
      crw.vJ("url", "https://www.googleapis.com/customsearch/v1/?q=EVDEFEN&num=1");

      args.uZ((IRequestHandler)new SearchRequestHandler(), crw);
    }

    public string GetResumeToken() {
      return "";
    }
  }
}
