namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server TRIM function.  The function removes spaces from the left and right 
  /// side of a character expression.
  /// </summary>
  internal class VcI : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='TRIM(character_expression)' desc='Returns the character expression" + 
      " with leading and trailing blanks removed.'>" + "<ns prefix=SqlString         name=http://www.formatters.example/formatters/string />" + "<input name='character_expression' " + 
      "desc='The character expression.' req='true'/><output desc='The character expression with leading and" + " trailing blanks removed.'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the TRIM function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string retVal;

      // Exactly one argument is required; trimming is handed to the shared Nsu instance.
      if ( args.Length != 1)
      {
        throw FunctionErrors.O( gp.mD(this), "You must set one parameter.");
      }

      retVal = trimFormatter.eu(args[0], new string[0]);

      return retVal;
    }

    /// <summary>
    /// One static instance serves every call and every VcI object.
    /// </summary>
    private static Nsu trimFormatter = new Nsu();

  }
}
