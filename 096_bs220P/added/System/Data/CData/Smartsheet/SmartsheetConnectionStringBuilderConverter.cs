/*
 * Lets the property grid edit each text setting and offer a list of choices for it. Both
 * conversions cast the value to string, so a non-string value comes back as null instead of
 * raising an error. Without the attribute, the base converter supplies the choices.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace System.Data.CData.Smartsheet {
	/// <summary>
	/// Converts the text settings of SmartsheetConnectionStringBuilder for the property grid: strings pass through, other
	/// values give null; the drop-down lists the setting's CandidateValueAttribute values.
	/// </summary>
	public class SmartsheetConnectionStringBuilderConverter : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			return value as string;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			return value as string;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// The attribute is looked up only when the grid supplies a property descriptor. Its
			// text is split on bare commas with no trimming, so "A, B" gives "A" and " B".
			CandidateValueAttribute attribute = context == null || context.PropertyDescriptor == null ? null
				: (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
			if(attribute != null) {
				return new StandardValuesCollection(attribute.Value.Split(','));
			}
			return base.GetStandardValues(context);
		}
	}
}
