/*
 * Exposes any ServiceId-derived value as a read-only string: reads return its ToString text, or an
 * empty string for null, and writes always throw NotSupportedException.
 */
using System;
using Syrilix.Reflection.PropertyConverters;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class IdPropertyConverter : IPropertyConverter
    {
        /// <summary>
        /// The public type is string whatever the source type.
        /// </summary>
        public Type GetPublicType(Type sourceType)
        {
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type sourceType)
        {
            return typeof (ServiceId).IsAssignableFrom(sourceType);
        }

        public object ConvertToInternal(Type type, object value)
        {
            throw new NotSupportedException("ID can not be written to!");
        }

        public object ConvertToPublic(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
    }
}
