/*
 * Converts raw values to typed results; each getter takes a fallback of the target type, named for
 * the null case.
 */
namespace EvdeFen.Sql;


public interface IValueConverter
{
  string GetValueAsString(object objVal, string nullValue);
  long GetValueAsLong(object objVal, long nullVal);
  int GetValueAsInt(object objVal, int nullVal);
  short GetValueAsShort(object objVal, short nullVal);
  byte GetValueAsByte(object objVal, byte nullVal);
  bool GetValueAsBoolean(object objVal, bool nullVal);
  double GetValueAsDouble(object objVal, double nullVal);
  float GetValueAsFloat(object objVal, float nullVal);
  decimal GetValueAsDecimal(object objVal, decimal nullVal);
  MongoSqlBridge.ST GetValueAsMIRORELDateTime(object objVal, MongoSqlBridge.ST nullVal);
  /// <summary>
  /// The object form also takes a data type code and scale to pick the target.
  /// </summary>
  object GetValueAsObject(object objVal, int dataType, int scale, object nullValue);
}
