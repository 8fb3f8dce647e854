namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server TOSTRING function.  The function returns the string representation of 
  /// the passed in value.
  /// </summary>
  internal class ToStringFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='TOSTRING(string_value1)' desc='Converts the value of this instance to i" + 
      "ts equivalent string representation.'><ns prefix=SqlString         " + 
      "name=http://www.formatters.example/formatters/string /><input name='string_value1' desc='The string to be" + " converted.' req=true/><output desc='The string value.' /></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the TOSTRING function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string value;
      
      // A null or empty argument list gives an empty string; any arguments after the first are
      // ignored.
      if ( args == null || args.Length == 0)
      {
        value = "";
      }
      else
      {
        // A null first argument is passed back as null.
        value = args[0];
      }

      return value;
    }
  }
}
