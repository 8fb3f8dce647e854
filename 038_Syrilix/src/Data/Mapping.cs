/*
 * Keeps a two-way mapping between DataColumns, keyed by a lowercase "column.table" id, with
 * optional extra info stored per column. AddMapping rejects self-mappings and, unless a flag
 * allows it, columns that are already mapped. It then records each pair twice: _mappingsReverse
 * maps the first column to its second columns, and _mappingsForward maps the second column back to
 * its first columns. IsMapped, GetMappedColumns and MappingExists look in both dictionaries, so a
 * pair is found from either side. The + operator copies the pairs of both operands into a new
 * mapping that skips the redundancy checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class Mapping<TAdditionalInfo> : IEnumerable<DataColumn>
	{
		private const string ALREADY_MAPPED_MESSAGE
			= "The column {0} can not be mapped to column {1} since it is already mapped to column {2}!";

		private const string NOT_MAPPED_MESSAGE
			= "There is no mapping defined for the column {0}!";

		private const string SAME_COLUMNS_MESSAGE = "Invalid mapping: Column {0} was attempted to be mapped to itself!";

		/// <summary>
		/// Keyed by column id, not by pair, so a column used in several mappings keeps only the
		/// info from its last mapping that had non-null info.
		/// </summary>
		private readonly Dictionary<string, TAdditionalInfo> _additionalMappingInfo
			= new Dictionary<string, TAdditionalInfo>();

		/// <summary>
		/// Keyed by the id of AddMapping's second column; each list holds the first columns mapped
		/// to it.
		/// </summary>
		private readonly Dictionary<string, List<DataColumn>> _mappingsForward
			= new Dictionary<string, List<DataColumn>>();

		/// <summary>
		/// Keyed by the id of AddMapping's first column; each list holds the second columns it maps
		/// to.
		/// </summary>
		private readonly Dictionary<string, List<DataColumn>> _mappingsReverse
			= new Dictionary<string, List<DataColumn>>();

		public bool AllowOneToMany { get; set; }
		public bool AllowMultipleForwardMapping { get; set; }
		public bool AllowRedundantMappings { get; set; }

		/// <summary>
		/// Every mapping adds a key here, so an empty reverse dictionary means no mapping was ever
		/// added.
		/// </summary>
		public bool IsEmpty { get { return _mappingsReverse.Count == 0; } }

		public IEnumerator<DataColumn> GetEnumerator ()
		{
			// Yields each first column once per mapping it is in, so a column mapped to B and C
			// appears twice.
			return _mappingsForward.Values.SelectMany(x => x).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return GetEnumerator();
		}

		public static Mapping<TAdditionalInfo> operator + (Mapping<TAdditionalInfo> c1, Mapping<TAdditionalInfo> c2)
		{
			return Merge(c1, c2);
		}

		private static Mapping<TAdditionalInfo> Merge (
			Mapping<TAdditionalInfo> mapping1,
			Mapping<TAdditionalInfo> mapping2)
		{
			// AllowOneToMany makes CheckMappingRedundancy return at once, so pairs shared by both
			// operands or overlapping between them never throw.
			var result = new Mapping<TAdditionalInfo> { AllowOneToMany = true };

			foreach (DataColumn column in mapping1.Distinct())
			{
				// Each enumerated column is a first column, so its reverse entry lists the second
				// columns it was mapped to.
				foreach (DataColumn mappedColumn in mapping1._mappingsReverse[GetId(column)])
				{
					result.AddMapping(column, mappedColumn, mapping1.GetAdditionalInfo(column));
				}
			}

			foreach (DataColumn column in mapping2.Distinct())
			{
				foreach (DataColumn mappedColumn in mapping2._mappingsReverse[GetId(column)])
				{
					result.AddMapping(column, mappedColumn, mapping2.GetAdditionalInfo(column));
				}
			}

			return result;
		}

		public void AddMapping (DataColumn column1, DataColumn column2, TAdditionalInfo additionalInfo = default(TAdditionalInfo))
		{
			ErrorHandling.CheckForNull("column1", column1);
			ErrorHandling.CheckForNull("column2", column2);

			string column1Id = GetId(column1);
			string column2Id = GetId(column2);

			// Ids compare column and table names without case, so "Id" of table "T" and "ID" of
			// table "t" count as the same column.
			if (column1Id == column2Id)
			{
				throw ErrorHandling.CreateException<InvalidMappingException>(
					SAME_COLUMNS_MESSAGE,
					GetString(column1));
			}

			// Both columns are checked. With A→B present and AllowMultipleForwardMapping set,
			// adding A→C passes because A is only a reverse key, while adding D→B throws because B
			// is a forward key.
			CheckMappingRedundancy(column1, column2);
			CheckMappingRedundancy(column2, column1);

			// Both dictionaries are updated together, so lookups from either column succeed.
			AddMultipleMappings(column1, column2, _mappingsReverse);
			AddMultipleMappings(column2, column1, _mappingsForward);
			AddAdditionalInfo(column1Id, column2Id, additionalInfo);
		}

		public bool AreMapped (IEnumerable<DataColumn> columns)
		{
			return columns.All(IsMapped);
		}

		public TAdditionalInfo GetAdditionalInfo (DataColumn column)
		{
			string columnId = GetId(column);

			if (!_additionalMappingInfo.ContainsKey(columnId))
				return default(TAdditionalInfo);
			return _additionalMappingInfo[columnId];
		}

		public DataColumn GetMappedColumn (DataColumn column)
		{
			return GetMappedColumns(column).FirstOrDefault();
		}

		/// <summary>
		/// Unlike IsMapped, this throws NotMappedException for an unmapped column, so callers check
		/// IsMapped first, as MappingExists does.
		/// </summary>
		public ICollection<DataColumn> GetMappedColumns (DataColumn column)
		{
			ErrorHandling.CheckForNull("column", column);

			string columnId = GetId(column);

			var result = new List<DataColumn>();

			if (_mappingsForward.ContainsKey(columnId))
			{
				result.AddRange(_mappingsForward[columnId]);
			}

			if (_mappingsReverse.ContainsKey(columnId))
			{
				result.AddRange(_mappingsReverse[columnId]);
			}

			if (result.Count > 0)
			{
				// Distinct removes a column that appears in both directions or was mapped twice.
				return result.Distinct().ToList();
			}

			throw new NotMappedException(string.Format(NOT_MAPPED_MESSAGE, column));
		}

		public bool IsMapped (DataColumn column)
		{
			if (IsForwardMapped(column)) return true;
			if (IsReverseMapped(column)) return true;
			return false;
		}

		private bool IsForwardMapped(DataColumn column)
		{
			ErrorHandling.CheckForNull("column", column);
			string columnId = GetId(column);
			if (_mappingsForward.ContainsKey(columnId))
				return true;
			return false;
		}

		private bool IsReverseMapped(DataColumn column)
		{
			ErrorHandling.CheckForNull("column", column);
			string columnId = GetId(column);
			if (_mappingsReverse.ContainsKey(columnId))
				return true;
			return false;
		}

		public bool MappingExists (DataColumn column1, DataColumn column2)
		{
			if (!IsMapped(column1))
			{
				return false;
			}

			// Contains compares DataColumn objects, while the lookup above matches by id.
			return GetMappedColumns(column1).Contains(column2);
		}

		/// <summary>
		/// Pairs the lists by position: true only if both are non-empty, equal in length, and each
		/// columns1[i] is mapped to columns2[i] in either direction.
		/// </summary>
		public bool MappingExists (IEnumerable<DataColumn> columns1, IEnumerable<DataColumn> columns2)
		{
			ErrorHandling.CheckForNull("columns1", columns1);
			ErrorHandling.CheckForNull("columns2", columns2);

			IList<DataColumn> columns1AsList = columns1 as IList<DataColumn>
				?? columns1.ToList();

			IList<DataColumn> columns2AsList = columns2 as IList<DataColumn>
				?? columns2.ToList();

			if (!columns1AsList.Any()) return false;
			if (columns1AsList.Count() != columns2AsList.Count()) return false;

			var exists = true;
			for (int i = 0; i < columns1AsList.Count(); i++)
			{
				exists = exists && MappingExists(columns1AsList[i], columns2AsList[i]);
			}
			return exists;
		}

		protected static string GetString (DataColumn column, string format = "'{0}' of table '{1}'")
		{
			return string.Format(format, column.ColumnName, column.Table.TableName);
		}

		/// <summary>
		/// The column must belong to a table, because GetString reads column.Table.TableName.
		/// </summary>
		private static string GetId (DataColumn column)
		{
			return GetString(column, "{0}.{1}").ToLower();
		}

		private void AddAdditionalInfo (string column1Id, string column2Id, TAdditionalInfo additionalInfo)
		{
			// For a reference type, the default argument is null and leaves any earlier info in
			// place; for a value type it is never null, so the default value overwrites it.
			if (additionalInfo == null) return;

			if (!_additionalMappingInfo.ContainsKey(column1Id))
			{
				_additionalMappingInfo.Add(column1Id, additionalInfo);
			}

			if (!_additionalMappingInfo.ContainsKey(column2Id))
			{
				_additionalMappingInfo.Add(column2Id, additionalInfo);
			}

			//Overwrite existing values of the additional info
			_additionalMappingInfo[column1Id] = additionalInfo;
			_additionalMappingInfo[column2Id] = additionalInfo;
		}

		private static void AddMultipleMappings (
			DataColumn sourceColumn,
			DataColumn targetColumn,
			IDictionary<string, List<DataColumn>> mappingDictionary)
		{
			// Get the existing mappings for the source column from the dictionary.
			// If the source column is not yet registered in the dictionary then register it.
			List<DataColumn> targetColumns = new List<DataColumn>();

			string sourceColumnId = GetId(sourceColumn);

			// The list is shared by reference, so adding to it below also updates a list that is
			// already in the dictionary.
			if (mappingDictionary.ContainsKey(sourceColumnId))
			{
				targetColumns = mappingDictionary[sourceColumnId];
			}
			else
			{
				mappingDictionary.Add(sourceColumnId, targetColumns);
			}

			targetColumns.Add(targetColumn);
		}

		private void CheckMappingRedundancy (
			DataColumn sourceColumn,
			DataColumn targetColumn)
		{
			// Either flag turns off all checks, including duplicates of the same pair.
			if (AllowRedundantMappings) return;
			if (AllowOneToMany) return;
			if (!IsMapped(sourceColumn)) return;
			// This lets a column that so far appears only as a first column take more second
			// columns. A column already used as a second column is still rejected.
			if (AllowMultipleForwardMapping && !IsForwardMapped(sourceColumn))
				return;
			// The message names the first column the source is already mapped to, from
			// GetMappedColumn.
			throw ErrorHandling.CreateException<InvalidMappingException>(
				ALREADY_MAPPED_MESSAGE,
				GetString(sourceColumn),
				GetString(targetColumn),
				GetString(GetMappedColumn(sourceColumn)));
		}
	}
}
