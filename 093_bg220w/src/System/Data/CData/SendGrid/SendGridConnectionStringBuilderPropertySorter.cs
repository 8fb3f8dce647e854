/*
 * Exposes the connection string builder's properties in the order that ConnectionProperties
 * declares them. When the hosting PropertyGrid is set to alphabetical sort, it leaves them
 * unsorted so the grid's own ordering applies.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using ProviderCore;

namespace System.Data.CData.SendGrid {

  /// <summary>
  /// Custom TypeConverter attribute implementation for SendGridConnectionStringBuilder.
  /// </summary>
  public class SendGridConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    /// <summary>
    /// Returns whether this object supports properties.
    /// </summary>
    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }
    /// <summary>
    /// Retains the order in which the properties are saved in the assembly.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(value, attributes);
      // Only a Control returned as the editor service, whose parent is a PropertyGrid, can trigger
      // the alphabetical bypass.
      Control control = context.GetService(typeof(IWindowsFormsEditorService)) as Control;
      if(control != null && control.Parent is PropertyGrid && ((PropertyGrid)control.Parent).PropertySort == PropertySort.Alphabetical) {
        return collection;
      }
      // Sort(string[]) puts the named properties first in array order, then sorts the remaining
      // ones by name.
      return collection.Sort(GetStoredProperties());
    }
    private static string[] GetStoredProperties() {
      // The name list is built from GetConnectionPropertyInfo(null) on the first call and reused
      // from the static field afterwards.
      if(PROPERTIES == null) {
        ConnectionPropertyInfo[] info = ConnectionProperties.GetConnectionPropertyInfo(null);
        string[] names = new string[info.Length];
        for (int i=0;i<names.Length;i++) {
          names[i] = info[i].Name;
        }
        PROPERTIES = names;
      }
      return PROPERTIES;
    }
    private static string[] PROPERTIES = null;
  }
}
