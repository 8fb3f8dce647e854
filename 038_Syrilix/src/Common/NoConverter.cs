/*
 * Fallback converter that claims every value and then always throws a ConversionException naming
 * the value, its runtime type when it is not null, and the target type.
 */
using System;
using System.Globalization;

namespace Syrilix.Common
{
    internal class NoConverter : IConverter
	{
		public bool CanHandle(object sourceValue, Type targetType)
		{
			return true;
		}

		public object Convert(object sourceValue, Type targetType, CultureInfo culture)
		{
			string text = string.Empty;
			if (sourceValue != null)
			{
				text = $" of type '{sourceValue.GetType()}'";
			}
			throw ErrorHandling.CreateException<ConversionException>($"Cannot convert value '{sourceValue}'{text} to type '{targetType}!");
		}
	}
}
