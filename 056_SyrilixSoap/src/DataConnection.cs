/*
 * Opens a SOAP web-service connection from connection-string values. ConfigureConnection reads the
 * URL, user, password, protocol and WSDL query, then authenticates a GET request to the URL. It
 * builds a SoapWSProxy that carries the cookies from that authentication. Commands created on the
 * connection are ReadCommand objects, and WsProxy hands them the proxy.
 */
using System;
using System.Data;
using System.Data.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Soap.SoapProxy;
using Syrilix.Web;

namespace Syrilix.Soap
{
  public sealed class DataConnection : BaseDataConnection
  {
    private string _wsUrl;
    private string _userName;
    private string _password;
    private string _domain;
    private SoapWSProxy _wsProxy;
    private string _protocol = "Soap12";
    private string _wsdlQuery = "wsdl";

    internal SoapWSProxy WsProxy
    {
      get
      {
        // Throws only when no proxy has been built and the state is not Open; otherwise it returns
        // whatever _wsProxy holds.
        if (_wsProxy == null && State != ConnectionState.Open)
        {
          throw new InvalidOperationException("Connection is not opened yet.");
        }
        return _wsProxy;
      }
    }

    protected override void ConfigureConnection(ConnectionStringParser parser)
    {
      _wsUrl = parser.GetValue("Url");
							_domain = string.Empty;

      _userName = parser.GetValue("User", string.Empty);
      var parts = _userName.Split('\\');
      if (parts.Length > 1)
      {
        _domain = parts[0];
        _userName = parts[1];
      }

      _password = parser.GetValue("Password", string.Empty);
      _protocol = parser.GetValue("Protocol", "Soap12");
      // Lower-cased, so "WSDL" and "wsdl" reach the proxy identically.
      _wsdlQuery = parser.GetValue("WsdlQuery", "wsdl").ToLower();

      try
      {
        var auth = AuthenticationFactory.GetWebRequestAuthentication(parser);
        var httpWebRequest = Web.Http.CreateGetRequest(new Uri(parser.GetValue("Url")));
        auth.Authenticate(httpWebRequest, false);
        var cookieContainer = auth.AuthenticationData.CreateCookieContainer();
        _wsProxy = new SoapWSProxy(_wsUrl, _wsdlQuery, _userName, _password, _domain, _protocol, cookieContainer);
      }
      catch (Exception ex)
      {
        // Any failure during authentication or proxy construction is rethrown with the URL in the
        // message, keeping the original as the inner exception.
        throw new InvalidConnectionStringException(string.Format("The connection to '{0}' could not be established: {1}", _wsUrl, ex.Message), ex);
      }
    }

    protected override DbCommand CreateCommandInternal()
    {
      return new ReadCommand();
    }

    public override string DataSource
    {
      get { return _wsUrl; }
    }
  }
}
