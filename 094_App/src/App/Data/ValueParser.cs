/*
 * Converts text to int or bool. Null becomes 0 or false, and surrounding whitespace is ignored.
 * Text that cannot be read throws MissingColumnException carrying "mirorel:StrFormat" and the
 * original value.
 */
using EvdeFen.Sql;
using System;

namespace App.Data
{
    internal class ValueParser
    {
        public static int ParseInt(string value)
        {
            if (value == null)
            {
                return 0;
            }

            try
            {
                // " 42 " gives 42. An out-of-range value such as "3000000000" makes int.Parse
                // throw, and it is reported through the same exception as malformed text.
                return int.Parse(value.Trim());
            }
            catch (System.Exception)
            {
                throw new MissingColumnException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
            }
        }

        public static bool ParseBool(string value)
        {
            if (value == null)
            {
                return false;
            }

            value = value.Trim();
            // Word forms are compared after ToLower, so "Yes", "TRUE" and "1" all give true;
            // anything other than the six listed forms throws.
            if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true"))
            {
                return true;
            }

            if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false"))
            {
                return false;
            }

            throw new MissingColumnException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
        }
    }
}
