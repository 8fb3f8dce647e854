namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server UNICODE function.  The function returns the unicode value of the first
  /// character of the passed in value.
  /// </summary>
  internal class VcX : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='UNICODE(ncharacter_expression)' desc='Returns the integer value defined" + 
      " by the Unicode standard of the first character of the input expression.'><ns prefix=SqlString" + 
      "         name=http://www.formatters.example/formatters/string /><input name='ncharacter_expression'" + 
      " desc='The Unicode character expression.' req=true/><output desc='The integer code as defined by the" + " Unicode standard of the first character.' xs:type='int'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the UNICODE function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string retVal;

      // Exactly one argument is required.
      if ( args.Length != 1)
      {
        throw FunctionErrors.O( gp.mD(this), "You must set one parameter.");
      }

      // A null input gives "0", not null.
      if (args[0] == null)
      {
        retVal = 0 + "";  //null
        return retVal;
      }

      // An empty input has no first character, so it gives null.
      if (args[0].Length == 0)
      {
        return null;
      }

      // Only the first UTF-16 code unit is read, so a surrogate pair yields the high surrogate's
      // value.
      retVal = (int)args[0][0] + "";

      return retVal;
    }
  }
}
