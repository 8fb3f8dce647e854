using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server SUBSTRING function.  The SUBSTRING function returns part of a 
  /// string.
  /// </summary>
  internal class Vcu : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='SUBSTRING(expression,integer_start,integer_length)' desc='Returns the part of the string with the specified length; " 
       + "starts at the specified index.'>" + "<ns prefix=SqlString         name=http://www.formatters.example/formatters/string />" + "<input name='expression' desc='The character string.' req='true' /><input name='start' " 
       + "desc='The positive integer that specifies the start index of characters to return.' req='true'/><input " + "name='length' desc='The positive integer that specifies how " + "many characters will be returned.' req='true'/><output " + "desc='The part of the string.'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the SUBSTRING function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {

      string strExpression;
      int iIndex;
      int iLength;
      Exception e;

      // SUBSTRING needs exactly three arguments; a null array gets the same error.
      if ( args == null || args.Length != 3)
      {
        throw FunctionErrors.O( gp.mD(this), "You must set three parameters.");
      }

      if (args[0] == null)
      {
        return null;
      }

      strExpression = args[0];

      // An unparsable start stays at -1 and, like a start of zero or below, is treated as the
      // first character.
      iIndex = -1;
      try
      {
        iIndex = int.Parse( args[1]) - 1;
      }
      catch ( Exception ex)
      {
        e = ex;
      }

      if (iIndex < 0)
      {
        iIndex = 0;
      }

      // A start past the end gives an empty string, not null and not an error, and the length is
      // then never checked.
      if (iIndex >= strExpression.Length)
      {
        return "";
      }

      // An unparsable length stays at -1 and is reported as not positive.
      iLength = -1;
      try
      {
        iLength = int.Parse( args[2]);
      }
      catch ( Exception ex)
      {
        e = ex;
      }

      if (iLength < 0)
      {
        throw FunctionErrors.O( gp.mD(this), "You must specify a positive number for the length.");
      }

      // The third argument is an end index capped at the string length, not a count: start 2,
      // length 3 on "abcdef" passes 1 and 4.
      return TextHelper.w( strExpression, iIndex, System.Math.Min(strExpression.Length, iIndex + iLength));
    }
  }
}
