namespace EvdeFen.Sql;

using System;

/// <summary>
/// External module which is used to define supported (non-standard) data
/// types for a particular platform (e.g. MySQL).  This includes the ability
/// to convert between each supported type, typically defined using JAVA SQL
/// type constants.  In the future, we can enhance this class to support
/// custom/user defined types.  One way to do this would be to require
/// a JDBC class to implement serializable, and have users include jars
/// as part of their data menu specifying the serializable implementation
/// of a type (e.g. an integer or a String).
/// </summary>
public interface IDataTypeExtension
{
  /// <summary>
  /// Selects the platform whose types the members below describe; supported types, type names and
  /// conversions are expected to follow this value.
  /// </summary>
  void SetPlatform(string value);
  /// <summary>
  /// Return an array of ColumnInfo values
  /// </summary>
  DataTypeInfo[] GetSupportedDataTypes();
  /// <summary>
  /// Get the type name for the given column object
  /// </summary>
  string GetDataTypeName(ColumnInfo info);
  /// <summary>
  /// Determine whether this object can be converted to the given type
  /// </summary>
  bool CanConvertTo(ColumnInfo info, int type);
  /// <summary>
  /// Return a new object that is of the given type
  /// </summary>
  object ConvertTo(object orgValue, ColumnInfo info, int dataType);
}
