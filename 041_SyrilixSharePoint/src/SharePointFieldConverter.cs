/*
 * Picks one converter per field type (URL, Lookup, User, DateTime, MultiChoice) and returns values
 * of any other type unchanged; null stays null in both directions without reaching a converter.
 * When writing to SharePoint it catches SystemException from the converter, logs it as a warning
 * wrapped in a FormatException, and passes the original value on. When reading, converter
 * exceptions propagate.
 */
using System;
using System.Collections.Generic;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
	internal class SharePointFieldConverter
	{
        private readonly IDictionary<SharePointFieldType, ISharePointFieldConverter> _converters
            = new Dictionary<SharePointFieldType, ISharePointFieldConverter>();

        public SharePointFieldConverter(SharePointClientContext context)
		{
            _converters.Add(SharePointFieldType.URL, new UrlConverter());
            _converters.Add(SharePointFieldType.Lookup, new LookupConverter(context));
            SharePointClientContext contextCopy = context.Clone();
            // The user converter receives GetUserId and GetUserName bound to the Web of
            // context.Clone(), not of the given context.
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
                catch (SystemException e)
                {
                    // Example: "x;#y" for a Lookup field makes int.Parse throw a FormatException,
                    // so the text "x;#y" itself is returned.
                    var formatException = new FormatException($"Couldn´t convert value '{value}' of type '{field.FieldType}' to a valid SharePoint format. ({e.Message}) Passing on original value to sharepoint.", e);
                    Logger.LogException(LoggingLevel.Warning, formatException);
                }
            }

			return value;
		}
	}
}
