/*
 * Evidence holding a date. Value accepts a DateTime, a "dd.MM.yyyy" string or a tick count as
 * long, and reads back as that string, so the time of day is lost on output.
 */
using System;
using Syrilix.License.Base.Resources;

namespace Syrilix.License.Base
{
    internal class DateLicenseEvidence : LicenseEvidence
    {
        private DateTime _date;

        public override object Value
        {
            get { return DateTimeConverter.ToString(_date); }

            // Values of any other type, including null, leave the stored date unchanged.
            set
            {
                if (value is DateTime)
                    _date = (DateTime)value;

                if (value is string stringDate)
                {
                    try
                    {
                        _date = DateTimeConverter.Parse(stringDate);
                    }
                    catch (Exception ex)
                    {
                        // Any parse failure surfaces as a FormatException built from the
                        // DateParseError template, the input and the cause.
                        throw new FormatException(
                            string.Format(Messages.DateParseError, stringDate, ex.Message),
                            ex);
                    }
                }

                if (value is long)
                    _date = new DateTime((long)value);
            }

        }

        protected DateTime DateTimeValue => _date;
    }
}
