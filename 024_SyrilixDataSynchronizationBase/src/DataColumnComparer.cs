/*
 * Decides whether two cell values from two columns, possibly of different types, count as equal
 * for synchronization. Null-equivalent values are first replaced by null. If Equals or reference
 * equality matches, the values are equal, and if exactly one is null they are different. Otherwise
 * the first type in _typeWeights that matches either column becomes the target type, and the other
 * column's value is converted to it through the converter. A comparer registered for the resulting
 * type then decides, with Equals as the fallback. A failed conversion is logged as a warning and
 * treated as unequal, and Create wires up the default parameters and converter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
  internal class DataColumnComparer : IDataColumnComparer
  {
    private readonly IDataColumnConverter _converter;
    /// <summary>
    /// Comparers are looked up by the exact runtime type of value1 after conversion. Types without
    /// an entry fall back to Equals and reference equality.
    /// </summary>
    private readonly IDictionary<Type, IDataColumnComparer> _comparers = new Dictionary<Type, IDataColumnComparer>();
    /// <summary>
    /// Order matters: a type earlier in this list wins over a later one when ConvertValues picks
    /// which value to convert.
    /// </summary>
    private readonly IList<Type> _typeWeights = new List<Type>();
    private readonly IEnumerable<object> _nullEquivalents;

    public DataColumnComparer(IDataColumnConverter converter, ISynchronizationParameters parameters)
    {
      ErrorHandling.CheckForNull("converter", converter);
      ErrorHandling.CheckForNull("parameters", parameters);
      _converter = converter;
      _nullEquivalents = parameters.NullEquivalentValues;

      _comparers.Add(typeof(string), new StringColumnComparer());

      TimeSpan timeDifference = parameters.MaximumDateTimeDifference;
      _comparers.Add(typeof(DateTime), new DateTimeColumnComparer(timeDifference));

      // One instance serves float, double and decimal because it compares all of them as decimal.
      FloatColumnComparer floatComparer = new FloatColumnComparer(parameters.MaximumFloatDifference);
      _comparers.Add(typeof(float), floatComparer);
      _comparers.Add(typeof(double), floatComparer);
      _comparers.Add(typeof(decimal), floatComparer);

      _typeWeights.Add(typeof(bool));
      _typeWeights.Add(typeof(float));
      _typeWeights.Add(typeof(double));
      _typeWeights.Add(typeof(decimal));
      _typeWeights.Add(typeof(short));
      _typeWeights.Add(typeof(int));
      _typeWeights.Add(typeof(long));
      _typeWeights.Add(typeof(DateTime));
      _typeWeights.Add(typeof(string));
    }

    public bool AreEqual(DataColumn column1, object value1, DataColumn column2, object value2)
    {
      ErrorHandling.CheckForNull("column1", column1);
      ErrorHandling.CheckForNull("column2", column2);

      return AreEqualInternal(column1, value1, column2, value2);
    }

    private bool AreEqualInternal(DataColumn column1, object value1, DataColumn column2, object value2)
    {
      ErrorHandling.CheckForNull("column1", column1);
      ErrorHandling.CheckForNull("column2", column2);

       // Replace NULL equivalesnt with exactly NULL
      if (IsNullEquivalent(value1))
      {
        value1 = null;
      }

      if (IsNullEquivalent(value2))
      {
        value2 = null;
      }

      // Two null or null-equivalent values fail this check because value1 is null, but they pass
      // the reference check below.
      if (AreEqualAccordingToEquals(value1, value2))
      {
        return true;
      }

      // Otherwise do a first rough check...
      if (value1 == value2)
      {
        return true;
      }

      // ... and proceed, if the first check failed
      if (IsOneValueNullAndTheOtherNot(value1, value2))
      {
        // Example: an empty string (null-equivalent, so now null) against the int 5 counts as
        // different without trying any conversion.
        return false;
      }

      // Will also try to convert the values
      if (!ConvertValues(ref value1, ref value2, column1, column2))
      {
        return false;
      }

      // After a conversion, value1 has the type of the winning column. If neither column's type is
      // listed, nothing was converted and value1's own type picks the comparer.
      Type commonValueType = value1.GetType();

      if (_comparers.ContainsKey(commonValueType))
      {
        return _comparers[commonValueType].AreEqual(column1, value1, column2, value2);
      }

      // Perform again the initial checks, which just failed for the non-converted values...
      return AreEqualAccordingToEquals(value1, value2) || value1 == value2;
    }

    private bool IsNullEquivalent(object value)
    {
      // Uses default equality against the configured list, so with the default parameters an empty
      // string or DBNull.Value counts as null.
      return value == null || _nullEquivalents.Contains(value);
    }

    private static bool AreEqualAccordingToEquals(object value1, object value2)
    {
      return value1 != null && value1.Equals(value2);
    }

    private static bool IsOneValueNullAndTheOtherNot(object value1, object value2)
    {
      if (value1 == null && value2 != null)
      {
        return true;
      }

      if (value2 == null && value1 != null)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Example: column1 is string and column2 is int. The list reaches int before string, so
    /// column2 matches first and value1 is converted from string to int. If neither column's type
    /// is listed, no conversion happens and true is returned.
    /// </summary>
    private bool ConvertValues(ref object value1, ref object value2, DataColumn column1, DataColumn column2)
    {
      foreach (Type type in _typeWeights)
      {
        try
        {
          if (column1.DataType == type)
          {
            value2 = _converter.Convert(column2, column1, value2);
            break;
          }
          if (column2.DataType == type)
          {
            value1 = _converter.Convert(column1, column2, value1);
            break;
          }
        }
        catch (ConversionFailedException ex)
        {
          // The inner exception's message is preferred in the warning, and returning false makes
          // the caller treat the values as different.
          string message = ex.Message;

          if (ex.InnerException != null)
          {
            message = ex.InnerException.Message;
          }

          Logger.Write(LoggingLevel.Warn,
            "The value '{0}' of type '{1}' in field '{2}' of table '{3}' and the value '{4}' of type '{5}' in field '{6}' of table '{7}' could not be converted to a common type for comparision due to an error: {8} The values will therefore be considered different, which may lead to continuous updates.",
            value1, column1.DataType, column1.Caption, column1.Table.TableName,
            value2, column2.DataType, column2.Caption, column2.Table.TableName,
            message);
          return false;
        }
      }

      return true;
    }

    public static DataColumnComparer Create()
    {
      SynchronizationParameters parameters = new SynchronizationParameters();
      return new DataColumnComparer(new DataColumnConverter(parameters), parameters);
    }
  }
}
