/*
 * Converts a cell value from a source column's type to a target column's type. A null-equivalent
 * value becomes DBNull when the target allows it. Otherwise a converter registered for the exact
 * (source type, target type) pair is used, or the value passes through when the types match or it
 * already fits the target. Remaining cases go through Convert.ChangeType with table locales, and
 * resulting strings are fitted to the target MaxLength. Any exception is wrapped in a
 * ConversionFailedException whose message names the table.column of both sides.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class DataColumnConverter : IDataColumnConverter
  {
    private const string COLUMN_MESSAGE_FRAGMENT = "{0}.{1}";
    /// <summary>
    /// Converters are keyed by (source type, target type) and checked before the generic fallbacks.
    /// A registered pair therefore overrides even same-type pass-through, as string to string does.
    /// </summary>
    private readonly TwoKeysDictionary<Type, Type, IDataColumnConverter> _converters = new TwoKeysDictionary<Type, Type, IDataColumnConverter>();
    private readonly IEnumerable<object> _nullEquivalents;

    public DataColumnConverter(ISynchronizationParameters parameters)
    {
      ErrorHandling.CheckForNull("parameters", parameters);
      _nullEquivalents = parameters.NullEquivalentValues;
      IEnumerable<string> trueStrings = parameters.TrueAquivalentStringValues;
      IEnumerable<string> falseStrings = parameters.FalseAquivalentStringValues;

      _converters.Add(typeof(string), typeof(string), new StringToStringConverter());
      _converters.Add(typeof(string), typeof(bool), new StringToBoolConverter(trueStrings, falseStrings, parameters.NullEquivalentValues));
      // The same converter class handles short, int and long; the target column's type decides the
      // result type.
      _converters.Add(typeof(string), typeof(short), new StringToIntConverter());
      _converters.Add(typeof(string), typeof(int), new StringToIntConverter());
      _converters.Add(typeof(string), typeof(long), new StringToIntConverter());
      _converters.Add(typeof(Guid), typeof(string), new GuidToStringConverter());
      _converters.Add(typeof(string), typeof(Guid), new StringToGuidConverter());
      _converters.Add(typeof(string), typeof(IStreamSource), new StringToStreamSourceConverter());
      _converters.Add(typeof(IStreamSource), typeof(string), new StreamSourceToStringConverter());
    }

    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      ErrorHandling.CheckForNull("sourceColumn", sourceColumn);
      ErrorHandling.CheckForNull("targetColumn", targetColumn);

      try
      {
        return ConvertInternal(sourceColumn, targetColumn, value);
      }
      catch (Exception exception)
      {
        // HandleException throws the wrapped ConversionFailedException itself. Every exception
        // from ConvertInternal, including those from registered converters, leaves here as that
        // type, which DataColumnComparer catches.
        throw HandleException(sourceColumn, targetColumn, value, exception);
      }
    }

    private static Exception HandleException(DataColumn sourceColumn, DataColumn targetColumn, object value, Exception ex)
    {
      string sourceTable = sourceColumn.Table == null ? string.Empty : sourceColumn.Table.TableName;
      string targetTable = targetColumn.Table == null ? string.Empty : targetColumn.Table.TableName;
      string sourceColumnMessagePart = string.Empty;
      string targetColumnMessagePart = string.Empty;

      if (!string.IsNullOrEmpty(sourceColumn.ColumnName))
      {
        sourceColumnMessagePart = string.Format(COLUMN_MESSAGE_FRAGMENT, sourceTable, sourceColumn.ColumnName);
      }

      if (!string.IsNullOrEmpty(targetColumn.ColumnName))
      {
        targetColumnMessagePart = string.Format(COLUMN_MESSAGE_FRAGMENT, targetTable, targetColumn.ColumnName);
      }

      string errorMessage = string.Format(Messages.UnsupportedConversionErrorMessage,
                                          value,
                                          targetColumn.DataType,
                                          Environment.NewLine,
                                          sourceColumnMessagePart, sourceColumn.DataType,
                                          targetColumnMessagePart, ex.Message);

      throw new ConversionFailedException(errorMessage, value, ex);
    }

    private object ConvertInternal(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      // A null-equivalent value for a column that does not allow DBNull falls through to the
      // converters. For example, an empty string bound for a non-nullable string column goes to
      // StringToStringConverter.
      if (IsNullEquivalent(value) && targetColumn.AllowDBNull)
      {
        return DBNull.Value;
      }

      if (_converters.Contains(sourceColumn.DataType, targetColumn.DataType))
      {
        return _converters[sourceColumn.DataType, targetColumn.DataType].Convert(sourceColumn, targetColumn, value);
      }

      if (sourceColumn.DataType == targetColumn.DataType)
      {
        return value;
      }

      if (targetColumn.DataType.IsInstanceOfType(value))
      {
        return value;
      }

      object targetValue;

      try
      {
        // This generic fallback uses the source table's locale. On InvalidCastException a string
        // target gets ToString and any other target fails. On FormatException the conversion is
        // retried once with the target table's locale, and a second failure propagates.
        targetValue = global::System.Convert.ChangeType(value, targetColumn.DataType, sourceColumn.Table.GetLocale());
      }
      catch (InvalidCastException ex)
      {
        if (targetColumn.DataType != typeof(string))
        {
          throw ErrorHandling.CreateException(ex, Messages.ConversionErrorMessage, value, value.GetType(), targetColumn.DataType);
        }

        targetValue = value.ToString();
      }
      catch (FormatException)
      {
        targetValue = global::System.Convert.ChangeType(value, targetColumn.DataType, targetColumn.Table.GetLocale());
      }

      // Only values produced by the fallback are fitted to MaxLength; registered converters and
      // pass-through values are returned as they are.
      if (targetValue is string)
      {
        return ResizeString(targetColumn, targetValue as string);
      }

      return targetValue;
    }

    /// <summary>
    /// A MaxLength below zero means no limit. With MaxLength 5, "  abc  " (7 chars) is trimmed to
    /// "abc" and kept, while "abcdefg" trims to itself and is cut to "abcde". Strings already
    /// within the limit keep their spaces.
    /// </summary>
    private static object ResizeString(DataColumn targetColumn, string str)
    {
      if (targetColumn.MaxLength < 0)
      {
        return str;
      }

      if (str.Length > targetColumn.MaxLength)
      {
        str = str.Trim();
      }

      if (str.Length > targetColumn.MaxLength)
      {
        str = str.Remove(targetColumn.MaxLength);
      }

      return str;
    }

    private bool IsNullEquivalent(object value)
    {
      return value == null || _nullEquivalents.Contains(value);
    }
  }
}
