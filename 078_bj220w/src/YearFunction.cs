namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server YEAR function.  The YEAR function returns the four digit year part
  /// of a date.
  /// </summary>
  internal class YearFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='YEAR(date)' desc='Returns the integer that specifies the year of the" + 
      " specified date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string" + 
      " /><input name='date' desc='The datetime string.' req=true/>" + 
      "<output desc='The integer that specifies the year of the specified date.' xs:type='int'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// One static instance serves every call.
    /// </summary>
    private static Nsm yearFormatter = new Nsm();
    /// <summary>
    /// The main entry point for the YEAR function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string retVal;

      // Exactly one argument is required; date parsing and year extraction are left to the shared
      // Nsm instance.
      if ( args.Length != 1)
      {
        throw FunctionErrors.O( "YEAR", "You must set one parameter.");
      }

      retVal = yearFormatter.eu( args[0], new string[0]);

      return retVal;
    }
  }
}
