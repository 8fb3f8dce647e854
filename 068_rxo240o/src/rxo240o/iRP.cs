/*
 * Sends one request per call by building options with NMQ.B, storing a new JQ in the request
 * field, running it and calling v on it in a finally block. The field outlives the call, so y and
 * a act on the most recent request. y must therefore follow a send to see that send's headers, and
 * it returns null before any send.
 */
using EvdeFen.Sql;

namespace rxo240o
{
  internal sealed class iRP
  {
    private JQ request;

    public string v(IDataConnection connection, OperationRecord schema, string url, string account, string method, SettingsMap headers)
    {
      // A null body makes the length handed to NMQ.B -1, which differs from an empty array's 0.
      string response = v(connection, schema, url, account, method, headers, null);

      return response;
    }

    public string v(IDataConnection connection
      , OperationRecord schema, string url, string account, string method
      , SettingsMap headers, byte[] body)
    {
      iN options = NMQ.B(connection, schema, url, account, method, headers, body != null ? body.Length : -1);

      request = new JQ(options);

      if (body != null)
        request.p(body);

      string response;
      try {
        response = new iJ().o(request, method);
      } finally {
        request.v();
      }

      return response;
    }

    public void D(IDataConnection connection
      , OperationRecord schema, MW monitoredStream, string url, string account, string method, SettingsMap headers)
    {
      iN options = NMQ.B(connection, schema, url, account, method, headers, -1);

      request = new JQ(options);
      request.X(monitoredStream);

      try {
        request.w(method);
      } finally {
        request.v();
      }
    }

    public SettingsMap y()
    {
      SettingsMap responseHeaders;

      if (request != null) {
        responseHeaders = request.K();
      } else {
        responseHeaders = null;
      }

      return responseHeaders;
    }

    public void X()
    {
      if (request != null) {
        request.v();
      }
    }

    public void a()
    {
      if (request != null) {
        request.f();
      }
    }
  }
}
