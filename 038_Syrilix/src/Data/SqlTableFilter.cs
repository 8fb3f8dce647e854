/*
 * Narrows a DataTable in place. FilterTable deletes rows that fail a boolean filter expression,
 * and SelectColumns removes columns that are not named in a list. The filter text is parsed into a
 * syntax tree and turned into a row condition by a set of factories. The condition is kept in a
 * cache shared by every instance and keyed by text, culture and case sensitivity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data
{
	internal class SqlTableFilter
	{
		/// <summary>
		/// RetrieveRowCondition is given to the cache as the way to build a condition for a key.
		/// </summary>
		private static readonly Cache<FilterInfo, IRowCondition> _rowConditionCache
		  = new Cache<FilterInfo, IRowCondition>(RetrieveRowCondition, int.MaxValue);

		public CultureInfo Culture { get; private set; }
		public bool IsCaseSensitive { get; private set; }

		public SqlTableFilter () : this(CultureInfo.CurrentCulture, false)
		{
		}

		public SqlTableFilter (CultureInfo culture, bool isCaseSensitive)
		{
			Culture = culture;
			IsCaseSensitive = isCaseSensitive;
		}

		public void FilterTable (DataTable table, string filter)
		{
			ErrorHandling.CheckForNull("table", table);
			GetTableFilteredByRowCondition(table, filter);
		}

		public static void SelectColumns (DataTable table, IEnumerable<string> columnNames)
		{
			ErrorHandling.CheckForNull("table", table);
			ErrorHandling.CheckForNull("columnNames", columnNames);

			List<string> columnNamesList = columnNames.ToList();

			List<DataColumn> columns = table.Columns.Cast<DataColumn>().ToList();
			// Names match case-insensitively and "*" is never reported missing; a missing name
			// throws before the table changes.
			List<string> missingColumns = columnNamesList
				.Where(x => !columns.Any(y
					=> string.Equals(y.ColumnName, x, StringComparison.CurrentCultureIgnoreCase))
					&& x != "*")
				.ToList();

			if (missingColumns.Any())
			{
				throw ErrorHandling.CreateException(
					"These columns are requested but were not provided by the data provider: {0}",
					missingColumns.ToHumanReadable(JoinWord.And));
			}

			// A "*" anywhere keeps every column, e.g. ["Name", "*"].
			bool selectAll = columnNamesList.Any(x => x == "*");
			if (selectAll) return;

			// E.g. columns Id, Name, Price with request ["name"] removes Id and Price.
			List<DataColumn> columnsToRemove = columns
				.Where(column => !columnNamesList
					.Any(name => string.Equals(column.ColumnName, name, StringComparison.CurrentCultureIgnoreCase)))
				.ToList();

			foreach (DataColumn column in columnsToRemove)
			{
				// A primary-key column can't be removed while the key holds it, so the whole key
				// is cleared first.
				if (table.PrimaryKey.Any(x => x.ColumnName.EqualsIgnoreCase(column.ColumnName)))
				{
					table.PrimaryKey = new DataColumn[] { };
				}

				table.Columns.Remove(column);
			}
		}

		private void GetTableFilteredByRowCondition (DataTable table, string filter)
		{
			// A null or empty filter keeps every row.
			if (string.IsNullOrEmpty(filter)) return;

			var rowCondition = _rowConditionCache.Get(new FilterInfo(filter, Culture, IsCaseSensitive));

			// Deleted and Detached rows are skipped because reading their values throws. The list
			// is built first so that Delete doesn't change Rows while they are being enumerated.
			foreach (DataRow dataRow in table.Rows.Cast<DataRow>()
				.Where(x => x.RowState != DataRowState.Deleted)
				.Where(x => x.RowState != DataRowState.Detached)
				.Where(x => !rowCondition.IsSatisfied(x))
				.ToList()) dataRow.Delete();
		}

		/// <summary>
		/// Unlike FilterTable, an empty filter is not skipped; a null filter becomes empty text in
		/// the key.
		/// </summary>
		public bool IsRowInFilter (DataRow row, string filter)
		{
			return _rowConditionCache.Get(new FilterInfo(filter, Culture, IsCaseSensitive)).IsSatisfied(row);
		}

		private static IRowCondition RetrieveRowCondition (FilterInfo filter)
		{
			var fragmentParser = new BooleanExpressionParser();

			//recursive definition: so we can't just use a variable initializer
			var rowConditionFactories = new RowConditionFactoryCollection();
			List<IRowConditionFactory> factories = new List<IRowConditionFactory>()
			{
				new NotRowConditionFactory(rowConditionFactories),
				new AndRowConditionFactory(rowConditionFactories),
				new OrRowConditionFactory(rowConditionFactories),
				new WildcardRowConditionFactory(),
				new SelectFilterRowConditionFactory(filter.Culture, filter.IsCaseSensitive)
			};
			rowConditionFactories.Add(factories);

			var syntaxTreeRoot = fragmentParser.Parse(filter.FilterText);

			return rowConditionFactories.Create(syntaxTreeRoot);
		}

		private class FilterInfo
		{
			public string FilterText { get; private set; }
			public CultureInfo Culture { get; private set; }
			public bool IsCaseSensitive { get; private set; }

			public FilterInfo (string filterText, CultureInfo culture, bool isCaseSensitive)
			{
				FilterText = filterText ?? string.Empty;
				Culture = culture;
				IsCaseSensitive = isCaseSensitive;
			}

			/// <summary>
			/// Text is compared exactly, so filters that differ only in case get separate cache
			/// entries; Culture must not be null.
			/// </summary>
			public override bool Equals (object obj)
			{
				if (obj == null || GetType() != obj.GetType()) { return false; }

				FilterInfo filterInfo = (FilterInfo) obj;

				return FilterText.Equals(filterInfo.FilterText)
				       && Culture.Equals(filterInfo.Culture)
				       && IsCaseSensitive.Equals(filterInfo.IsCaseSensitive);
			}

			public override int GetHashCode ()
			{
				return FilterText.GetHashCode()
				       ^ Culture.GetHashCode()
				       ^ IsCaseSensitive.GetHashCode();
			}
		}
	}
}
