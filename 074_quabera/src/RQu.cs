/*
 * Serves fixed descriptive data for a data provider: capability and operator lists, groups of
 * connection property names, and named metadata values looked up by qM. Shared state is limited to
 * the lazily built capability string (guarded by SyncRoot) and operator array. RQN maps a product
 * name to a provider object by matching it in one array and using the same index in a parallel key
 * array, then wraps the result in GJ.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
namespace quabera
{
  sealed class RQu
  {
    public static string fpd = "8257";
    public static string f = "Google Contacts";
    public static string k = "ECRHA";
    public static string R = "System.Data.CData.GoogleContacts";
    public static string Y = "ADO.NET Provider .NET 4.0";
    public static string U = "22.0.8257.0";
    public static string p = "CData ADO.NET Provider for Google Contacts 2022";
    /// <summary>
    /// These arrays are returned by reference from Q, H, u and I, so any change a caller makes to
    /// an element is seen by every later caller.
    /// </summary>
    private static string[] PasswordProperties = new string[]{"FirewallPassword","OAuthJWTCertPassword","OdaPassword","Password","ProxyPassword","PWD"};
    private static string[] SensitiveProperties = new string[]{"OAuthAccessToken","OAuthClientSecret","OAuthEncryptKey","OAuthJWTCert","OAuthRefreshToken","OAuthVerifier","OEMKey","PLI"};
    private static string[] OAuthTokenProperties = new string[]{"OAuthAccessToken","OAuthExpiresIn","OAuthRefreshToken","OAuthTokenTimestamp"};
    private static string[] ExtraProperties = new string[]{};
    private static string[] SupportedOperators;
    /// <summary>
    /// Guards only the lazy creation and read of Capabilities in T.
    /// </summary>
    private static object SyncRoot = new object();
    private static string Capabilities = null;
    public static bool fpg = true;
    /// <summary>
    /// Builds the comma-separated capability list on the first call and returns the same string
    /// after that; note the trailing comma after the last entry.
    /// </summary>
    public static string T()
    {
      bool lockTaken = false;
      string result;
      object lockObject = default(object);
      try
      {
        // The ref lockTaken form lets the finally block call Exit only when Enter really took the
        // lock.
        Monitor.Enter(lockObject = SyncRoot, ref lockTaken);
        if (Capabilities == null)
        {
          Capabilities = "oauth,select,insert,update,delete,bulkinsert,bulkupdate,bulkdelete,";
        }
        result = Capabilities;
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(lockObject);
        }
      }
      return result;
    }

    /// <summary>
    /// Fills the array on the first call with three operators ("=", "AND", "IN") and returns that
    /// same array on later calls.
    /// </summary>
    public static string[] m()
    {
      if (SupportedOperators == null)
      {
        List<string> list = new List<string>();
        list.Add("=");
        list.Add("AND");
        list.Add("IN");
        SupportedOperators = list.ToArray();
      }
      return SupportedOperators;
    }

    /// <summary>
    /// Returns null when RQN.T finds no match for product.
    /// </summary>
    public static GJ qh(string product)
    {
      GJ settings = RQN.T(product);
      return settings;
    }

    public static string[] H()
    {
      string[] properties = SensitiveProperties;
      return properties;
    }

    public static string[] Q()
    {
      string[] properties = PasswordProperties;
      return properties;
    }

    public static string[] u()
    {
      string[] properties = OAuthTokenProperties;
      return properties;
    }

    public static string[] I()
    {
      string[] properties = ExtraProperties;
      return properties;
    }

    public static void e()
    {
      new xB().T("UseFIPSCompliantAPI=true");
    }

    /// <summary>
    /// Checks the name against each known key in turn and returns the value of the first match; a
    /// name matching none returns null.
    /// </summary>
    public static string qM(string name)
    {
      if (CT.Og("Product", name))
      {
        return p;
      }
      if (CT.Og("Edition", name))
      {
        return Y;
      }
      if (CT.Og("Version", name))
      {
        // A literal that equals U rather than a read of U, so editing U does not change this
        // result.
        return "22.0.8257.0";
      }
      if (CT.Og("Datasource", name))
      {
        return f;
      }
      if (CT.Og("NodeId", name))
      {
        return QeV.k();
      }
      if (CT.Og("HelpURL", name))
      {
        return "https://docs.example/help/ECH/ado/default.htm";
      }
      if (CT.Og("SKU", name))
      {
        return "ECH";
      }
      if (CT.Og("Lang", name))
      {
        return "en";
      }
      if (CT.Og("License", name))
      {
        return RwR.o();
      }
      if (CT.Og("Location", name))
      {
        // Path of the assembly that contains this code.
        return Assembly.GetExecutingAssembly().Location;
      }
      if (CT.Og("Environment", name))
      {
        // Version of the running common language runtime.
        return Environment.Version.ToString();
      }
      if (CT.Og("DataSyncVersion", name))
      {
        return "Starter";
      }
      if (CT.Og("DataSyncCategory", name))
      {
        return "Source";
      }
      if (CT.Og("AppCfg", name))
      {
        return "OAUTH_WEB";
      }
      if (CT.Og("DefaultLocation", name))
      {
        // The path is returned with %APPDATA% still unexpanded, so the caller must expand it.
        return GetDefaultLocation();
      }
      if (CT.Og("RealDB", name))
      {
        return "false";
      }
      if (CT.Og("MarketingCategory", name))
      {
        return "collaboration";
      }
      if (CT.Og("WhiteLabel", name))
      {
        return "false";
      }
      if (CT.Og("SNO", name))
      {
        try
        {
          // Any exception here becomes a null result instead of reaching the caller.
          return RwR.I(null, null, null);
        }
        catch (Exception)
        {
          return null;
        }
      }
      return null;
    }

    public static xdJ j()
    {
      xdJ license = RwR.T();
      return license;
    }

    private static string GetDefaultLocation()
    {
      string location = "%APPDATA%\\CData\\GoogleContacts Data Provider\\Schema";
      return location;
    }
  }

  class RQN
  {
    /// <summary>
    /// Must stay parallel to ProviderKeys: the index of a match in L picks the key at the same
    /// index, so both arrays need equal length and order.
    /// </summary>
    public static readonly string[] L = new string[]{"ado","cloudhub","apiserver","sync","arcesb","xls","rssis","bt"};
    private static readonly string[] ProviderKeys = new string[]{"ado","datahubh","odatah","synch","connector","xls","rssis","bt"};
    /// <summary>
    /// Compares names ignoring case under the current culture. For example "CloudHub" matches index
    /// 1, which picks "datahubh" and so an RQm. With no match num stays -1, the loop breaks and
    /// null is returned.
    /// </summary>
    public static GJ T(string name)
    {
      int num = -1;
      int num2 = 0;
      string[] array = L;
      while (true)
      {
        if (num2 < array.Length)
        {
          string strB = array[num2];
          if (!strB.Equals(name, StringComparison.CurrentCultureIgnoreCase))
          {
            num2++;
            continue;
          }
          num = num2;
        }
        if (num == -1)
        {
          break;
        }
        // Every entry in ProviderKeys has a case in CreateProvider, so for any matched name this
        // returns a provider rather than null.
        GG gG = CreateProvider(ProviderKeys[num]);
        if (gG != null)
        {
          return new GJ(gG);
        }
        return null;
      }
      return null;
    }

    /// <summary>
    /// Builds a new provider object per call for a known key; any other key gives null.
    /// </summary>
    private static GG CreateProvider(string key)
    {
      if ("ado".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RQY();
      }
      if ("datahubh".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RQm();
      }
      if ("odatah".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RQe();
      }
      if ("synch".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RQZ();
      }
      if ("connector".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RwB();
      }
      if ("xls".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new Rwx();
      }
      if ("rssis".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new RwQ();
      }
      if ("bt".Equals(key, StringComparison.CurrentCultureIgnoreCase))
      {
        return new Rww();
      }
      return null;
    }
  }
}
