/*
 * Turns the five integer arguments of a TIMEFROMPARTS call into a time string. ck returns a fixed
 * XML description, and cM does the work. cM checks the argument count, parses each argument,
 * range-checks hour, minute, seconds and precision, then builds "H:M:S" and appends a fraction
 * sized to the precision.
 */
using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server TIMEFROMPARTS function.  The function constructs a time with the 
  /// specified time part and precision.
  /// </summary>
  internal class VcB : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported 
    /// parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      // The description is a constant literal, so every call returns the same text.
      string description = "<mirorel:info title='TIMEFROMPARTS(integer_hour, integer_minute, integer_seconds, " + 
      "integer_fractions, integer_precision)' desc='Returns the time value for the specified time and " + 
      "with the specified precision.'><ns prefix=SqlDate         " + 
      "name=http://www.formatters.example/formatters/string /><input name='hour' desc='The integer expression" + 
      " specifying the hour.' req='true'/><input name='minute' desc='The integer expression specifying" + 
      " the minute.' req='true'/><input name='seconds' desc='The integer expression specifying the " + 
      "seconds.' req='true'/><input name='fractions' desc='The integer expression specifying the fractions" + 
      " of the second.' req='true'/><input name='precision ' desc='The integer expression specifying the " + 
      "precision of the fraction.' req='true'/><output desc='The datetime value for the specified time and" + 
      " with the specified precision.' xs:type='datetime'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the TIMEFROMPARTS function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      int hour;
      int minute;
      int seconds;
      int fractions;
      int precision;
      Exception e;
      string final_time;
      string fractionsStr;

      // The count is checked before any parsing, so a call with the wrong count reports the count
      // error even if its values are also unparsable.
      if (args.Length != 5)
      {
        throw FunctionErrors.O( gp.mD(this), "You must set five parameters.");
      }

      try
      {
        // Any int.Parse failure, such as bad format, overflow or a null argument, becomes a
        // function error that names the field. Fields are parsed in order, so only the first bad
        // one is reported.
        hour = int.Parse(args[0]);
      }
      catch (Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "Hour is not a valid value.");
      }

      try
      {
        minute = int.Parse(args[1]);
      }
      catch (Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "Minutes is not a valid value.");
      }

      try
      {
        seconds = int.Parse(args[2]);
      }
      catch (Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "Seconds is not a valid value.");
      }

      try
      {
        fractions = int.Parse(args[3]);
      }
      catch (Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "Fraction is not valid.");
      }

      try
      {
        precision = int.Parse(args[4]);
      }
      catch (Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "Precision parameter is not valid.");
      }

      //DON'T PERFORM ROUNDING
      if (hour < 0 || hour > 23)
      {
        // Out-of-range values throw uT directly rather than going through FunctionErrors.O.
        // Fractions get no range check at all.
        throw new uT( gp.mD(this), "Value of hour does not fall into the valid range.");
      }

      if (minute < 0 || minute > 59)
      {
        throw new uT( gp.mD(this), "Value of minute does not fall into the valid range.");
      }

      if (seconds < 0 || seconds > 59)
      {
        throw new uT( gp.mD(this), "Value of seconds does not fall into the valid range.");
      }

      // Precision is limited to 0 through 7 fraction digits.
      if (precision < 0 || precision > 7)
      {
        throw new uT( gp.mD(this), "Value of precision does not fall into the valid range.");
      }

      // The parts are not zero-padded, so hour 9, minute 5 and seconds 7 give "9:5:7".
      final_time = hour + ":" + minute + ":" + seconds;

      // The fraction is handled as decimal text, so a negative value's "-" sign counts toward its
      // length.
      fractionsStr = fractions + "";
      // A short fraction is padded with zeros on the right: fractions 5 with precision 3 gives
      // "500".
      if (precision > fractionsStr.Length)
      {
        for ( int i = precision - fractionsStr.Length; i > 0; i--)
        {
          fractionsStr += ("0");
        }
      }
      else
      {
        // Because of the range check, only precision 0 reaches this branch.
        if (precision <= 0)
        {
          fractionsStr = "";
        }
        else
        {
          // A long fraction is cut to its leading digits: fractions 12345 with precision 2 gives
          // "12".
          fractionsStr = fractionsStr.Substring(0, precision);
        }
      }

      // With precision 0 the string is empty, so no "." is added and the result stays "H:M:S".
      if (fractionsStr.Length > 0)
      {
        final_time += "." + fractionsStr;
      }

      return final_time;
    }
  }
}
