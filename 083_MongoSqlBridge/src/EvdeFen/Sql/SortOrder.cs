namespace EvdeFen.Sql;


/// <summary>
/// <para>Represents sorting order.</para>
/// </summary> <p>NOTE: SortOrder is also used to represent Asc/Dsc order calling from .NET clients so Asc/Desc should always be capitalized <c>(Asc, Desc)</c>.
/// If <c>asc/desc</c> or <c>ASC/DESC</c> are used, an <c>Data type mismatch</c> error is thrown from <c>BasicSortOrder</c>. Please refer to <see cref="IInSQLDataReader.get_sort_order()">get_sort_order()</see>.</p>
public enum SortOrder
{
  /// <summary>
  /// Asc is 0 and the default. ToString yields exactly Asc or Desc, the capitalized forms required
  /// above.
  /// </summary>
  Asc,
  Desc
}
