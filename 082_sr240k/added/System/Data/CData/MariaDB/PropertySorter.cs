using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace System.Data.CData.MariaDB {
  /// <summary>
  /// Orders the connection-string builder's properties in a property grid as the settings
  /// catalogue (YYc) orders them: by their category's order, then their place in the category,
  /// then their name; a property the catalogue does not list comes after those of its order 99.
  /// </summary>
  public class MariaDBConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes, true);
      Dictionary<string, int[]> places = Places();
      List<PropertyDescriptor> sorted = new List<PropertyDescriptor>();
      foreach (PropertyDescriptor property in properties) sorted.Add(property);
      sorted.Sort((a, b) => {
        int[] pa = Place(places, a.Name), pb = Place(places, b.Name);
        int byCategory = pa[0].CompareTo(pb[0]);
        if (byCategory != 0) return byCategory;
        int byPlace = pa[1].CompareTo(pb[1]);
        return byPlace != 0 ? byPlace : string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
      });
      string[] names = new string[sorted.Count];
      for (int i = 0; i < names.Length; i++) names[i] = sorted[i].Name;
      return properties.Sort(names);
    }

    private static int[] Place(Dictionary<string, int[]> places, string name) {
      int[] place;
      return places.TryGetValue(name, out place) ? place : new[] { 99, int.MaxValue };
    }

    /// <summary>Category order (field 11) and place in the category (field 10) of each catalogued setting.</summary>
    private static Dictionary<string, int[]> Places() {
      Dictionary<string, int[]> places = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
      string[] catalogue = sr240k.YYc.g.Fp();
      for (int at = 0; at + 11 < catalogue.Length; at += 19) {
        places[catalogue[at]] = new[] { Number(catalogue[at + 11], 99), Number(catalogue[at + 10], int.MaxValue) };
      }
      return places;
    }

    private static int Number(string text, int missing) {
      int value;
      return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : missing;
    }
  }
}
