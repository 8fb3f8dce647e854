using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server UPPER function.  The UPPER function changes all characters to uppercase.
  /// </summary>
  internal class UpperFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported 
    /// parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='UPPER ( character_expression )' desc='Returns the character expression" + 
      " with lowercase character data converted to uppercase.'><ns prefix=SqlString         " + 
      "name=http://www.formatters.example/formatters/string /><input name='character_expression' desc='The " + "character expression.' required='true' /><output desc='The " + "string in uppercase.'/></mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the UPPER function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      string str;
      if ( args.Length != 1)
      {
        throw FunctionErrors.O( "upper", "You must set one parameter.");
      }

      // Null passes through unchanged. ToUpper uses the current culture's rules.
      if (args[0] == null)
      {
        str = null;
      }
      else
      {
        str = args[0].ToUpper();
      }

      return str;
    }
  }
}
