/*
 * Converts date fields read from SharePoint to local time. A DateTime is passed through
 * ToLocalTime, while a parseable string is taken as UTC, converted, and triggers a warning once
 * per converter instance. Values written to SharePoint are returned unchanged.
 */
using System;
using Syrilix.Diagnostics;

namespace Syrilix.SharePoint
{
    internal class DateTimeConverter : ISharePointFieldConverter
    {
        private bool _stringWarningLogged;

        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            return value;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            // Null and the empty string both mean no date. A whitespace-only or unparseable string
            // skips the branch below and fails the DateTime cast with InvalidCastException.
            if (value == null || value as string == string.Empty)
            {
                return null;
            }

            // Recurring event date is passed as string (see SPQueryParser.ParseEvent())
            if (value is string stringValue
                && !string.IsNullOrWhiteSpace(stringValue)
                && DateTime.TryParse(stringValue, out DateTime dateTime))
            {
                LogWarning(field);
                // Forces UTC whatever kind TryParse produced, so ToLocalTime always applies the
                // local offset.
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                return dateTime.ToLocalTime();
            }

            // Datetime value is always provided as local time.
            return ((DateTime)value).ToLocalTime();
        }

        private void LogWarning(IFieldDefinition field)
        {
            if (_stringWarningLogged)
            {
                return;
            }

            Logger.Write(LoggingLevel.Warning, $"The DateTime field {field.DisplayName} will be converted from a " +
                "string value without time zone information which may lead to a wrong time zone. If so, please use " +
                "a dynamic column to convert it to the expected time zone.");
            _stringWarningLogged = true;
        }
    }
}
