namespace EvdeFen.Sql;


/// <summary>
/// Represents an argument to a function. An argument can be a constant,
/// a bound column reference, or an expression.  Function argument interface
/// is intended to allow functions to define what type of inputs they
/// support (e.g. <c>FixedBinding or DynamicBinding</c>).
/// They are also used to provide the query normalization process
/// a way to define which parts of a query are actually eligible
/// for full formula evaluation.
/// </summary>
public interface IFunctionArg
{
  /// <summary>
  /// Returns a <see cref="ColumnInfo">ColumnInfo</see> object
  /// bound to this function parameter if it was dynamically bound
  /// </summary>
  ColumnInfo GetDynamicBinding();
  /// <summary>
  /// Returns the value bound to this function parameter if it
  /// was bound statically (during query normalization).  If it
  /// was dynamically bound, then this method returns <c>null</c>
  /// </summary>
  SqlValue GetStaticBinding();
}
