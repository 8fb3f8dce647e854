using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Excel {
	/// <summary>
	/// Lists the settings of ExcelConnectionStringBuilder in the property grid in the order of the provider's setting
	/// names (the ADO.NET property manager's GetSettingNames), unless the grid sorts them alphabetically.
	/// </summary>
	public class ExcelConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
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
				// The setting names are written with spaces ("Access Key"); the properties are named without them.
				List<string> names = rxo240o.ConnectionSettings.ForPlatform(null).GetSettingNames();
				string[] array = new string[names.Count];
				for(int i = 0; i < array.Length; i++) {
					array[i] = names[i].Replace(" ", "");
				}
				properties = array;
			}
			return properties;
		}
	}
}
