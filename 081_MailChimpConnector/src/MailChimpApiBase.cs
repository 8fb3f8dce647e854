/*
 * Shared request plumbing for the MailChimp operations. SendRequest authenticates and sends one
 * HTTP call and returns the body. ParseResponse turns a JSON body into rows from the caller's
 * column and XPath lists, and WriteLog writes to an optional log file. The create, delete and
 * select operations each pass SendRequest's result straight into ParseResponse. GetDataCenter is a
 * separate static call that asks the OAuth metadata endpoint which datacenter a token belongs to.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class MailChimpApiBase
  {
    public static string XmlNamespaces = "<ns prefix='mc' name='http://ns.connector.example/ns?MailChimpOps/v1/' />";
    public static string OAuthAccessTokenInput = "<input name=oauthaccesstoken            desc='The OAuth Access Token.' />";
    public static string MultiItemResponseInput = "<input name=multiitemresponse            desc='Whether or not multiple items are returned (i.e. an array).' />";
    /// <summary>
    /// Concatenates the token and multi-item descriptors with the timeout, firewall, proxy, log
    /// file and SSL certificate input descriptors into one markup string.
    /// </summary>
    public static string CommonInputs = MailChimpApiBase.OAuthAccessTokenInput + MailChimpApiBase.MultiItemResponseInput + "<input name='timeout'           desc='The timeout, in seconds, for the operation to complete. Zero (0) means no timeout.' default='60' /><input name='firewall_server'   desc='The IP address or host name of the firewall.' source='firewall_host' /><input name='firewall_port'     desc='The port number of the firewall.' source='firewall_port' /><input name='firewall_user'     desc='The user Id used to authenticate with the firewall.' source='firewall_user' /><input name='firewall_password' desc='The password used to authenticate with the firewall.' source='firewall_password' /><input name='firewall_type'     desc='The type of the firewall.' values='NONE,TUNNEL,SOCKS4,SOCKS5' source='firewall_type' default='NONE'/><input name='proxy_server'      desc='The IP address or host name of the proxy server used for the request.' source='proxy_server' /><input name='proxy_auto'        desc='Whether or not the proxy should be detected from Windows system settings. This takes precedence over other proxy settings and is not available in Java.' source='proxy_auto' value='TRUE,FALSE' default='FALSE' /><input name='proxy_port'        desc='The port number of the proxy server.' source='proxy_port' /><input name='proxy_user'        desc='The user Id used to authenticate with the proxy server.' source='proxy_user' /><input name='proxy_password'    desc='The password used to authenticate with the proxy server.' source='proxy_password' /><input name='proxy_authscheme'  desc='The authentication scheme of the proxy server.'  values='BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE' def='BASIC' /><input name='proxy_authtoken'   desc='The proxy authentication token.' /><input name='proxy_ssltype'     desc='The SSL type of the proxy server.'  values='AUTO, ALWAYS, NEVER, TUNNEL' def='AUTO'/><input name='logfile'           desc='The file where exchanged/transferred data is logged.'/><input name=sslcert             desc='The SSL certificate to be accepted from the server. Any other certificate will be rejected. This can take the form of a full PEM certificate, the path to a file containing the certificate, the public key, the MD5 thumbprint, or the SHA-1 thumbprint. If not specified any valid certificate will be accepted.' def='TRUSTED'/>";
    public static string ApiVersion = "3.0";
    /// <summary>
    /// Static initializers run in textual order, so ApiVersion is already set here; this value is
    /// fixed at type initialization and does not follow later changes to ApiVersion.
    /// </summary>
    public static string ApiBaseUrl = "https://{dc}.api.mailchimp.com/" + MailChimpApiBase.ApiVersion;
    public static string MandrillBaseUrl = "https://mandrillapp.com/api/1.0";
    private string lastResponse = "";

    public MailChimpApiBase()
    {
    }

    /// <summary>
    /// Returns the raw response body for a full URL in resource. The guard lets a request through
    /// with neither token nor key only on the usetransactionalapi path.
    /// </summary>
    public string SendRequest(ExecutionContext context, string resource, string postData, string requestMethod)
    {
      string sAccessToken = context.HZ("oauthaccesstoken");
      string apikey = context.HZ("apikey");
      if (StringUtil.oN(sAccessToken) && StringUtil.oN(apikey) && !StringUtil.YY(context.HZ("usetransactionalapi"), false))
        throw new MailChimpException("MailChimp Error", "An OAuth Access Token or API Key are required for all requests to MailChimp.");

      RequestParameters parameters = context.gM();
      StringUtil.tw(context.gg(), parameters, false);

      // The API key travels under the 'user' and 'password' parameter names, with the literal
      // 'apikey' as the user name.
      if (!StringUtil.oN(apikey))
      {
        parameters.og("user", "apikey");
        parameters.og("password", apikey);
      }

      HttpRequestSettings settings = new HttpRequestSettings(parameters);

      settings.Wd(resource);

      // When both a key and a token are present, both this branch and the one above run.
      if (!StringUtil.oN(sAccessToken))
        settings.k("OAuth " + sAccessToken);

      HttpExchange httpRequest = new HttpExchange(settings);

      HttpRequestSender httpClient = new HttpRequestSender();

      // The body is logged at level 3 and attached only when postData is non-empty, so DELETE
      // callers passing null skip both steps.
      if (!StringUtil.oN(postData))
      {
        this.WriteLog(context, "Request: " + postData, 3);
        httpRequest.x(postData);
      }

      string str1 = "";

      try
      {
        str1 = httpClient.a(httpRequest, requestMethod.ToUpper());

        // A reply whose httpRequest.a() value is null or lacks 'json' counts as a failure; the
        // exception is thrown inside the try, so it lands in the catch below like any other error.
        if (!(httpRequest.a() != null && httpRequest.a().Contains("json")))
          throw new MailChimpException("MailChimp Error", "Invalid response content received from server.");
      }
      catch (MailChimpException ex)
      {
        // Timeouts are rethrown as they are instead of being turned into a generic MailChimp
        // error.
        if (ex is ServiceTimeoutException)
          throw ex;
        try
        {
          // An empty recovered body throws inside the inner try, so the inner catch raises it
          // joined with the first message; any other failure while reading the body is joined the
          // same way.
          str1 = httpClient.h();
          if (StringUtil.oN(str1))
            throw new MailChimpException("MailChimp Error", ex.Message);
          this.WriteLog(context, "Error Response: " + str1, 3);
        }
        catch (MailChimpException ex2)
        {
          throw new MailChimpException("MailChimp Error", ex.Message + " " + ex2.Message);
        }
        // A 404 from httpRequest.L(), or exception text containing the 'No message exists with the
        // id' phrase, becomes NotFoundException; every other failure becomes a MailChimpException
        // carrying the first message.
        if (httpRequest.L() == 404 || StringUtil.G(StringUtil.RS(ex), "[error] No message exists with the id", true))
          throw new NotFoundException("");
        throw new MailChimpException("MailChimp Error", ex.Message);
      }
      finally
      {
        // Reached on success and on every failure path, so httpRequest.Y() runs however the call
        // ends.
        httpRequest.Y();
      }
      return str1;
    }

    /// <summary>
    /// Turns a JSON reply into rows. Columns pair with columnxpaths, and aggregates with
    /// aggregatexpaths, position by position, all rooted at /json/ plus the optional xpath. An
    /// empty reply is an error except for the mailchimpdelete and mailchimpadd operations, and
    /// mailchimpdelete returns before any parsing.
    /// </summary>
    public void ParseResponse(string response, ExecutionContext context)
    {
      string lowerInvariant = context.HZ("operation") != null ? context.HZ("operation").ToLower() : "";
      // The operation name is lower-cased first, so 'MailChimpDelete' matches as well.
      if (!lowerInvariant.Equals("mailchimpdelete") && !lowerInvariant.Equals("mailchimpadd") && StringUtil.oN(response))
        throw new MailChimpException("MailChimp Error", "There was a problem getting the response from MailChimp.  Response is null or empty.");
      else if (lowerInvariant.Equals("mailchimpdelete"))
        return;

      // The xpath value is used only when the multiitemresponse check passes; otherwise every path
      // hangs directly off /json/.
      string xpath = StringUtil.YY(context.HZ("multiitemresponse"), false) ? context.HZ("xpath").ToLower() : "";

      JsonRowReader parser = new JsonRowReader(context);
      parser.I("application/json");

      UniqueList<string> repeatingElements = new UniqueList<string>();
      ColumnValueMap columnMap = new ColumnValueMap();
      ColumnValueMap aggregateMap = new ColumnValueMap();
      // With xpath 'lists' this is '/json/lists', the same prefix the column keys below receive;
      // with no xpath it is just '/json/'.
      repeatingElements.Add("/json/" + xpath);

      string[] strArray1 = StringUtil.tI(context.HZ("columns"), true, ',');
      string[] strArray2 = StringUtil.tI(context.HZ("columnxpaths"), true, ',');
      string[] strArray3 = StringUtil.tI(context.HZ("aggregates"), true, ',');
      string[] strArray4 = StringUtil.tI(context.HZ("aggregatexpaths"), true, ',');

      // Counts must match pairwise. For example, columns 'id,name' with columnxpaths 'id' is
      // rejected, and so is a mismatch between the aggregate lists.
      if (strArray1.Length != strArray2.Length || strArray3.Length != strArray4.Length)
        throw new MailChimpException("MailChimpException", "The number of columns must match the number of XPaths.");

      int index = 0;
      while (index < strArray1.Length)
      {
        // With xpath 'lists', column xpath 'id' and column 'id', the key is '/json/lists/id'; with
        // no xpath it is '/json/id'.
        columnMap.e("/json/" + (xpath.Equals("") ? "" : xpath + "/") + strArray2[index], strArray1[index]);
        ++index;
      }
      int num = 0;
      while (num < strArray3.Length)
      {
        aggregateMap.e("/json/" + (xpath.Equals("") ? "" : xpath + "/") + strArray4[num], strArray3[num]);
        ++num;
      }

      parser.t(false);
      parser.S(aggregateMap);
      // Sub-repeat paths are set before the d call so that they are in place when parsing runs.
      this.ApplySubRepeatElementXPaths(parser, context);
      parser.d(response, columnMap, repeatingElements, false);
    }

    /// <summary>
    /// Splits subRepeatElementXPaths on commas into a UniqueList and hands it to the parser;
    /// nothing is set when the value is absent.
    /// </summary>
    private void ApplySubRepeatElementXPaths(JsonRowReader parser, ExecutionContext context)
    {
      string s = context.HZ("subRepeatElementXPaths");
      if (!StringUtil.oN(s))
      {
        UniqueList<string> xpaths = new UniqueList<string>();
        string[] stringArray = StringUtil.Yi(s, ",");
        foreach (string xpath in stringArray)
          xpaths.Add(xpath);
        parser.m(xpaths);
      }
    }

    /// <summary>
    /// Does nothing when no logfile is given; MessageLevel is passed through unchanged.
    /// </summary>
    public void WriteLog(ExecutionContext context, string MessageText, int MessageLevel)
    {
      string sLogFile = context.HZ("logfile");
      if (StringUtil.oN(sLogFile))
        return;

      LogFileWriter.N(sLogFile).m(MessageLevel, MessageText);
    }

    /// <summary>
    /// Looks up a token's datacenter by reading the /json/dc/ node of the OAuth metadata reply. The
    /// context must hold a MailChimpConnection under 'connection'; any other type makes the cast
    /// throw InvalidCastException. Any MailChimpException raised during the call surfaces as one
    /// generic endpoint-information error.
    /// </summary>
    public static string GetDataCenter(ExecutionContext context, string sAccessToken)
    {
      RequestParameters parameters = context.gM();
      StringUtil.tw(context.gg(), parameters, true);

      MailChimpConnection connection = (MailChimpConnection)context.gK("connection");
      parameters.og("connectionpoolkey", connection.Hq());

      HttpRequestSettings settings = new HttpRequestSettings(parameters);

      settings.Wd("https://login.mailchimp.com/oauth2/metadata");

      if (!StringUtil.oN(sAccessToken))
        settings.k("OAuth " + sAccessToken);

      HttpExchange httpRequest = new HttpExchange(settings);
      HttpRequestSender httpClient = new HttpRequestSender();
      p jsonReader;
      try
      {
        jsonReader = new p();
        jsonReader.p(true);
        jsonReader.h(httpClient.b(httpRequest));
        // A reply without a /json/dc/ node is rejected before any attempt to read it.
        if (!jsonReader.e("/json/dc/"))
          throw new MailChimpException("MailChimp Error", "Error retriving API endpoint information.");

        jsonReader.G("/json/dc/");

        string s = jsonReader.d();

        return StringHelper.j(s, 1, s.Length - 1);
      }
      catch (MailChimpException)
      {
        throw new MailChimpException("MailChimp Error", "Error retriving API endpoint information.");
      }
      finally
      {
        httpRequest.Y();
      }
    }
  }
}
