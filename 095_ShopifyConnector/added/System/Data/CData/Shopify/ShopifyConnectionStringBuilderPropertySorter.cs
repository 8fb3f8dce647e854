using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Shopify {
	/// <summary>
	/// Lists the settings of ShopifyConnectionStringBuilder in the property grid in the order of its keywords (Keys),
	/// unless the grid sorts them alphabetically.
	/// </summary>
	public class ShopifyConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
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
			foreach(string keyword in new ShopifyConnectionStringBuilder().Keys) {
				names.Add(keyword.Replace(" ", ""));
			}
			return pdc.Sort(names.ToArray());
		}
	}
}
