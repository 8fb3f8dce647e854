using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Smartsheet {
	/// <summary>
	/// Lists the settings of SmartsheetConnectionStringBuilder in the property grid in the order of the builder's keys
	/// (their names without spaces), unless the grid sorts them alphabetically.
	/// </summary>
	public class SmartsheetConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			Control ctl = context == null ? null : context.GetService(typeof(IWindowsFormsEditorService)) as Control;
			if(ctl != null && ctl.Parent is PropertyGrid && ((PropertyGrid)ctl.Parent).PropertySort == PropertySort.Alphabetical) {
				return pdc;
			}
			List<string> names = new List<string>();
			foreach(string key in ((SmartsheetConnectionStringBuilder)value).Keys) {
				names.Add(key.Replace(" ", ""));
			}
			return pdc.Sort(names.ToArray());
		}
	}
}
