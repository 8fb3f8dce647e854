/*
 * Shows EWS ServiceId values, including derived ID types, as read-only strings. A null value
 * becomes an empty string, and any attempt to write an ID throws NotSupportedException.
 */
using System;
using Syrilix.Reflection.PropertyConverters;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class IdPropertyConverter : IPropertyConverter
	{
		public Type GetPublicType(Type sourceType)
		{
			return typeof(string);
		}

		public bool CanConvertFromInternalType(Type sourceType)
		{
			return typeof(ServiceId).IsAssignableFrom(sourceType);
		}

		public object ConvertToInternal(Type type, object value)
		{
			throw new NotSupportedException("ID can not be written to!");
		}

		public object ConvertToPublic(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return value.ToString();
		}
	}
}
