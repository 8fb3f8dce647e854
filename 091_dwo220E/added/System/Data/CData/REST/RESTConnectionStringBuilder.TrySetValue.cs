using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.REST {
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Sets the property whose display name (or name) is the key, spaces and case aside, converting
    /// the value to the property's type; false when no property has that key.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      string wanted = key == null ? "" : key.Replace(" ", "");
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this, true)) {
        DisplayNameAttribute display = (DisplayNameAttribute)property.Attributes[typeof(DisplayNameAttribute)];
        string displayName = display == null || display.DisplayName == null ? "" : display.DisplayName.Replace(" ", "");
        if (property.IsReadOnly || !(String.Equals(displayName, wanted, StringComparison.OrdinalIgnoreCase) || String.Equals(property.Name, wanted, StringComparison.OrdinalIgnoreCase)))
          continue;
        object converted = value;
        if (value != null && !property.PropertyType.IsInstanceOfType(value))
          converted = property.Converter.ConvertFrom(null, Globalization.CultureInfo.InvariantCulture, Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
        property.SetValue(this, converted);
        return true;
      }
      return false;
    }
  }
}
