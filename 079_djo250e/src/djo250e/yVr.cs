/*
 * Static helpers that drive the client interfaces nested at the end of the class. One lists a
 * remote directory into a yFF, and others address a single remote entry by parent path and child
 * name. The rest copy firewall, SSL, proxy and logging settings from a ynO context into the
 * matching interface, mostly as "Name=value" strings through Ok.jW. Also included are maps between
 * verbosity levels, log levels and proxy types, and a log writer that can drop or mask messages by
 * category.
 */
using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;
using System.Data.CData.Sql.Protocol;

namespace djo250e
{
  internal sealed class yVr
  {
    public static yFF w(yVr.OO client, ynO context, ResponseHandler state, string path)
    {
      // The client's state object is cleared for the listing and always put back in the finally
      // block, even when the listing throws.
      client.jQ((object) null);
      try
      {
        yFF yff = ynF.i(context);
        path = path.EndsWith("/") ? path : path + "/";
        // Only the path sent to the client is forced to start with "/". For input "docs", jp gets
        // "/docs/" but the entries are built from "docs/", e.g. "docs/report.txt".
        client.jp(path.StartsWith("/") ? path : "/" + path);
        client.rf();
        int num = client.rQ();
        for (int index = 0; index < num; ++index)
        {
          string name = client.jK(index);
          bool isDirectory = client.jU(index);
          string S_PATH = path + name;
          // Directory entries keep a trailing "/", and the StorageEntry flag is passed as
          // !isDirectory.
          if (isDirectory)
            S_PATH += "/";
          // A timestamp goes through Ln.R only when TextUtil.jY is false for the raw value;
          // otherwise it becomes -1.
          long firstTicks = !TextUtil.jY(client.jr(index)) ? Ln.R(client.jr(index)).jU() : -1L;
          long secondTicks = !TextUtil.jY(client.jb(index)) ? Ln.R(client.jb(index)).jU() : -1L;
          yff.Add(new StorageEntry(context.O(), S_PATH, name, !isDirectory, firstTicks, secondTicks));
        }
        return yff;
      }
      finally
      {
        client.jQ(state);
      }
    }

    public static void y(yVr.OO client, ResponseHandler state, StorageEntry entry)
    {
      try
      {
        // The entry path goes through F and then H, which selects the parent directory and child
        // name before the state is set and rG runs.
        yVr.H(client, yVr.F(entry.N()));
        client.jQ(state);
        client.rG();
      }
      catch (Exception ex)
      {
        TextUtil.rp(ex);
        // The message is lower-cased first, so this text matches in any case and maps to a
        // not-found error; every other failure is wrapped by yw.P.
        if (TextUtil.rY(ex).ToLower().Contains("please specify a remote file"))
          throw StorageErrors.F("Remote file was not found.");
        throw yw.P(ex);
      }
    }

    public static void H(yVr.OO client, string path)
    {
      string s_PARENT_DIRECTORY_PATH = "/";
      string s_CHILD_DIRECTORY_NAME = path;
      // A path without "/" is treated as a child of "/" with the whole path as its name. When the
      // last "/" is the final character, the child name is empty.
      if (path.Contains("/"))
      {
        int p_LENGTH = path.LastIndexOf("/");
        s_PARENT_DIRECTORY_PATH = QzS.v(path, 0, p_LENGTH);
        s_CHILD_DIRECTORY_NAME = p_LENGTH + 1 == path.Length ? "" : QzS.i(path, p_LENGTH + 1);
      }
      if (!s_PARENT_DIRECTORY_PATH.StartsWith("/"))
        s_PARENT_DIRECTORY_PATH = "/" + s_PARENT_DIRECTORY_PATH;
      client.jp(s_PARENT_DIRECTORY_PATH);
      client.jm(s_CHILD_DIRECTORY_NAME);
    }


    public static void y(yVr.OI firewall, ynO context)
    {
      string p_HOST = context.H("firewall_server");
      // No firewall_server means the firewall object is left untouched, KC included.
      if (TextUtil.jY(p_HOST))
        return;
      int p_PORT = context.q("firewall_port", 0);
      string p_USER = context.H("firewall_user");
      string p_PASSWORD = context.H("firewall_password");
      string p_TYPE = context.P("firewall_type", "");
      firewall.KC();
      firewall.WE(p_HOST);
      firewall.WI(p_PORT);
      // The password is set only together with a non-empty user.
      if (!TextUtil.jY(p_USER))
      {
        firewall.WT(p_USER);
        firewall.WD(p_PASSWORD);
      }
      // Wl gets 0 for "none", 1 for "tunnel", 2 for "socks4" and 3 for "socks5", as compared by
      // QzS.w. A type matching none of them returns without calling Wl.
      if (!QzS.w(p_TYPE, "none"))
      {
        if (!QzS.w(p_TYPE, "tunnel"))
        {
          if (!QzS.w(p_TYPE, "socks4"))
          {
            if (!QzS.w(p_TYPE, "socks5"))
              return;
            firewall.Wl(3);
            return;
          }
          firewall.Wl(2);
          return;
        }
        firewall.Wl(1);
      }
      else
        firewall.Wl(0);
    }

    public static void i(yVr.Ok target, ynO context)
    {
      // If both flags are set, only UseInternalSecurityAPI is sent.
      if (TextUtil.aW(context.H("UseInternalSecurityAPI"), false))
        target.jW("UseInternalSecurityAPI=true");
      else if (TextUtil.aW(context.H("UseManagedSecurityAPI"), false))
        target.jW("UseManagedSecurityAPI=true");
      int verbosity = TextUtil.aS(context.H("Verbosity"), -1);
      // The default -1 sends no LogLevel. Otherwise N maps it, e.g. 0 or 1 to 0, 2 to 1, and 3 or
      // more to 3.
      if (verbosity > -1)
        target.jW("LogLevel=" + (object) yVr.N(verbosity));
      string p_recordToFileValue = context.c("RecordToFile");
      if (!TextUtil.jY(p_recordToFileValue))
        target.jW("RecordToFile=" + p_recordToFileValue);
      int num = context.w("InternalConfig");
      // Each InternalConfig value is sent to jW unchanged, in index order.
      for (int index = 0; index < num; ++index)
        target.jW(context.S("InternalConfig", index));
    }

    public static void P(yVr.OY target, ynO context)
    {
      target.jW("SSLIncludeCertChain=true");
      string sslEnabledProtocols = context.H("SSLEnabledProtocols");
      if (!TextUtil.jY(sslEnabledProtocols))
        target.jW("SSLEnabledProtocols=" + sslEnabledProtocols);
      // The trust value comes from SSLServerCert and SSLCert through TextUtil.aT, and "*"
      // short-circuits to accepting any server certificate.
      string p_TRUST_STORE = TextUtil.aT(context.H("SSLServerCert"), context.H("SSLCert"));
      if (!TextUtil.jY(p_TRUST_STORE))
      {
        if (p_TRUST_STORE.Equals("*"))
          target.jW("AcceptAnyServerCert=true");
        else
        {
          // flag turns false only when TextUtil.q holds and WQ throws, so DC runs only after a
          // failed WQ.
          bool flag = true;
          if (TextUtil.q(p_TRUST_STORE))
          {
            try
            {
              target.WQ(p_TRUST_STORE);
            }
            catch (Exception ex)
            {
              flag = false;
              if (context.vp() != null)
                context.vp().Log(LogLevel.DEBUG, (ILogModule) xz.I, "SSLServerCert File: " + TextUtil.rY(ex));
            }
          }
          if (!flag)
          {
            try
            {
              target.DC(9, TextUtil.aH(p_TRUST_STORE, false), "", "*");
            }
            catch (Exception ex)
            {
              if (context.vp() != null)
                context.vp().Log(LogLevel.DEBUG, (ILogModule) xz.I, "SSLServerCert Encoded: " + TextUtil.rY(ex));
            }
          }
          // SSLServerCACerts is attempted for every non-"*" value, whether or not the earlier
          // steps succeeded. Each failure here is only logged at DEBUG when a logger exists.
          try
          {
            target.jW("SSLServerCACerts=" + TextUtil.aH(p_TRUST_STORE, false));
          }
          catch (Exception ex)
          {
            if (context.vp() != null)
              context.vp().Log(LogLevel.DEBUG, (ILogModule) xz.I, "SSLServerCACert: " + TextUtil.rY(ex));
          }
        }
      }
      if (TextUtil.jY(context.H("SSLClientCert")))
        return;
      int clientCertType = TextUtil.rq(context.H("SSLClientCertType"));
      string sslClientCert = context.H("SSLClientCert");
      string sslPassword = context.P("SSLClientCertPassword", "");
      string sslClientCertSubject = context.P("SSLClientCertSubject", "*");
      // An SSLClientCertType that TextUtil.rq maps to -1 stops setup with an error before DD is
      // called.
      if (clientCertType == -1)
        throw StorageErrors.M("The SSLClientCertType value '{0}' is invalid.", context.H("SSLClientCertType"));
      target.DD(clientCertType, sslClientCert, sslPassword, sslClientCertSubject);
    }

    public static void u(yVr.Ol target, ynO context)
    {
      string s = "auto";
      string s_SERVER = context.H("proxy_server");
      // Lower-cased so any casing of "true" counts.
      string p_definedAutoProxy = context.P("proxy_auto", "false").ToLower();
      // Explicit proxy settings apply only when proxy_server is set and proxy_auto is not "true".
      if (!(TextUtil.jY(s_SERVER) || p_definedAutoProxy.Equals("true")))
      {
        string p_USER = context.H("proxy_user");
        string p_PASSWORD = context.H("proxy_password");
        string p_AUTHTOKEN = context.H("proxy_authtoken");
        string p_KERBEROS_SPN = context.H("");
        string p_SSLTYPE = context.H("proxy_ssltype");
        // A missing proxy_ssltype keeps "auto"; t maps it to 0.
        if (p_SSLTYPE != null)
          s = p_SSLTYPE;
        target.sm(s_SERVER, context.q("proxy_port", 0));
        if (!TextUtil.jY(p_KERBEROS_SPN))
          target.Wn(p_KERBEROS_SPN.ToUpper());
        if (!TextUtil.jY(p_USER))
          target.WG(p_USER);
        if (!TextUtil.jY(p_PASSWORD))
          target.Ws(p_PASSWORD);
        if (!TextUtil.jY(p_AUTHTOKEN))
          target.jW("ProxyAuthorization=" + p_AUTHTOKEN);
        target.Wo(yVr.t(s));
      }
      // With proxy_auto true, proxy read errors are turned off via config and WC(true) is called,
      // whether or not a server was given.
      if (p_definedAutoProxy.Equals("true"))
      {
        target.jW("RaiseProxyReadErrors=false");
        target.WC(true);
      }
    }

    public static int N(int verbosity)
    {
      if (verbosity <= 1)
        return 0;
      return verbosity != 2 ? 3 : 1;
    }

    public static int u(int level)
    {
      if (level <= 0)
        return 1;
      // Example: level 0 or below gives 1, 1 gives 2, 2 or above gives 3; o casts the result to
      // LogLevel.
      return level != 1 ? 3 : 2;
    }

    public static void L(ILogger logger, int kind, string message)
    {
      // kind 0 selects xz.jh, 1 selects xz.jS, and any other value keeps xz.jB; a null logger
      // makes the call a no-op.
      ILogModule module = xz.jB;
      if (kind == 0)
        module = xz.jh;
      else if (kind == 1)
        module = xz.jS;
      if (logger == null)
        return;
      logger.Log(LogLevel.INFO, module, message);
    }

    public static void o(ynO context, jjh<string> sensitiveParams, ILogger logger, int level, string message, string category)
    {
      if (logger == null)
        return;
      try
      {
        bool hideRequest = TextUtil.aW(context.c("hidingrequest"), false);
        bool hideResponse = TextUtil.aW(context.c("hidingresponse"), false);
        // With hidingrequest or hidingresponse on, body messages of that direction are dropped
        // entirely rather than masked.
        if (hideRequest && TextUtil.au(category, "RequestBody") || hideResponse && TextUtil.au(category, "ResponseBody"))
          return;
        bool encodeAttributes = TextUtil.aW(context.c("encodingsensitiveattributes"), false);
        bool encodePostData = TextUtil.aW(context.c("encodingsensitivepostdata"), false);
        // Info and header categories are always masked. Request bodies are masked only with
        // encodingsensitivepostdata, and response bodies only with encodingsensitiveattributes.
        bool isSensitive = TextUtil.au(category, "Info") || TextUtil.au(category, "RequestHeaders") || TextUtil.au(category, "ResponseHeaders") || TextUtil.au(category, "RequestBody") && encodePostData || TextUtil.au(category, "ResponseBody") && encodeAttributes;
        if (isSensitive)
        {
          wK encoder = new wK();
          encoder.J(sensitiveParams);
          message = encoder.a(message, (string) null, wK.C);
        }
        // An LO thrown anywhere above is swallowed, so the message is silently dropped and the
        // caller never sees the error.
        logger.Log((LogLevel) yVr.u(level), (ILogModule) xz.auk, message);
      }
      catch (LO)
      {
      }
    }

    public static jjh<string> M(ynO context)
    {
      // An unset sensitiveurlparams yields an empty list. Otherwise the value is split on "," and
      // passed to TextUtil.he.
      return TextUtil.jY(context.H("sensitiveurlparams")) ? new jjh<string>() : TextUtil.he(TextUtil.JT(context.H("sensitiveurlparams"), ","));
    }

    private static int t(string s_AUTO_PROXY)
    {
      // Matching is case-insensitive, and any unknown name gives 0, the same as "auto".
      switch (s_AUTO_PROXY.ToLower())
      {
        case "auto":
          return 0;
        case "always":
          return 1;
        case "never":
          return 2;
        case "tunnel":
          return 3;
        default:
          return 0;
      }
    }

    public static string F(string path)
    {
      return path.EndsWith("/") ? QzS.v(path, 0, path.Length - 1) : path;
    }

    internal interface OI
    {
      void KC();

      void WE(string p_HOST);

      void WI(int p_PORT);

      void WT(string p_USER);

      void WD(string p_PASSWORD);

      void Wl(int p_TYPE);
    }

    internal interface OO
    {
      void rG();

      void rh();

      void jh(QVS p_writer);

      void jf(QVS p_writer);

      void jQ(object p_stateObject);

      void rf();

      int rQ();

      bool jU(int p_index);

      string jK(int p_index);

      string jr(int p_index);

      string jb(int p_index);

      void jp(string p_path);

      void jm(string p_name);

      void rU();

      void Dispose();
    }

    internal interface OY : yVr.Ok
    {
      void DD(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT);

      void jV(byte[] p_certificate);

      void WQ(string p_path);

      void DC(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT);

      void WV(int p_reason);
    }

    /// <summary>
    /// The single config-string hook that OY and Ol extend; i takes it directly.
    /// </summary>
    internal interface Ok
    {
      string jW(string p_CONFIG);
    }

    internal interface Ol : yVr.Ok
    {
      void sm(string p_SERVER, int p_PORT);

      void Wn(string p_KERBEROS_SPN);

      void WG(string p_USER);

      void Ws(string p_PASSWORD);

      void Wo(int p_TYPE);

      void WC(bool p_RAISE_ERRORS);
    }
  }
}
