using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Square {
	/// <summary>
	/// Controls the display order of properties for System.Data.CData.Square.SquareConnectionStringBuilder
	/// in design-time environments.
	/// </summary>
	public class SquareConnectionStringBuilderPropertySorter : System.ComponentModel.ExpandableObjectConverter {
		/// <summary>
		/// Returns whether or not properties are supported from a ITypeDescriptorContext.
		/// </summary>
		/// <param name="context">A ITypeDescriptorContext instance.</param>
		/// <returns>Whether or not properties are supported from that instance.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
    
		/// <summary>
		/// Returns the properties for this instance of a component.
		/// </summary>
		/// <param name="context">A ITypeDescriptorContext that represents this
		/// component's context on the container and in the property grid.</param>
		/// <param name="value">An Object containing the value of this property.</param>
		/// <param name="attributes">An array of type Attribute that is used for filtering.</param>
		/// <returns>A PropertyDescriptorCollection with the properties that are exposed for this data type.</returns>
		public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
			System.ComponentModel.ITypeDescriptorContext context,
			object value,
			Attribute[] attributes) {
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			System.Windows.Forms.Control ctl = context.GetService(typeof(IWindowsFormsEditorService)) as System.Windows.Forms.Control;
      
			// When the grid is in alphabetical mode the unsorted collection is returned so the
			// grid can order it itself; any other mode gets the stored order.
			if (ctl != null && ctl.Parent is PropertyGrid && ((PropertyGrid)ctl.Parent).PropertySort == PropertySort.Alphabetical)
				return pdc;

			// Properties are ordered by the names in the stored array; names missing from it
			// follow in the collection's default order.
			return pdc.Sort(GetStoredProperties());
		}

		/// <summary>
		/// Built lazily on first use and kept for the life of the process, so later changes to the
		/// property entries are not picked up.
		/// </summary>
		private static string[] PROPERTIES = null;
    
		/// <summary>
		/// Two threads arriving at once may both build the array; the last assignment wins, and
		/// both copies hold the same names.
		/// </summary>
		private static string[] GetStoredProperties() {
			if (PROPERTIES == null) {
				// The order of the returned entries is the display order used by GetProperties.
				global::SquareConnector.PropertyEntry[] range = global::SquareConnector.ConnectionWrapper.GetPropertyEntries(null);
				string[] array = new string[range.Length];
				for (int i = 0; i < array.Length; i++) {  
					array[i] = range[i].Name;
				}
				PROPERTIES = array;
			}

			return PROPERTIES;
		}
	}
}
