using System;
using System.Security.Cryptography;

namespace App.BingAdo
{
  internal class MirorelValueParser
  {
    
    

    

    /// <summary>
    /// Parses a integer value.
    /// </summary>
    /// <param name="value">The string representation of the value to parse.</param>
    /// <returns>The parsed value.</returns>
    public static int ParseInt(string value)
    {
      int result;
      // A null input gives 0 rather than an error. Surrounding whitespace is trimmed, so " 42 "
      // parses to 42.
      if (value == null) {
        result = 0;
      } else {
        try {
          result = int.Parse(value.Trim());
        } catch (Exception) {
          // Any parse failure, including overflow beyond the int range, is reported as one format
          // error that quotes the original text.
          throw new MirorelException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
        }
      }
      return result;
    }

    /// <summary>
    /// Parses a boolean value.
    /// </summary>
    /// <param name="value">The string representation of the value to parse.</param>
    /// <returns>The parsed value.</returns>
    public static bool ParseBool(string value)
    {
      bool flag;
      if (value == null) {
        // A null input counts as false.
        flag = false;
      } else {
        value = value.Trim();
        // After trimming, "1", "yes" and "true" mean true and "0", "no" and "false" mean false, in
        // any letter case. Anything else, including an empty string, throws.
        if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true")) {
          flag = true;
        } else {
          if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false")) {
            flag = false;
          } else {
            throw new MirorelException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
          }
        }
      }
      return flag;
    }
  }
}
