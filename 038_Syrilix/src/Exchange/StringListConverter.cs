/*
 * Maps the EWS StringList type to a public string. Incoming values are split on commas into a
 * StringList; outgoing values go through EnumerableConverter, and an empty string replaces null.
 */
using System;
using Syrilix.Reflection.PropertyConverters;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class StringListConverter : IPropertyConverter
    {
        #region Methods

        public Type GetPublicType(Type sourceType)
        {
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type sourceType)
        {
            return sourceType == typeof(StringList);
        }

        public object ConvertToInternal(Type type, object value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            // A null value becomes an empty string, so Split yields one empty entry. Entries are
            // not trimmed, so "a, b" gives "a" and " b".
            return new StringList(value.ToString().Split(new[] { ',' }));
        }

        public object ConvertToPublic(object value)
        {
            var converter = new EnumerableConverter();
            return converter.ConvertToPublic(value) ?? string.Empty;
        }

        #endregion //Methods
    }
}
