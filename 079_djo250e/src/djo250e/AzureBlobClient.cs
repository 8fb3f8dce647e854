using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;
using System.Data.CData.Sql.Protocol;

namespace djo250e
{
  internal sealed class AzureBlobClient : yVI, yVr.OI, yVr.Ol, yVr.OY, yVr.Ok
  {
    private readonly ILogger logger;
    private readonly ynO context;
    private readonly jjh<string> sensitiveUrlParams;
    private readonly yOC dataHandler;
    private readonly string fileMimeType;
    private yFB progressHandler;
    private jh statusHandler;
    private bool usesOAuth;

    public AzureBlobClient(ynO context)
    {
      context.t();
      this.context = context;
      this.logger = context.vp();
      this.dataHandler = new yOC((Yx) this, context);
      this.sensitiveUrlParams = yVr.M(context);
      this.fileMimeType = context.H("FileMimeType");
      this.jW("FollowRedirects=1");
      this.jW("KeepAlive=" + (object) TextUtil.jr(TextUtil.aW(context.c("UseHTTPKeepAlive"), true)));
      this.jW("SimpleUploadLimit=-1");
      foreach (string p_CONFIG in context.u())
      {
        if (this.IsPassThroughConfig(p_CONFIG))
          this.jW(p_CONFIG + "=" + context.O(p_CONFIG, ""));
      }
      this.Pn(context.q("Timeout", 60));
      this.jW("TransferredDataLimit=10000000");
      AzureBlobClient.ConfigureEndpoint(this, context);
      AzureBlobClient.ConfigureAuthentication(this, context);
      yVr.i((yVr.Ok) this, context);
      yVr.u((yVr.Ol) this, context);
      yVr.y((yVr.OI) this, context);
      yVr.P((yVr.OY) this, context);
    }

    public void e(object p_HANDLE)
    {
      if (p_HANDLE is yFB)
      {
        this.progressHandler = (yFB) p_HANDLE;
        this.k(this.progressHandler);
      }
      if (!(p_HANDLE is jh))
        return;
      this.statusHandler = (jh) p_HANDLE;
    }

    public override void IC(int level, string message, string category)
    {
      if (this.progressHandler != null)
        this.progressHandler.K(level, message, category);
      else
        yVr.o(this.context, this.sensitiveUrlParams, this.logger, level, message, category);
    }

    public override void lA(int code)
    {
      try
      {
        if (this.statusHandler != null)
        {
          string p_statusLine = this.jW("StatusLine");
          if (!TextUtil.jY(p_statusLine))
          {
            string[] strArray = TextUtil.P(p_statusLine, false, ' ', false);
            string p_PROTOCOL = strArray[0];
            int p_status = TextUtil.fo(strArray[1]);
            string p_desc = TextUtil.c(" ", strArray, 2, strArray.Length);
            this.statusHandler.r(p_PROTOCOL, p_status, p_desc);
          }
        }
      }
      catch (Exception ex)
      {
      }
      if (this.progressHandler == null)
        return;
      this.progressHandler.To(code);
    }

    public string jW(string config)
    {
      try
      {
        return base.Px(config);
      }
      catch (Exception ex)
      {
        throw yw.P(ex);
      }
    }

    public override void Ip(string p_PATH, int p_FORMAT, long p_BYTES)
    {
      string resHeaders = this.kV();
      if (!TextUtil.jY(this.fileMimeType))
      {
        TextBuilder qzV = new TextBuilder();
        if (!TextUtil.jY(resHeaders))
        {
          qzV.mE((object) resHeaders);
          qzV.mE((object) "\r\n");
        }
        qzV.mE((object) "x-ms-blob-content-type: ").mE((object) this.fileMimeType);
        this.Yi(qzV.ToString());
      }
      try
      {
        base.Ip(p_PATH, p_FORMAT, p_BYTES);
      }
      finally
      {
        this.Yi(resHeaders);
      }
    }

    public void y(string p_URL, string p_PATH, string p_hash)
    {
      string resHeaders = this.kV();
      TextBuilder qzV = new TextBuilder();
      if (!TextUtil.jY(resHeaders))
      {
        qzV.mE((object) resHeaders);
        qzV.mE((object) "\r\n");
      }
      if (!TextUtil.jY(this.fileMimeType))
        qzV.mE("x-ms-blob-content-type: ").mE(this.fileMimeType).mE("\r\n");
      qzV.mE("x-ms-blob-content-md5: ").mE(p_hash);
      this.Yi(qzV.ToString());
      try
      {
        this.@in(p_URL, p_PATH);
      }
      finally
      {
        this.Yi(resHeaders);
      }
    }

    public override void A(byte[] data, string first, string second, string third, bool[] flags)
    {
      this.dataHandler.g(data, first, second, third, flags);
    }

    public void jV(byte[] p_certificate)
    {
      base.WQ(p_certificate);
    }

    public void DC(int p_TYPE, string p_STORE, string p_PASSWORD, string p_SUBJECT)
    {
      base.Dn(p_TYPE, p_STORE, p_PASSWORD, p_SUBJECT);
    }

    private static void ConfigureAuthentication(AzureBlobClient connection, ynO context)
    {
      string s_USER = context.H("user");
      string s_ACCOUNT = context.P("account", s_USER);
      string accessKey = context.H("accesskey");
      string sharedAccessSignature = context.H("AzureSharedAccessSignature");
      string token = context.H("token");
      string authScheme = context.H("");
      if (TextUtil.jY(s_ACCOUNT))
        throw StorageErrors.M("AzureStorageAccount is required to connect to Azure Blob Storage.");
      connection.L(s_ACCOUNT);
      string[] strArray1 = new string[5]
      {
        "AzureAD",
        "AzureServicePrincipal",
        "AzureServicePrincipalCert",
        "AzureStorageSAS",
        "AccessKey"
      };
      string[] p_TEST = strArray1;
      bool p_ignoreCase = true;
      bool isKnownScheme = TextUtil.Eu(p_TEST, authScheme, p_ignoreCase);
      if (yBA.k(isKnownScheme, "AccessKey", authScheme, accessKey))
      {
        yBA.H(accessKey, "AzureAccessKey");
        try
        {
          TextUtil.hY(accessKey);
          connection.d(accessKey);
        }
        catch (Exception ex)
        {
          throw yw.cj(ex, StorageErrors.L("The provided AzureAccessKey is not a valid Base-64 string. {0}", TextUtil.rY(ex)));
        }
      }
      else if (yBA.k(isKnownScheme, "AzureStorageSAS", authScheme, sharedAccessSignature))
      {
        yBA.H(sharedAccessSignature, "SharedAccessSignature");
        connection.jW("SharedAccessSignature=" + sharedAccessSignature);
      }
      else
      {
        bool p_authentication = isKnownScheme;
        string[] strArray2 = new string[3]
        {
          "AzureAD",
          "AzureServicePrincipal",
          "AzureServicePrincipalCert"
        };
        string[] p_AUTH_TYPES = strArray2;
        string p_authMode = authScheme;
        string p_oauthToken = token;
        if (yBA.v(p_authentication, p_AUTH_TYPES, p_authMode, p_oauthToken))
        {
          yBA.H(token, "OAuthAccessToken");
          connection.S("Bearer " + token);
          connection.usesOAuth = true;
        }
        else
          throw StorageErrors.M("One of the following properties is required to authenticate with Azure Blob Storage: \r\nAzureAccessKey\r\nAzureSharedAccessSignature\r\nOAuthAccessToken");
      }
    }

    private static void ConfigureEndpoint(AzureBlobClient connection, ynO context)
    {
      string s = TextUtil.aT(context.H("AzureEnvironment"), "GLOBAL");
      string s1 = ".core.windows.net";
      if (TextUtil.au(s, "USGOVT") || TextUtil.au(s, "USGOVTDOD"))
        s1 = ".core.usgovcloudapi.net";
      else if (TextUtil.au(s, "GERMANY"))
        s1 = ".core.cloudapi.de";
      else if (TextUtil.au(s, "CHINA"))
        s1 = ".core.chinacloudapi.cn";
      connection.jW("Endpoint=" + s1);
    }

    private bool IsPassThroughConfig(string p_CONFIG)
    {
      string[] p_TEST = new string[9]
      {
        "AccessKey",
        "SecretKey",
        "RemotePath",
        "User",
        "Password",
        "URL",
        "StorageBaseURL",
        "RemoteFile",
        "cdata_internal_absolute_path"
      };
      bool p_ignoreCase = true;
      return !TextUtil.Eu(p_TEST, p_CONFIG, p_ignoreCase);
    }

    public void S(Exception ex)
    {
      if (this.usesOAuth && TextUtil.Es(TextUtil.rY(ex), "Server failed to authenticate the request", true))
        throw yw.S(ErrorRecord.FromException(ex).WithSource(ErrorSource.OAUTH).BuildDefaults(), ex);
      throw yw.P(ex);
    }
  }
}
