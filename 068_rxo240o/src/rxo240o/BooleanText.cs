using System;

namespace rxo240o
{
    internal class BooleanText
    {
        public BooleanText() { }

        /// <summary>
        /// Accepts "1", "yes" or "true" as true and "0", "no" or "false" as false, ignoring case
        /// and surrounding spaces. A null input counts as false. Anything else, including an empty
        /// string, throws hU.
        /// </summary>
        public static bool y(String input)
        {
            if (input == null)
            {
                return false;
            }
            input = input.Trim();
            if (input.Equals("1") || input.ToLower().Equals("yes") || input.ToLower().Equals("true"))
            {
                return true;
            }
            else if (input.Equals("0") || input.ToLower().Equals("no") || input.ToLower().Equals("false"))
            {
                return false;
            }
            else
            {
                throw new hU("mirorel:StrFormat", "Error parsing boolean value [" + input + "]");
            }
        }

        /// <summary>
        /// A null input gives 0. Text that is empty, not a number, or too large for Int32, for
        /// example "2147483648", throws hU with the original text in the message.
        /// </summary>
        public static int o(String input)
        {
            if (input == null)
            {
                return 0;
            }
            try
            {
                return Int32.Parse(input.Trim());
            }
            catch (Exception)
            {
                throw new hU("mirorel:StrFormat", "Error parsing integer value [" + input + "]");
            }
        }

        /// <summary>
        /// Works like o() but with Int64. A null input gives 0, and bad or too-large text throws
        /// hU.
        /// </summary>
        public static long w(string input)
        {
            if (input == null)
            {
                return 0;
            }
            try
            {
                return Int64.Parse(input.Trim());
            }
            catch (Exception)
            {
                throw new hU("mirorel:StrFormat", "Error parsing long value [" + input + "]");
            }
        }


    }
}
