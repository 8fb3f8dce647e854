/*
 * Converts strings to int or bool. Null becomes 0 or false, and any text that cannot be parsed
 * becomes a CouchbaseException with the StrFormat code and the offending value in its message.
 */
using System;
namespace Couchbase.Provider
{
    internal class ValueParser
    {
        public static int ParseInt(string value)
        {
            int result=0;
            if (value == null)
            {
                result = 0;
            }
            else
            {
                try
                {
                    // Trim lets padded text parse, so " 42 " gives 42. Non-digits such as "12a",
                    // an empty string, or a value beyond the int range such as "3000000000" all
                    // reach the catch.
                    result = Int32.Parse(value.Trim());
                }
                catch (Exception)
                {
                    // Every parse failure is rethrown as the same exception type, and the original
                    // exception is not kept as an inner exception.
                    throw new CouchbaseException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
                }
            }
            return result;
        }
        public static Boolean ParseBool(string value)
        {
            Boolean result;
            if (value == null)
            {
                result = false;
            }
            else
            {
                value = value.Trim();
                // Words match without regard to case, but digits must match exactly: " TRUE "
                // gives true, while "2" or an empty string throws.
                if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true"))
                {
                    result = true;
                }
                else if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false"))
                {
                    result = false;
                }
                else
                {
                    // The message shows the trimmed value, because value was reassigned above.
                    throw new CouchbaseException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
                }
            }
            return result;
        }
    }
}
