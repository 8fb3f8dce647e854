using System;
using System.ComponentModel;

namespace System.Data.CData.REST {
	/// <summary>
	/// Lists the settings of RESTConnectionStringBuilder in the property grid as the builder declares them.
	/// </summary>
	public class RESTConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			return TypeDescriptor.GetProperties(value, attributes);
		}
	}
}
