using System;
using System.Collections.Generic;

namespace sr240k {
  /// <summary>
  /// Named values (request headers and the like), names compared ignoring case: S sets, R
  /// gets (null when absent), Clone copies.
  /// </summary>
  internal sealed class CaseInsensitiveValues : ICloneable {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public void S(string name, object value) {
      values[name] = value;
    }

    public object R(string name) {
      object value;
      return name != null && values.TryGetValue(name, out value) ? value : null;
    }

    public bool ContainsKey(string name) {
      return name != null && values.ContainsKey(name);
    }

    /// <summary>The names set, as they were first given.</summary>
    public ICollection<string> Names() {
      return values.Keys;
    }

    public object Clone() {
      CaseInsensitiveValues copy = new CaseInsensitiveValues();
      foreach (KeyValuePair<string, object> pair in values) copy.values[pair.Key] = pair.Value;
      return copy;
    }
  }

  /// <summary>Marks the part's result sets (MariaDBResultSet).</summary>
  internal interface ZJ {
  }

  /// <summary>Marks the part's result sets (MariaDBResultSet).</summary>
  internal interface OAS {
  }

  /// <summary>Marks the part's data access (MariaDBDataAccess).</summary>
  internal interface OAW {
  }
}

namespace sr240k {
  /// <summary>
  /// Marks the part's settings catalogues (flat string tables, 19 strings a setting: YYK, YYb,
  /// YYc, ConnectionPropertyTable, PropertyCatalog); nothing in the part reads them through it.
  /// </summary>
  internal interface nY {
  }
}
