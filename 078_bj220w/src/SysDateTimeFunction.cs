namespace bj220w
{
  /// <summary>
  /// Formatter for the SQL Server SYSDATETIME function.  The function returns the system date and 
  /// time.
  /// </summary>
  internal class SysDateTimeFunction : CurrentTimestampFunctionBase, IFunctionInfo
  {
    /// <summary>
    ///  Override that returns the description of the formatter, including all supported 
    /// parameters.
    /// </summary>
    /// <returns> The XML description of the formatter.</returns>
    public override string ck()
    {
      string description = "<mirorel:info title='SYSDATETIME()' desc='Returns the current time stamp as a datetime value" + 
      " of the database system. It is equal to GETDATE and CURRENT_TIMESTAMP.'><ns prefix=SqlDate        " + 
      " name=http://www.formatters.example/formatters/string /><output desc='Returns the current time stamp of the " + 
      "database system.' xs:type='datetime'/></mirorel:info>";

      return description;
    }
  }
}
