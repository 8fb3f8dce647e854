/*
 * Extension helpers that read, test, copy, rename and reshape the fields of a Record. Several
 * build on each other: MapField uses TrySelectValue and SetOrAddField, SetOrAddFieldIfEmpty uses
 * IsFieldEmptyOrNotExisting, and the GetFieldValue overloads all end in the one that converts.
 * Flatten and Unflatten turn nested Records into separator-joined field names and back. Each of
 * the two recurses through a private helper that writes into one result Record.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.Extensions
{
	internal static class RecordExtensions
	{
		/// <summary>
		/// Throws unless every key field is present; an empty key passes because All over no names
		/// is true. The message is pluralized from the count, e.g. a single key Id gives "The
		/// record does not contain the key-field 'Id'!".
		/// </summary>
		public static void EnsurePrimaryKey(this Record record, IEnumerable<string> key)
		{
			var keyList = key.ToList();
			if (record.Contains(keyList))
			{
				return;
			}

			var quotedNames = keyList.Select(x => "'" + x + "'");

			throw ErrorHandling.CreateException(
				"The record does not contain the key-field" + (keyList.Count > 1 ? "s" : string.Empty) +
				" " +
				(keyList.Count > 1 ? quotedNames.ToHumanReadable() : quotedNames.First()) +
				"!"
			);
		}

		public static bool FieldExists(this Record record, string fieldName)
		{
			return record.FieldNames.Contains(fieldName, System.StringComparer.CurrentCultureIgnoreCase);
		}

		public static bool EqualsByFields(this Record record, Record otherRecord, IEnumerable<string> fieldNames)
		{
			return fieldNames.All(x => IsFieldEqual(record, otherRecord, x));
		}

		/// <summary>
		/// A field missing from either record counts as unequal, even when both records lack it.
		/// Two nulls are equal; otherwise the first value's Equals decides.
		/// </summary>
		public static bool IsFieldEqual(this Record record, Record otherRecord, string fieldName)
		{
			if (!record.FieldExists(fieldName))
			{
				return false;
			}

			if (!otherRecord.FieldExists(fieldName))
			{
				return false;
			}

			var value = record[fieldName];
			var otherValue = otherRecord[fieldName];

			if (value == null)
			{
				return otherValue == null;
			}

			return value.Equals(otherValue);
		}

		/// <summary>
		/// When the path is not found the record is left unchanged; otherwise the found value
		/// overwrites or adds targetFieldName.
		/// </summary>
		public static void MapField(this Record record, string sourcePath, string targetFieldName)
		{
			object value;
			if (record.TrySelectValue(sourcePath, out value))
			{
				record.SetOrAddField(targetFieldName, value);
			}
		}

		/// <summary>
		/// A missing oldName makes this a no-op; otherwise the value is added under newName and
		/// only then is oldName removed.
		/// </summary>
		public static void RenameField(this Record record, string oldName, string newName)
		{
			if(!record.Contains(oldName))
			{
				return;
			}
			var value = record[oldName];
			record.Add(newName, value);
			record.Remove(oldName);
		}

		/// <summary>
		/// A field counts as empty when it is missing, equals default(T), or is an empty string.
		/// Example: with T as int a stored 0 is empty; with T as string a null or "" is.
		/// </summary>
		public static bool IsFieldEmptyOrNotExisting<T>(this Record record, string fieldName)
		{
			if (!record.FieldExists(fieldName))
			{
				return true;
			}

			var value = record[fieldName];
			if (object.Equals(value, default(T)))
			{
				return true;
			}

			return value is string && string.IsNullOrEmpty(value as string);
		}

		public static void SetOrAddField<T>(this Record record, string fieldName, T value)
		{
			if (record.FieldNames.Contains(fieldName))
			{
				record[fieldName] = value;
			}
			else
			{
				record.Add(fieldName, value);
			}
		}

		public static void SetOrAddFieldIfEmpty<T>(this Record record, string fieldName, T value)
		{
			if (!record.IsFieldEmptyOrNotExisting<T>(fieldName))
			{
				return;
			}

			record.SetOrAddField(fieldName, value);
		}

		public static void Remove(this Record record, IEnumerable<string> fieldNames)
		{
			foreach (var fieldName in fieldNames)
			{
				record.Remove(fieldName);
			}
		}

		public static T GetFieldValue<T>(this Record record, string fieldName)
		{
			return record.GetFieldValue(fieldName, default(T));
		}

		/// <summary>
		/// A missing field and a value TryConvert cannot turn into T both yield defaultValue; the
		/// indexer is read only after Contains confirms the key.
		/// </summary>
		public static T GetFieldValue<T>(this Record record, string fieldName, T defaultValue)
		{
			if (!record.Contains(fieldName))
			{
				return defaultValue;
			}

			T value;
			if (record[fieldName].TryConvert(out value))
			{
				return value;
			}

			return defaultValue;
		}

		public static object GetFieldValue(this Record record, string fieldName, object defaultValue)
		{
			return record.GetFieldValue<object>(fieldName, defaultValue);
		}

		/// <summary>
		/// The new Dictionary uses its default comparer, so unlike the Record its keys match
		/// case-sensitively.
		/// </summary>
		public static IDictionary<string, object> ToDictionary(this Record record)
		{
			var result = new Dictionary<string, object>();

			foreach (var fieldName in record.FieldNames)
			{
				result.Add(fieldName, record[fieldName]);
			}

			return result;
		}

		public static Record Flatten(this Record record, char fieldNameSeparator)
		{
			var result = new Record();
			Flatten(record, result, string.Empty, fieldNameSeparator);
			return result;
		}

		/// <summary>
		/// A nested Record is walked with its name and the separator added to the prefix. For a
		/// non-empty sequence of Records only the first element is flattened, and an empty one is
		/// copied as a plain value. Example with '.': A holding a Record with B=1 becomes "A.B"=1,
		/// and Unflatten turns it back.
		/// </summary>
		private static void Flatten(Record sourceRecord, Record targetRecord, string prefix, char separator)
		{
			foreach (var fieldName in sourceRecord.FieldNames)
			{
				var innerRecord = sourceRecord[fieldName] as Record;
				if (innerRecord != null)
				{
					Flatten(innerRecord, targetRecord, prefix + fieldName + separator, separator);
				}
				else
				{
					var innerRecords = sourceRecord[fieldName] as IEnumerable<Record>;
					if (innerRecords != null && innerRecords.Any())
					{
						Flatten(innerRecords.First(), targetRecord, prefix + fieldName + separator, separator);
					}
					else
					{
						targetRecord[prefix + fieldName] = sourceRecord[fieldName];
					}
				}
			}
		}

		public static Record Unflatten(this Record record, char fieldNameSeparator)
		{
			var result = new Record();

			var pathUtility = new PathUtility(false, false, false, true, fieldNameSeparator);

			foreach (var fieldName in record.FieldNames)
			{
				var pathSegments = pathUtility.GetPathSegments(fieldName);
				AddValue(result, record[fieldName], pathSegments);
			}

			return result;
		}

		/// <summary>
		/// The last segment receives the value. Each earlier segment reuses a field matched
		/// case-insensitively or creates a new Record, then recursion continues with the remaining
		/// segments.
		/// </summary>
		private static void AddValue(Record record, object value, IEnumerable<string> pathSegments)
		{
			pathSegments = pathSegments.ToList();
			var currentSegment = pathSegments.First();

			if (pathSegments.Count() == 1)
			{
				record[currentSegment] = value;
				return;
			}

			var existingFieldName = record.FieldNames.FirstOrDefault(x => x.EqualsIgnoreCase(currentSegment));
			Record currentRecord;
			if (string.IsNullOrEmpty(existingFieldName))
			{
				currentRecord = new Record();
				record[currentSegment] = currentRecord;
			}
			else
			{
				currentRecord = (Record)record[existingFieldName];
			}

			AddValue(currentRecord, value, pathSegments.Skip(1));
		}

		/// <summary>
		/// A missing first segment returns false with a null value. Otherwise descent continues
		/// into the value while it is a Record and more segments remain. It returns true with the
		/// value reached when it stops.
		/// </summary>
		public static bool TrySelectValue(this Record record, string sourcePath, out object value)
		{
			var pathUtility = PathUtility.Url;
			var currentSegment = pathUtility.GetPathSegments(sourcePath).First();
			if (!record.Contains(currentSegment))
			{
				value = null;
				return false;
			}

			value = record[currentSegment];
			record = value as Record;
			if (record == null || !pathUtility.GetPathSegments(sourcePath).Skip(1).Any())
			{
				return true;	
			}

			return record.TrySelectValue(pathUtility.RemoveFirstSegment(sourcePath), out value);
		}

		public static Record Create(object recordObject)
		{
			return new Record(recordObject.ToDictionary<object>());
		}

		public static void MergeTo(this Record sourceRecord, Record targetRecord)
		{
			foreach (var fieldName in sourceRecord.FieldNames)
			{
				targetRecord.SetOrAddField(fieldName, sourceRecord[fieldName]);
			}
		}
	}
}
