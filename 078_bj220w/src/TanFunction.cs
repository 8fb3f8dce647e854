using System;

namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server TAN function.  The TAN function returns the tangent of the 
  /// passed in numberic value.
  /// </summary>
  internal class TanFunction : FunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public string ck()
    {
      string description = "<mirorel:info title='TAN ( float_expression )' desc='Returns the tangent of the input " + 
      "expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string " + 
      "/><input name='float_expression' desc='The expression of type float.' " + 
      "required='true' /><output desc='The tangent of the input expression.' xs:type='double'/>" + "</mirorel:info>";

      return description;
    }

    /// <summary>
    /// The main entry point for the TAN function.
    /// </summary>
    /// <param name="args">The list of passed in parameters.</param>
    /// <returns>Returns the string output.</returns>
    public override string cM(string[] args)
    {
      double[] float_parts;
      string result_sum;

      if ( args.Length < 1)
      {
        throw FunctionErrors.O("TAN", "You must set one parameter.");
      }

      float_parts = new double[1];
      // If parsing fails, NumberParser.L is called with the raw argument. Any arguments beyond the first
      // are ignored.
      if ( ! NumberParser.J(args[0], float_parts))
      {
        NumberParser.L("TAN", args[0]);
      }

      // The argument is treated as radians by Math.Tan, and the result is turned into a string
      // with the default formatting of double.
      result_sum = ((System.Math.Tan(float_parts[0])) + "");

      return result_sum;
    }
  }
}
