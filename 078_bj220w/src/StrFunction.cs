using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server STR function.  The STR function returns the passed in numeric value as
  /// a character string.
  /// </summary>
  internal class StrFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='STR ( float_expression [ , integer_length [ , integer_decimal ] ] )' " 
       + "desc='Returns the character data converted from the numeric data. For example, STR(123.45, 6, 1) returns 123.5.'>" + "<ns prefix=SqlString         name=http://www.formatters.example/formatters/string />" + "<input name='float_expression' desc='The float expression.' req='true' />" + "<input name='length' desc='The optional total length to return. This includes decimal point, " 
       + "sign, digits, and spaces. The default is 10.'/><input name='decimal' desc='The optional number of " 
       + "places to the right of the decimal point. The decimal must be less than or equal to 16.'/>" 
       + "<output desc='The string.'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the STR function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      // Holds the absolute value once a negative sign has been split off, so the digit counting
      // below only ever sees a non-negative number.
      double n_Number = 0;

      if ( args.Length < 1)
      {
        throw FunctionErrors.O("STR", "You must set one parameter.");
      }

      if ( args.Length > 3)
      {
        throw FunctionErrors.O("STR", "You can set at most three parameters.");
      }

      try
      {
        n_Number = double.Parse( args[0]);
      }
      catch ( Exception e)
      {
        throw FunctionErrors.O("STR", "You must provide a number to convert.");
      }

      // A missing length falls back to 10; a present but unparsable length stays -1 and is
      // rejected below.
      int nLength = 10;
      if ( args.Length > 1)
      {
        nLength = -1;
        try
        {
          nLength = int.Parse( args[1]);
        }
        catch ( Exception e)
        {
        }

        if (nLength < 0)
        {
          throw FunctionErrors.O("STR", "You must specify a positive number for the length.");
        }
      }

      // A length of zero yields null rather than an empty string.
      if (nLength == 0)
      {
        return null;
      }

      // Stays -1 when no decimal argument is given, which makes the result an integer string with
      // no point.
      int decimal_part = -1;
      if ( args.Length > 2)
      {
        try
        {
          decimal_part = int.Parse( args[2]);
        }
        catch ( Exception e)
        {
        }

        if (decimal_part < 0)
        {
          throw FunctionErrors.O("STR", "You must provide a positive number for the decimal parameter.");
        }

        // Decimal places are clamped to 16 instead of being rejected.
        if (decimal_part > 16)
        {
          decimal_part = 16;
        }
      }

      string output_so_far = "";

      if (n_Number < 0)
      {
        output_so_far = "-";
        n_Number = System.Math.Abs(n_Number);
        // The minus sign uses one position of the total length, so STR(-5, 2) leaves one position
        // for digits.
        nLength--;
      }

      long integer_part = (long)(decimal_part <= 0 ? System.Math.Round(n_Number, MidpointRounding.AwayFromZero) : System.Math.Floor(n_Number));

      string strResult = "";
      // An integer part wider than the remaining length fills the whole remaining length with
      // asterisks and drops the sign; STR(12345, 3) gives "***".
      if ( (integer_part + "").Length > nLength)
      {
        while ( nLength-- > 0)
        {
          strResult += "*";
        }

        return strResult;
      }

      strResult = integer_part + "";

      // From here on nLength counts the positions still free after the integer digits.
      nLength -= strResult.Length;

      if ( decimal_part <= 0)
      {
        return output_so_far + strResult;
      }

      // At least two free positions are needed, one for the point and one for a digit, before any
      // fraction is written.
      if ( nLength <= 1)
      {
        return output_so_far + strResult;
      }

      //go past decimal point
      nLength--;

      strResult += (".");

      double fraction_part = n_Number % 1;
      fraction_part = (System.Math.Round(fraction_part, decimal_part));
      // Only as many fraction digits as both the room left and the requested decimals allow.
      int minValue = System.Math.Min(nLength, decimal_part);
      // Adding 1 keeps leading zeros of the fraction, and Substring(1) removes that 1 again: 0.05
      // with two digits gives 105, then "05". When rounding carries the fraction up to 1.0, the
      // product becomes 200 and the carry raises the integer part by one.
      string fraction_digits = (long)System.Math.Round((fraction_part + 1) * System.Math.Pow(10, minValue)) + "";
      if (fraction_digits[0] == '2')
      {
        strResult = (integer_part + 1) + ".";
      }
      return output_so_far + strResult + fraction_digits.Substring(1);
      
    }
  }
}
