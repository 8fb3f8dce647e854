using System;
using System.ComponentModel;
using System.Globalization;

namespace System.Data.CData.SendGrid {

  /// <summary>
  /// Converts connection string property values and offers their candidate values.
  /// </summary>
  public class SendGridConnectionStringBuilderConverter : TypeConverter {
    /// <summary>
    /// Returns whether this object is supported.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
      return true;
    }

    /// <summary>
    /// Returns whether this converter can convert an string to the type of the converter.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
      return true;
    }

    /// <summary>
    /// Converts the given value to the type of the converter.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
      // Any non-string value converts to null rather than throwing, even though CanConvertTo
      // reports every type as supported.
      return value as string;
    }

    /// <summary>
    /// Converts the given value into a string.
    /// </summary>
    /// <param name="context">Contextual information.</param>
    /// <param name="culture">Culture-specific information.</param>
    /// <param name="value">The value to convert.</param>
    /// <returns>The value as a string, or null if the value is not a string.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      // A non-string value comes back as null, so the grid sees no value instead of an error.
      return value as string;
    }

    /// <summary>
    /// Returns whether standard values are supported.
    /// </summary>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    /// <summary>
    /// Returns the candidate values declared for the property.
    /// </summary>
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      // Only a property marked with CandidateValueAttribute yields a list. The context and its
      // PropertyDescriptor are used without a null check, so this converter must only be called
      // from a property grid that supplies both.
      CandidateValueAttribute candidate = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if(candidate != null) {
        String value = candidate.Value;
        // A comma-separated declaration such as "A,B,C" gives three entries. Spaces around a comma
        // are kept as part of the entry, so " B" and "B" differ.
        return new StandardValuesCollection(value.Split(','));
      }
      return base.GetStandardValues(context);
    }
  }
}
