using System;
using System.Collections.Generic;

namespace EvdeFen.MariaDB {
  /// <summary>
  /// The settings of one connection, each under its unspaced name ("MaxRows") and its display
  /// name ("Max Rows"); NameComparer compares names ignoring case.
  /// </summary>
  internal abstract class ConnectionPropertiesBase {
    protected static readonly StringComparer NameComparer = StringComparer.OrdinalIgnoreCase;

    public abstract void ResetDefaults();
    public abstract bool ResetProperty(string name);
    public abstract List<string> GetPropertyNames();
    public abstract bool IsKnownProperty(string name);
    public abstract bool TryGetValue(string name, out object value);
    public abstract bool TrySetValue(string name, object value);
    public abstract string GetDisplayName(string name);
    public abstract void AddMissingDefaults(PropertyTable properties);
  }

  /// <summary>Setting values by key; keys are compared as PropertyKeys.ToLookupKey forms them.</summary>
  internal sealed class PropertyTable {
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public bool ContainsKey(string key) {
      return key != null && values.ContainsKey(PropertyKeys.ToLookupKey(key));
    }

    public void Set(string key, string value) {
      values[PropertyKeys.ToLookupKey(key)] = value;
    }
  }

  /// <summary>
  /// The two forms of a setting's key: ToLookupKey lower case without spaces ("maxrows"),
  /// ToKeyName the name as written, without spaces ("MaxRows").
  /// </summary>
  internal static class PropertyKeys {
    public static string ToLookupKey(string name) {
      return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
    }

    public static string ToKeyName(string name) {
      return name == null ? null : name.Replace(" ", "");
    }
  }
}
