/*
 * Evidence that holds a date but exposes it as "dd.MM.yyyy" text, so the inherited checksum hashes
 * that text while subclasses read the DateTime through DateTimeValue.
 */
using System;

namespace Syrilix.License.Base
{
    public class DateLicenseEvidence : LicenseEvidence
    {
        private DateTime _date;
        
        public override object Value
        {
            get { return DateTimeConverter.ToString(_date); }
            // Accepts a DateTime, a string in the DateTimeConverter format, or a long read as
            // ticks; any other value, including null, leaves the date unchanged.
            set
            {
                if (value is DateTime)
                {
                    _date = (DateTime) value;
                }

                var stringValue = value as string;
                if (stringValue != null)
                {
                    try
                    {
                        _date = DateTimeConverter.Parse(stringValue);
                    }
                    catch(Exception ex)
                    {
                        // Any parse failure becomes a FormatException that names the rejected text
                        // and keeps the cause.
                        throw new FormatException(string.Format(Resources.Messages.DateParseError, stringValue, ex.Message), ex);
                    }
                }

                if (value is long)
                {
                    _date = new DateTime((long) value);
                }
            }
        }

        protected DateTime DateTimeValue
        {
            get { return _date; }
        }
    }
}
