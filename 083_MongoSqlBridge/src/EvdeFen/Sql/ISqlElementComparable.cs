namespace EvdeFen.Sql;

/// <summary>
/// <para>An interface to compare if two SqlElements are "equal"</para>
/// <para>Only works for Expressions.</para>
/// </summary>
/// <typeparam name="T">type of SqlElement to compare against</typeparam>
public interface ISqlElementComparable<T> where T : ISqlElement
{
  /// <returns>0 if equal, non-zero otherwise</returns>
  int CompareTo(T o);
}
