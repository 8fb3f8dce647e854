/*
 * Holds a column with two string values, set once by the constructor and returned unchanged by a,
 * L and V, since nothing in the class reassigns them.
 */
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class ColumnFilter {
  private EvdeFen.Sql.ColumnInfo column;

  private string firstValue;

  private string secondValue;

  public ColumnFilter (EvdeFen.Sql.ColumnInfo column, string firstValue, string secondValue) {
  this.column = column;
  this.firstValue = firstValue;
  this.secondValue = secondValue;
  }

  public EvdeFen.Sql.ColumnInfo a () {
  return column;
  }

  public string L () {
  return firstValue;
  }

  public string V () {
  return secondValue;
  }


}
}
