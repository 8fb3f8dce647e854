using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;

namespace AnalyticsConnector {
  /// <summary>
  /// The provider's licence checks. No licence file, runtime key (RTK) or OEM key of the maker comes with the project,
  /// so none passes: no key is accepted and none is made.
  /// </summary>
  internal static class LicenseValidator {
    private const string Refused = "The provider's licence could not be validated: no valid runtime key (RTK) or OEM key was given.";

    /// <summary>Whether an OEM key is valid: none is.</summary>
    public static bool ValidateOemKey(string key) {
      return false;
    }

    /// <summary>Validates a runtime key for the product (daysLeft stays as it is): every key is refused.</summary>
    public static void Validate(int product, Type type, string rtk, ref int daysLeft) {
      throw new LicenseException(type, null, Refused);
    }

    /// <summary>Checks the installed licence (code: how far the check came; serial: its serial number): there is none.</summary>
    public static void Validate(int product, Type type, ref int code, ref string serial, bool quiet) {
      throw new LicenseException(type, null, Refused);
    }

    /// <summary>The runtime key an installed development licence gives: there is none, so no key.</summary>
    public static string GetRuntimeKey(int product, Type type, ref int daysLeft) {
      return null;
    }

    /// <summary>Checks a runtime key: 0 when valid; every key gives 1.</summary>
    public static int CheckRuntimeKey(int product, string rtk) {
      return 1;
    }

    /// <summary>The installed licence, as the provider's information tells it.</summary>
    public static string K() {
      return "No licence is installed.";
    }

    /// <summary>The installed licence's serial number: there is none.</summary>
    public static string g(string product, string key, string node) {
      throw new LicenseException(typeof(LicenseValidator), null, Refused);
    }

    /// <summary>The installed licence: there is none.</summary>
    public static License2 c() {
      return null;
    }
  }

  /// <summary>An installed licence's details (no licence is installed, so none is made).</summary>
  internal sealed class License2 {
    private License2() {
    }
  }

  /// <summary>The licence key's text (GetString: the key bytes, without their ending NUL) and the machine's node id.</summary>
  internal static class LicenseHelper {
    public static string GetString(byte[] data, int offset, int length) {
      return Encoding.Default.GetString(data, offset, length).TrimEnd('\0');
    }

    public static string GetNodeId() {
      return Environment.MachineName;
    }

    public static string M() {
      return GetNodeId();
    }
  }

  /// <summary>The licence context the connection validates in (a run-time context that holds no saved keys).</summary>
  internal class LicenseContextImpl : LicenseContext {
  }

  /// <summary>A table of connection properties for a host of the provider (GetPropertyMetadata: 19 slots a property).</summary>
  internal interface ProviderBase {
    string[] GetPropertyMetadata();
  }

  /// <summary>The properties of a host, found by ProviderRegistry.</summary>
  internal class ProviderHandle {
    internal readonly ProviderBase Provider;

    public ProviderHandle(ProviderBase provider) {
      Provider = provider;
    }
  }

  /// <summary>The property tables of the hosts whose tables are in no part: none is listed for them.</summary>
  internal abstract class UnlistedHostProperties : ProviderBase {
    public string[] GetPropertyMetadata() {
      return new string[0];
    }
  }

  internal sealed class AdoProvider : UnlistedHostProperties {
  }

  internal sealed class DataHubProvider : UnlistedHostProperties {
  }

  internal sealed class ODataProvider : UnlistedHostProperties {
  }

  internal sealed class XlsProvider : UnlistedHostProperties {
  }

  internal sealed class RssProvider : UnlistedHostProperties {
  }

  internal sealed class BtProvider : UnlistedHostProperties {
  }

  /// <summary>The base of the About property's editor: the value stays as it is.</summary>
  public abstract class pGR : UITypeEditor {
    protected object W(int product, ITypeDescriptorContext context, IServiceProvider provider, object value) {
      return value;
    }
  }
}
