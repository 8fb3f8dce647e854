namespace EvdeFen.Sql;

/// <summary>
/// ProcedureCallResult holds output for procedure call statement
/// </summary>
public interface ISPResultSet
{
  SpParameterInfo[] GetOutputParameters();
  /// <summary>
  /// parameterName should match a name from GetOutputParameters.
  /// </summary>
  object GetOutputValue(string parameterName, int dataType);
  object GetReturnValue(int dataType);
}
