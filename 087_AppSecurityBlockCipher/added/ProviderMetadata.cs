using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace App.Security.BlockCipher
{
    /// <summary>
    /// The base of the connection-settings catalogs. Each catalog gives its settings as one flat array of 15 strings
    /// a setting, through its GetPropertyMetadata or GetConnectionProperties (Records reads whichever it has).
    /// </summary>
    internal abstract class ProviderMetadataBase
    {
        public const int RecordSize = 15;

        public string[] Records()
        {
            MethodInfo method = GetType().GetMethod("GetPropertyMetadata") ?? GetType().GetMethod("GetConnectionProperties");
            return (string[])method.Invoke(this, null);
        }
    }

    /// <summary>The connection-settings catalog that a hosting product uses (ProviderLocator.FindProvider).</summary>
    internal sealed class ProviderHandle
    {
        public readonly ProviderMetadataBase Metadata;

        public ProviderHandle(ProviderMetadataBase metadata)
        {
            Metadata = metadata;
        }

        /// <summary>The 15 fields of the named setting, or null when the catalog has no such setting.</summary>
        public string[] Find(string name)
        {
            string[] records = Metadata.Records();
            for (int i = 0; i + ProviderMetadataBase.RecordSize <= records.Length; i += ProviderMetadataBase.RecordSize)
            {
                if (StringHelper.QK(records[i], name))
                {
                    string[] record = new string[ProviderMetadataBase.RecordSize];
                    Array.Copy(records, i, record, 0, record.Length);
                    return record;
                }
            }
            return null;
        }
    }

    /// <summary>Matches a table name or location against a pattern, ignoring case; "*" stands for any run of characters.</summary>
    internal static class UrlMatcher
    {
        public static bool IsMatch(string pattern, string value)
        {
            if (pattern == null || value == null)
            {
                return false;
            }
            return Regex.IsMatch(value, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }

    /// <summary>The licence state of the provider as ProviderInfo reports it.</summary>
    internal sealed class ProviderConfig
    {
        /// <summary>Whether a valid licence was found; none is installed or made here.</summary>
        public readonly bool Licensed;
    }

    /// <summary>
    /// The provider's licence check. No licence file, product key, runtime key (RTK) or OEM key is installed or
    /// accepted here, so the check lets nothing pass: the serial lookup fails and the state reads "not licensed".
    /// </summary>
    internal static class LicenseHelper
    {
        /// <summary>The licence text shown for the "License" setting.</summary>
        public static string c()
        {
            return "No valid license was found for " + ProviderInfo.ProductTitle + ".";
        }

        /// <summary>The serial number of the licence that the keys (product key, runtime key, OEM key) or the installed licence give.</summary>
        public static string I(string productKey, string runtimeKey, string oemKey)
        {
            throw new ProviderException("LICENSE", "Could not find a valid license for " + ProviderInfo.ProductName + "; the given key is not accepted.");
        }

        public static ProviderConfig I()
        {
            return new ProviderConfig();
        }
    }

    /// <summary>The id of the machine the provider runs on.</summary>
    internal static class MachineIdentity
    {
        public static string n()
        {
            return Environment.MachineName;
        }
    }
}
