using System;
using System.Data.Common;

namespace System.Data.CData.REST 
{
  /// <summary>
  /// RESTConnectionStringBuilder objects provide a strongly typed class 
  /// that provides a simple way to create and manage the contents of 
  /// connection strings used by the RESTConnection class.
  /// </summary>
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder
  {
    /// <summary>
    /// Returns rather than throws the exception, so callers write "throw InvalidKeyword(name)".
    /// </summary>
    private Exception InvalidKeyword(string keyword) {
      return new ArgumentException(String.Format("Keyword not supported: '{0}'", keyword));
    }
    private void SetValue(string key, object value) {
      // Null is passed through rather than converted, so a null value removes the key from the
      // builder; any other value is stored as its string form.
      base[key] = value == null ? null : Convert.ToString(value);
    }

  } //RESTConnectionStringBuilder
}
