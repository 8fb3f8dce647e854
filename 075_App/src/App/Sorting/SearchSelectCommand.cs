/*
 * Runs a SELECT against the search service by preparing request settings on crw and passing them,
 * with this object as receiver, to a SearchRequestHandler through N.fd. The URL comes from
 * m.BuildSelectClause unless a rows@next value resumes an earlier request, and the connection
 * properties, table, id flag, count so far and limit go with it. ProcessResponse, the
 * IEntryReceiver side, writes either each pair of F or a single total.
 */
using System;
using EvdeFen.Sql;

namespace App.Sorting {
  internal class SearchSelectCommand : SearchOperationBase, IRequestHandler, IEntryReceiver {

    private Boolean countWritten = false;
    public void Execute(RequestContext args) {
      this.k(args);

      string resultsSoFar = "0";
      SqlSelectStatement select = (SqlSelectStatement)crx.GetStatement();
      // LIMIT (after OFFSET's rows) stops the paging only where the rows need no filter, order, count or DISTINCT of their own.
      long limit = select.GetLimit() < 0 || select.GetOrderBy().Count > 0 || select.IsDistinct() || new System.Collections.Generic.List<SqlColumn>(select.GetColumns()).Exists(c => c is SqlFormulaColumn) || SearchQueryBuilder.RowConditions(select, M) != null ? -1 : select.GetLimit() + Math.Max(select.GetOffset(), 0);
      string url = m.BuildSelectClause();
      // A saved rows@next value holds '<url>|<count so far>' and replaces both starting values.
      if (!FeatureChecker.tG(N.ES("rows@next"))) {
        string[] prev = FeatureChecker.gL(N.ES("rows@next"), "|");
        resultsSoFar = prev[1];
        url = prev[0];
        crw.vJ("authset", "true");
      }


      foreach (ColumnInfo column in M.I()) {
        DataTypeMapper.s("other:xpath", crw, column, "");
      }

      crw.vJ("CustomSearchId", o.GetConnectionProperty("CustomSearchId"));
      crw.vJ("ApiKey", o.GetConnectionProperty("ApiKey"));
      crw.vJ("query:table", G);
      crw.vJ("isbyid", m.HasIdFilter() ? "true" : "false");
      crw.vJ("url", url);
      crw.vJ("resultsSoFar", resultsSoFar);
      crw.vJ("limit", limit + "");
      crw.vJ("requesttype", "GET");
      B();

      N.fd((IRequestHandler) new SearchRequestHandler(), crw, (IEntryReceiver) this);
    }

    public void ProcessResponse(FeedEntry previousResults) {
      // With a totalresults column only one row is written, holding the first response's total
      // under countAlias; later calls return without writing.
      if (m.hasCountColumn) {
        if (!countWritten) {
          N.uG("rows@next", null);
          N.uG(m.countAlias, previousResults.EG("totalresults"));
          N.Ei();
          countWritten = true;
        }
        return;
      }

      for (int i = 0; i < F.P(); i++) {
        string[] fieldAndValue = F.bW(i);
        N.uG(fieldAndValue[0], fieldAndValue[1]);
      }

      N.Ei();
    }

    public string GetResumeToken() {
      return "";
    }
  }
}
