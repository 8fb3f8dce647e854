using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

namespace System.Data.CData.Square {
	/// <summary>
	/// Converts an object to and from a string for use by System.Data.CData.Square.SquareConnectionStringBuilder
 	/// components in all CData ADO.NET Providers.
 	/// </summary>
	public class SquareConnectionStringBuilderConverter : TypeConverter {
		/// <summary>
		/// Returns whether or not this converter can convert a value to a given type.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext instance</param>
		/// <param name="destType">Destination type to check</param>
		/// <returns>Whether or not the conversion can be made.</returns>
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destType) 
		{
			// Always true, so the property grid treats every value as convertible; ConvertTo
			// decides what actually comes back.
			return true;
		}
		/// <summary>
		/// Returns whether or not this converter can convert a value of a given type.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext instance</param>
		/// <param name="srcType">Source type to check</param>
		/// <returns>Whether or not the conversion can be made</returns>
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type srcType)
		{
			// Always true, so any typed or pasted value is accepted for conversion.
			return true;
		}
		/// <summary>
		/// Attempts to convert a value to a string.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext instance</param>
		/// <param name="culture">CultureInfo instance</param>
		/// <param name="value">A value to convert</param>
		/// <param name="destType">Destination type</param>
		/// <returns>The converted value.</returns>
		public override object ConvertTo(
			System.ComponentModel.ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value,
			Type destType ) {
			// Non-string values become null rather than a formatted string, whatever destType is
			// requested.
			return value as string;
		}
		/// <summary>
		/// Attempts to convert a string to a typed value.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext instance</param>
		/// <param name="culture">CultureInfo instance</param>
		/// <param name="value">A value to convert</param>
		/// <returns>The converted value.</returns>
		public override object ConvertFrom(
			System.ComponentModel.ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value ) {
			// Strings pass through unchanged; any other input type yields null.
			return value as string;
		}
		/// <summary>
		/// Whether or not this converter provides a set of available values.
		/// </summary>
		/// <param name="context">A ITypeDescriptorContext instance.</param>
		/// <returns>Whether or not this converter provides a set of available values.</returns>
		public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
			// Always true, so the grid offers a drop-down even when no CandidateValueAttribute is
			// present.
			return true;
		}
		/// <summary>
		/// Returns a collection of candidate values, if provided via CandidateValueAttribute.
		/// </summary>
		/// <param name="context">A ITypeDescriptorContext instance.</param>
		/// <returns>A collection of candidate values.</returns>
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
			// Get the CandidateValues attribute if it exists
			CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
          
			// The descriptor lookup yields null when the property has no CandidateValueAttribute,
			// which selects the base behaviour below.
			if (attribute != null)	{
				// Split the candidate values
				string values = (string)attribute.Value;
				// Splits on commas with no trimming, so "A, B" gives "A" and " B", and an empty
				// attribute value gives one empty entry.
				return new StandardValuesCollection(values.Split(','));
			}
			else	{
				// Candidate values not specified
				return base.GetStandardValues(context);
			}
		}
	}
}
