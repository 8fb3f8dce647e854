/*
 * Dispatches each conversion to the converter registered for the field's type and returns values
 * of every other type unchanged. Null short-circuits both directions, so no registered converter
 * ever sees null. Converting to SharePoint is forgiving: a SystemException from a converter is
 * logged as a warning and the original value goes through. Converting back has no such guard, so
 * exceptions escape to the caller.
 */
using System;
using System.Collections.Generic;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class SharePointFieldConverter
    {
        /// <remarks>
        /// Only add converters for data types that need conversion.
        /// </remarks>
        private readonly IDictionary<SharePointFieldType, ISharePointFieldConverter> _converters = new Dictionary<SharePointFieldType, ISharePointFieldConverter>();

        public SharePointFieldConverter(SharePointClientContext context)
        {
            _converters.Add(SharePointFieldType.URL, new UrlConverter());
            _converters.Add(SharePointFieldType.Lookup, new LookupConverter(context));

            // UserConverter receives methods bound to this clone's web, whereas LookupConverter
            // clones the context it is given itself.
            var contextCopy = context.Clone();

            _converters.Add(SharePointFieldType.User, new UserConverter(contextCopy.Web.GetUserId, contextCopy.Web.GetUserName));
            _converters.Add(SharePointFieldType.DateTime, new DateTimeConverter());
            _converters.Add(SharePointFieldType.MultiChoice, new MultiChoiceConverter());
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (_converters.ContainsKey(field.FieldType))
            {
                return _converters[field.FieldType].ConvertFromSharePoint(field, value);
            }

            return value;
        }

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (_converters.ContainsKey(field.FieldType))
            {
                try
                {
                    return _converters[field.FieldType].ConvertToSharePoint(field, value);
                }
                catch (SystemException ex)
                {
                    var exception = new FormatException($"Couldn´t convert value '{value}' of type '{field.FieldType}' to a valid SharePoint format. ({ex.Message}) Passing on original value to sharepoint.",
                        ex);
                    Logger.LogException(LoggingLevel.Warning, exception);
                }
            }

            return value;
        }
    }
}
