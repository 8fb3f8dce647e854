/*
 * Turns configuration text into int and bool values, treating null as the zero value and
 * rethrowing unparseable text as MirorelException with code mirorel:StrFormat.
 */
using System;

namespace App.Cryptography {
    internal class MirorelValueParser {
        /// <summary>
        /// Null gives 0. Surrounding whitespace is trimmed. Bad or overflowing input is rethrown as
        /// MirorelException with the value in the message.
        /// </summary>
        public static int ParseInt(String value) {
            if (value == null) {
                return 0;
            }

            try {
                return int.Parse(value.Trim());
            } catch (Exception) {
                throw new MirorelException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
            }
        }

        /// <summary>
        /// Trims, then accepts 1, yes or true and 0, no or false, the words in any case via
        /// ToLower; for example " YES " gives true, while "2" or "" throws.
        /// </summary>
        public static bool ParseBool(String value) {
            if (value == null) {
                return false;
            }

            value = value.Trim();

            if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true")) {
                return true;
            }
            if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false")) {
                return false;
            }
            
      throw new MirorelException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
    }
  }
}
