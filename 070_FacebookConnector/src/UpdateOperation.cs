/*
 * Runs a Graph update. After Initialize, it applies FacebookConnectionUtil.e when
 * FacebookConnectionUtil.q holds for the connection, loads the columns and fields, sends a
 * GraphUpdateRequest while passing itself, and then calls Fetch(true). Yp adds each row's record
 * to Results.
 */
using EvdeFen.Sql;

namespace FacebookConnector {
  internal class UpdateOperation : ConnectorBase, IQueryRequest, IResultPager {
    public string GetRequestBody() {
      string body = "";
      return body;
    }

    public void Yh(SelectRequest request) {
      Initialize(request);
      var skip = !FacebookConnectionUtil.q(Connection);
      if (!skip) {
        FacebookConnectionUtil.e(Context, Connection, RequestParams);
      }

      LoadColumns();
      TryBuildFields();
      try {
        SendRequest(new GraphUpdateRequest(), RequestParams, this);
      } catch (QueryException ex) {
        throw new QueryException(ex);
      }
      Fetch(true);
    }

    public void Yp(DataRow row) {
      ResultRecord record = ((RowAdapter) row).fZ();
      Results.Add(record);
    }
  }
}
