using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Redis {
	/// <summary>
	/// Lists the settings of RedisConnectionStringBuilder in the property grid in the order of the provider's setting
	/// names (the keys of RedisConnectionMetadata's catalogue), unless the grid sorts them alphabetically.
	/// </summary>
	public class RedisConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
		private static string[] properties;

		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			Control ctl = context == null ? null : context.GetService(typeof(IWindowsFormsEditorService)) as Control;
			if(ctl != null && ctl.Parent is PropertyGrid && ((PropertyGrid)ctl.Parent).PropertySort == PropertySort.Alphabetical) {
				return pdc;
			}
			return pdc.Sort(GetStoredProperties());
		}

		private static string[] GetStoredProperties() {
			if(properties == null) {
				// The provider's settings catalogue: records of 19 fields, the key first.
				string[] records = new App.ProviderMetadata.RedisConnectionMetadata().GetConnectionProperties();
				List<string> names = new List<string>();
				for(int i = 0; i + 18 < records.Length; i += 19) {
					names.Add(records[i]);
				}
				properties = names.ToArray();
			}
			return properties;
		}
	}
}
