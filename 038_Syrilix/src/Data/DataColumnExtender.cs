/*
 * Adds DataColumn extension methods that answer questions about a column, such as Guid storage,
 * primary-key membership, boolean flags and auto-mapping exclusion. AssignDefaultValue sets a
 * default value and, when the given one cannot be used, falls back to DBNull or a type-based
 * default, logging each fallback. A semicolon-separated id list is kept in one extended property,
 * and three methods that share its key read, extend or clear it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Logger = Syrilix.Diagnostics.Logger;

namespace Syrilix.Data
{
	/// <summary>
	/// Extends the data-column class with functionality.
	/// </summary>
	internal static class DataColumnExtender
	{
		/// <summary>
		/// The smallest string MaxLength accepted as room for a Guid.
		/// </summary>
		private const int GUID_LENGTH = 38;
		/// <summary>
		/// DataColumn.MaxLength reports -1 when the column has no length limit.
		/// </summary>
		private const int MAX_LENGTH = -1;
		private const string ROWS_TO_BE_SKIPPED_ON_READBACK = "CloudConnector.RowsToBeSkippedOnReadBack";

		/// <summary>
		/// Determines whether the specified data-column is compatible with holding a <see cref="Guid"/>.
		/// </summary>
		/// <param name="key">The data-column.</param>
		/// <returns>
		///   <see langword="true"/> if the specified key is guid compatible; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool IsGuidCompatible(this DataColumn key)
		{
			// && binds tighter than ||, so this reads as: a Guid column, or a string column with
			// enough room. A string column with MaxLength 36 gives false, while one with -1 or 40
			// gives true.
			return
				key.DataType == typeof(Guid) ||
				key.DataType == typeof(string) && (key.MaxLength == MAX_LENGTH || key.MaxLength >= GUID_LENGTH);
		}

		/// <summary>
		/// Determines whether the specified column is a key.
		/// </summary>
		/// <remarks>
		/// A column is considered a key if it is part of the table's primary-key.
		/// </remarks>
		public static bool IsKey(this DataColumn column)
		{
			return column.Table.PrimaryKey.Contains(column);
		}

		/// <summary>
		/// Determines whether the specified data-column has a certain flag.
		/// </summary>
		/// <param name="column">The data-column.</param>
		/// <param name="flag">The flag.</param>
		/// <returns><see langword="true"/> if the specified flag exists; otherwise, <see langword="false"/>.</returns>
		public static bool HasFlag(this DataColumn column, string flag)
		{
			// A missing key gives false; a present key is only true if its value is stored as the
			// boolean true.
			return column.ExtendedProperties.ContainsKey(flag) && (bool)column.ExtendedProperties[flag];
		}

		public static void AssignDefaultValue(this DataColumn column, object originalDefaultValue)
		{
			var assumedDefaultValue = DataColumnExtender.GetDefaultValue(column.DataType);

			// Null or DBNull on a column that disallows nulls is swapped for the type-based
			// default. On a nullable column it falls through and is assigned as is.
			if (originalDefaultValue == null || originalDefaultValue == DBNull.Value)
			{
				if (!column.AllowDBNull)
				{
					var message = string.Format(Syrilix_Data_Texts.InvalidDefaultValueAssumedValueRemark, column.ColumnName, assumedDefaultValue);
					Logger.Write(LoggingLevel.Debug, Syrilix_Data_Texts.NoDefaultValueWarningMessage + message, column.ColumnName, column.DataType);
					column.DefaultValue = assumedDefaultValue;
					return;
				}
			}

			try
			{
				column.DefaultValue = originalDefaultValue;
			}
			catch (FormatException ex)
			{
				var message = string.Format(Syrilix_Data_Texts.InvalidDefaultValueWarningMessage, originalDefaultValue, column.ColumnName, column.DataType, ex.Message);

				// When the given value cannot be converted, a nullable column gets DBNull, a
				// non-nullable one gets the type-based default, and the method throws only if that
				// default is itself DBNull.
				if (column.AllowDBNull)
				{
					Logger.Write(LoggingLevel.Debug, message + Syrilix_Data_Texts.InvalidDefaultValueEmptyRemark, column.ColumnName);
					column.DefaultValue = DBNull.Value;
				}
				else if(assumedDefaultValue != DBNull.Value)
				{
					Logger.Write(LoggingLevel.Debug, message + Syrilix_Data_Texts.InvalidDefaultValueAssumedValueRemark, column.ColumnName, assumedDefaultValue);
					column.DefaultValue = assumedDefaultValue;
				}
				else
				{
					throw new ArgumentException(string.Format(message + Syrilix_Data_Texts.InvalidDefaultValueErrorRemark, column.ColumnName), ex);
				}
			}
		}

		/// <summary>
		/// Strings get an empty string rather than null, and DateTime gets MinValue. Other
		/// non-primitive types use a parameterless constructor, which always succeeds for structs,
		/// and fall back to GetDefaultValue when no such constructor exists.
		/// </summary>
		private static object GetDefaultValue(Type type)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			else if (type == typeof(DateTime))
			{
				return DateTime.MinValue;
			}
			else if (type.IsPrimitive)
			{
				return type.GetDefaultValue();
			}

			try
			{
				return Activator.CreateInstance(type);
			}
			catch (MissingMethodException)
			{
				return type.GetDefaultValue();
			}
		}
		
		public static void ClearRowColumnsToBeSkippedOnReadBack(this DataColumn column)
		{
			// An empty string reads back as an empty list in GetRowsToBeSkippedOnReadBack.
			column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] = string.Empty;
		}

		public static List<string> GetRowsToBeSkippedOnReadBack(this DataColumn column)
		{
			// A missing property or a non-string value yields an empty list.
			var returnValue = column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] as string;
			if (returnValue != null)
			{
				return returnValue.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
			}

			return new List<string>();
		}

		public static void AddRowToBeSkippedOnReadBack(this DataColumn column, string metabaseId)
		{
			ErrorHandling.CheckForNull("column", column);
			ErrorHandling.CheckForNull("metabaseId", metabaseId);

			var ids = new List<string>();
			
			var currentIdsValue = column.ExtendedProperties[ROWS_TO_BE_SKIPPED_ON_READBACK] as string;
			if (currentIdsValue != null)
			{
				ids = currentIdsValue.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
			}

			// Ids are kept unique. Adding r3 to r1;r2 stores r1;r2;r3, and adding r2 again leaves
			// the value unchanged.
			if (!ids.Contains(metabaseId))
			{
				ids.Add(metabaseId);
			}

			column.SetExtendedProperty(ROWS_TO_BE_SKIPPED_ON_READBACK, String.Join(";", ids.ToArray()).TrimEnd(';'));
		}

		private static void SetExtendedProperty<T>(this DataColumn column, string propertyName, T value)
		{
			column.ExtendedProperties[propertyName] = value;
		}

		public static bool ExcludeFromAutoMapping(this DataColumn column)
		{
			// Only checks whether the key is present; unlike HasFlag, the stored value is ignored.
			return column.ExtendedProperties.Contains("excludeFromAutoMapping");
		}
	}
}
