/*
 * Serves fixed product metadata for the provider: build and product strings, lists of password and
 * secret setting names, the reserved keywords and filter operators, and a key-based lookup of
 * build information. Keywords and operators are built on first request and cached in static
 * fields, the keywords under a lock. Connector lookup and license data are handed to
 * AdapterRegistry and LicenseValidator.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EvdeFen.Sql;
using System.Data.CData.ActiveDirectory;

namespace ActiveDirectoryProvider.Settings
{
  internal sealed class ProviderInfo
  {
    public ProviderInfo()
    {
    }

    public static String BuildNumber = "8565";
    public static String DataSourceName = "Microsoft Active Directory";
    public static String ProductCode = "CDRJA";
    public static String ProviderNamespace = "System.Data.CData.ActiveDirectory";
    public static String EditionName = "ADO.NET Provider .NET Standard 2.0";
    public static String VersionString = "23.0.8565.0";
    public static String ProductName = "CData ADO.NET Provider for Microsoft Active Directory 2023 (.NET Standard)";
    
    private static String[] passwordSettingNames = new String[] { "FirewallPassword", "OdaPassword", "Password", "PWD" };
    private static String[] secretSettingNames = new String[] { "OAuthEncryptKey", "OEMKey", "PLI" };
    
    /// <summary>
    /// Returns one comma-separated string, trailing comma included, created once under
    /// reservedKeywordsLock.
    /// </summary>
    public static String GetReservedKeywords()
    {
      lock (reservedKeywordsLock)
      {
        if (reservedKeywords == null)
        {
          reservedKeywords = "assignedid,orderby,limit,like,select,insert,update,delete,";
        }

        return reservedKeywords;
      }
    }

    /// <summary>
    /// Built on the first call, with the comparison operators first and then AND and OR; later
    /// calls return the same array.
    /// </summary>
    public static String[] GetOperators()
    {
      if (operators == null)
      {
        List<String> list = new List<String>();
        list.Add("=");
        list.Add(">=");
        list.Add("<=");
        list.Add("!=");
        list.Add("LIKE");
        list.Add("AND");
        list.Add("OR");
        operators = list.ToArray();
      }

      return operators;
    }

    /// <summary>
    /// Returns null for names that AdapterRegistry does not know.
    /// </summary>
    public static AdapterHandle GetConnector(String name)
    {
      return AdapterRegistry.FindAdapter(name);
    }

    /// <summary>
    /// These getters return the shared static arrays themselves, not copies.
    /// </summary>
    public static String[] GetSecretSettingNames()
    {
      return secretSettingNames;
    }

    public static String[] GetPasswordSettingNames()
    {
      return passwordSettingNames;
    }

    /// <summary>
    /// Both the empty and the ignored setting lists have zero entries.
    /// </summary>
    public static String[] GetEmptySettingNames()
    {
      return emptySettingNames;
    }

    public static String[] GetIgnoredSettingNames()
    {
      return ignoredSettingNames;
    }

    /// <summary>
    /// A new FipsConfigurator receives the setting text UseFIPSCompliantAPI=true through its e
    /// method.
    /// </summary>
    public static void EnableFipsMode()
    {
      var configurator = new FipsConfigurator();
      configurator.e("UseFIPSCompliantAPI=true");
    }

    private static String[] emptySettingNames = new String[0];
    private static String[] ignoredSettingNames = new String[0];
    private static String[] operators;
    private static String reservedKeywords;
    private static Object reservedKeywordsLock = new Object();
    

    /// <summary>
    /// Keys are tested in order with StringUtilities.UX, and the first match wins; unknown keys
    /// give null. SNO also gives null when LicenseValidator.I throws, instead of passing the
    /// exception on.
    /// </summary>
    public static String GetBuildInfo(String key)
    {
      
      if (StringUtilities.UX("Product", key))
      {
        return ProductName;
      }
      else if (StringUtilities.UX("Edition", key))
      {
        return EditionName;
      }
      else if (StringUtilities.UX("Version", key))
      {
        // Returns the same text as VersionString but as a separate literal, so changing one does
        // not change the other.
        return "23.0.8565.0";
      }
      else if (StringUtilities.UX("Datasource", key))
      {
        return DataSourceName;
      }
      else if (StringUtilities.UX("NodeId", key))
      {
        return NodeIdentity.j();
      }
      else if (StringUtilities.UX("HelpURL", key))
      {
        return "https://docs.example/help/CDJ/ado/default.htm";
      }
      else if (StringUtilities.UX("SKU", key))
      {
        return "CDJ";
      }
      else if (StringUtilities.UX("Lang", key))
      {
        return "en";
      }
      else if (StringUtilities.UX("License", key))
      {
        return LicenseValidator.e();
      }
      else if (StringUtilities.UX("Location", key))
      {
        // Path of the assembly that holds this class.
        return Assembly.GetExecutingAssembly().Location;
      }
      else if (StringUtilities.UX("Environment", key))
      {
        // Version of the running common language runtime.
        return Environment.Version.ToString();
      }
      else if (StringUtilities.UX("DataSyncVersion", key))
      {
        return "Standard";
      }
      else if (StringUtilities.UX("DataSyncCategory", key))
      {
        return "Source";
      }
      else if (StringUtilities.UX("AppCfg", key))
      {
        return "";
      }
      else if (StringUtilities.UX("DefaultLocation", key))
      {
        return GetDefaultLocation();
      }
      else if (StringUtilities.UX("RealDB", key))
      {
        return "false";
      }
      else if (StringUtilities.UX("MarketingCategory", key))
      {
        return "database";
      }
      else if (StringUtilities.UX("WhiteLabel", key))
      {
        return "false";
      }
      else if (StringUtilities.UX("SNO", key))
      {
        try
        {
          return LicenseValidator.I(null, null, null);
        }
        catch (Exception)
        {
          return null;
        }
      }

      return null;
    }

    public static LicenseInfo GetLicenseInfo()
    {
      return LicenseValidator.k();
    }

    public static Boolean IsSupported = true;

    /// <summary>
    /// The %APPDATA% part is returned as literal text; nothing here expands it.
    /// </summary>
    private static String GetDefaultLocation()
    {
      return "%APPDATA%\\CData\\ActiveDirectory Data Provider\\Schema";
    }
  }
}
