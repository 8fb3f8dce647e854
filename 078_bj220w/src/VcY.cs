using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server STUFF function.  The STUFF function deletes a specified length of
  /// characters and inserts another set of characters at a specified starting point.
  /// </summary>
  internal class Vcy : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='STUFF(character_expression , integer_start , integer_length , " + "replaceWith_expression)' desc='Inserts a string into another string. It deletes the specified length " + "of characters in the first string at the start position and then inserts the second string " + "into the first string at the start position.'>" + "<ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input " + "name='character_expression' desc='The string expression.' req='true' />" 
      + "<input name='start' desc='The integer value that specifies the location to start deletion and " + "insertion. If start or length is negative, null is returned. If start is longer than the string " + "to be modified, character_expression, null is returned.' req='true' />" + "<input name='length' desc='The integer that specifies the number of characters to delete. If " 
      + "length is longer than character_expression, deletion occurs up to the last character in " + "replaceWith_expression.' req='true' /><input name='replaceWith_expression' desc='The expression of " 
      + "character data that will replace length characters of character_expression beginning at the start" 
      + " value.' req='true' /><output desc='The new string.'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the STUFF function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
            
      string strExpression;
      string strReplaceWith;
      int iIndex;
      int iLength;
      Exception e;

      // STUFF needs exactly four arguments; a null array gets the same error.
      if ( args == null || args.Length != 4)
      {
        throw FunctionErrors.O( gp.mD(this), "You must set four parameters.");
      }

      // A null source string gives null without the other arguments being parsed.
      if (args[0] == null)
      {
        return null;
      }

      strExpression = args[0];
      strReplaceWith = args[3];

      try
      {
        // Converts the 1-based SQL start to a 0-based index, so start 1 means position 0.
        iIndex = int.Parse( args[1]) - 1;
      }
      catch ( Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "You must specify an integer for the start position.");
      }

      try
      {
        iLength = int.Parse( args[2]);
      }
      catch ( Exception ex)
      {
        e = ex;
        throw FunctionErrors.O( gp.mD(this), "You must specify an integer for the length.");
      }

      //zero-indexed string, SqlServer is 1
      if (iIndex < 0 || iIndex >= strExpression.Length || iLength < 0)
      {
        return null;
      }

      // The deletion end is capped at the string length, so STUFF('abc', 2, 10, 'X') gives "aX". A
      // null replacement string leaves only the deletion.
      return strExpression.Substring(0, iIndex) + strReplaceWith +
        strExpression.Substring( System.Math.Min(strExpression.Length, iIndex + iLength));
    }
  }
}
