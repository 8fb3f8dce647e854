/*
 * Pairs the columns of an external DataTable with the fields of a SharePoint list by comparing
 * mapped names ignoring case, and builds a preview of matches and gaps. Create fills ExternalItems
 * from the columns and InternalItems from the list's non-system fields, aligns the casing of
 * matched names to the list, and resolves the primary-key columns. An optional XML custom mapping
 * then overwrites mapped names through AdviceCustomMapping or AdviceCustomMapping2, both of which
 * need the keys already resolved. GetNumberOfMismatches and GetPreviewTable read the resulting
 * lists, and GetPreviewTable also sets the failure flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices;
using Microsoft.SharePoint;
using Syrilix.SharePoint.UI.Administration.Lists.WebServices.ConnectionManagement;

namespace Syrilix.SharePoint.UI.Administration.Lists.FieldMapping
{
	public class Mapping
	{
		/// <summary>
		/// Each entry is one external column: Name is the column name and MappedOrInternalName is
		/// the list field it targets.
		/// </summary>
		public List<MappingItem> ExternalItems { get; private set; }

		/// <summary>
		/// List fields that are not system fields; Name holds the field title and
		/// MappedOrInternalName holds the internal name.
		/// </summary>
		public List<MappingItem> InternalItems { get; private set; }

		/// <summary>
		/// Mapped names of the resolved primary-key columns, at the same positions as their column
		/// names in ExternalPrimaryKeys.
		/// </summary>
		public List<string> MappedPrimaryKeys { get; private set; }

		/// <summary>
		/// Null until SetPrimaryKeys runs. The custom-mapping and orphan-count code read it, so
		/// Create(list, table, key) must come first.
		/// </summary>
		public List<string> ExternalPrimaryKeys { get; private set; }

		/// <summary>
		/// Starts true and is only ever cleared, when a column or a custom mapping targets the
		/// Title field.
		/// </summary>
		public bool UseTitleAsPrimaryKeyMapper { get; private set; }

		/// <summary>
		/// Only GetPreviewTable sets the two failure flags, and only to true; after the constructor
		/// nothing here resets them.
		/// </summary>
		public bool MappingFailed { get; private set; }

		public bool PrimaryKeyMappingFailed { get; private set; }

		public MappingXml CustomMapper;

		/// <summary>
		/// Raw primary-key text from Create. Each SetPrimaryKeys call parses it again, and the
		/// preview row of an unmatched Title field shows it as is.
		/// </summary>
		private string _primaryKeys;

		//
		//--------Constructor

		public Mapping()
		{
			ExternalItems = new List<MappingItem>();
			InternalItems = new List<MappingItem>();
			MappedPrimaryKeys = new List<string>();
			UseTitleAsPrimaryKeyMapper = true;
			MappingFailed = false;
			PrimaryKeyMappingFailed = false;
		}

		//
		//--------Public Mappings

		/// <summary>
		///   Creates the mapping between the columns of an external table and the fields of a list.
		/// </summary>
		/// <param name="internalList"></param>
		/// <param name="externalTable"></param>
		/// <param name="primaryKey"></param>
		public void Create(SPList internalList, DataTable externalTable, string primaryKey)
		{
			_primaryKeys = primaryKey;
			foreach (DataColumn column in externalTable.Columns)
			{
				// No schemata are passed, so SchemaDatatype stays unset for these items.
				var itemExternal = new MappingItem(column, null);
				
				// A column whose raw name is a system field of the list gets
				// FIELD_INTERNAL_NAME_PREFIX on its mapped name, which makes it distinct from that
				// field.
				if (FieldName.IsInternalSharePointField(internalList, column.ColumnName))
					itemExternal.MappedOrInternalName = FieldName.GetSuffixedName(itemExternal.MappedOrInternalName);

				ExternalItems.Add(itemExternal);

				if (Constants.FIELD_TITLE.Equals(column.ColumnName, StringComparison.CurrentCultureIgnoreCase))
					UseTitleAsPrimaryKeyMapper = false;
			}

			foreach (SPField field in internalList.Fields)
			{
				if (FieldName.IsInternalSharePointField(field))
					continue;

				InternalItems.Add(new MappingItem(field));
			}

			// Runs once both lists are full, because it needs the matches. SetPrimaryKeys runs
			// last so MappedPrimaryKeys picks up the corrected casing.
			EnsureCaseSensitivity();

			SetPrimaryKeys();
		}

		/// <summary>
		/// Fills only InternalItems; no keys are resolved, so ExternalPrimaryKeys stays null.
		/// </summary>
		public void Create(SPList internalList)
		{
			foreach (SPField field in internalList.Fields)
			{
				if (FieldName.IsInternalSharePointField(field))
				{
					continue;
				}

				InternalItems.Add(new MappingItem(field));
			}
		}

		public string GetCustomMappingAsXmlString()
		{
			if (CustomMapper == null)
				return string.Empty;

			return CustomMapper.CreateXmlString();
		}

		/// <summary>
		/// Looks up each external column in the custom mapping. A column for which the mapper
		/// returns null has its mapped name cleared and becomes unmatched. Keys are resolved again
		/// afterwards because mapped names changed.
		/// </summary>
		public void AdviceCustomMapping()
		{
			if (CustomMapper == null || CustomMapper.UseAutoMapping)
				return;

			foreach (var itemExternal in ExternalItems)
			{
				var mapperValues = CustomMapper.GetItemByExternal(itemExternal.Name);
				UpdateItem(mapperValues, itemExternal);
			}

			SetPrimaryKeys();
		}

		public void AdviceCustomMapping(string mappingXml)
		{
			CustomMapper = new MappingXml(mappingXml);
			AdviceCustomMapping();
		}

		public void AdviceCustomMapping2(string mappingXml)
		{
			CustomMapper = new MappingXml(mappingXml);
			AdviceCustomMapping2();
		}

		/// <summary>
		/// Walks the mapping entries rather than the columns, so a column without an entry keeps
		/// its automatic mapped name.
		/// </summary>
		public void AdviceCustomMapping2()
		{
			if (CustomMapper == null || CustomMapper.UseAutoMapping)
				return;

			foreach (var mapperValues in CustomMapper.MappingXmlItems)
			{
				UpdateExternalItem(mapperValues);
			}

			SetPrimaryKeys();
		}


		//
		//---------Private Mappings

		private void UpdateItem(MappingXmlItem mapperValue, MappingItem itemExternal)
		{
			// An empty mapped name never equals anything in MappingItemComparer, so the column
			// drops out of every match.
			if (mapperValue == null)
			{
				itemExternal.MappedOrInternalName = string.Empty;
				return;
			}
			else
			{
				if (itemExternal != null)
				{
					// Primary-key columns are never ignored, whatever the mapping says; a missing
					// Ignore value counts as false.
					itemExternal.Ignore = ExternalPrimaryKeys.Contains(itemExternal.Name) ? false : mapperValue.Ignore.GetValueOrDefault(false);

					if (itemExternal.Ignore)
					{
						itemExternal.MappedOrInternalName = string.Empty;
					}
					else
					{
						if (Constants.FIELD_TITLE.Equals(mapperValue.InternalFieldName, StringComparison.CurrentCultureIgnoreCase))
						{
							//https://msdn.microsoft.com/en-us/library/office/jj945022.aspx#bk_uniqueconstraint
							//A modern team site doesn't offer a default Title column as SharePoint uses Folder

							//https://social.msdn.microsoft.com/Forums/office/en-US/f07d1826-aec2-4dc9-b5ce-56df6cd3b7ec/disappearance-of-the-title-column-in-sp2016?forum=sharepointdevelopmentprevious
							//The Title column is not deleted in modern team sites, for compatibility it's hidden in views by default.

							UseTitleAsPrimaryKeyMapper = false;
						}

						// "?" in the mapping means no target and is stored as an empty name.
						itemExternal.MappedOrInternalName = "?".Equals(mapperValue.InternalFieldName) ? string.Empty : mapperValue.InternalFieldName;
					}
				}

				// The list item is found by its Name, which for list fields is the field title,
				// ignoring case; its mapped name is then set to the mapping target.
				var itemInternal =
					 InternalItems.FirstOrDefault(o => mapperValue.InternalFieldName.Equals(o.Name, StringComparison.InvariantCultureIgnoreCase));

				if (itemInternal != null)
				{
					itemInternal.MappedOrInternalName = "?".Equals(mapperValue.InternalFieldName) ? string.Empty : mapperValue.InternalFieldName;
				}
			}
		}

		private void UpdateExternalItem(MappingXmlItem mapperValue)
		{
			if (CustomMapper.UseAutoMapping)
				return;


			// Here the column name must match exactly, case included.
			var itemExternal = ExternalItems.FirstOrDefault(o => mapperValue.ExternalFieldName.Equals(o.Name));

			if (itemExternal != null)
			{
				itemExternal.Ignore = ExternalPrimaryKeys.Contains(itemExternal.Name) ? false : mapperValue.Ignore.GetValueOrDefault(false);

				if (itemExternal.Ignore)
				{
					itemExternal.MappedOrInternalName = string.Empty;
				}
				else
				{
					if (Constants.FIELD_TITLE.Equals(mapperValue.InternalFieldName, StringComparison.CurrentCultureIgnoreCase))
						UseTitleAsPrimaryKeyMapper = false;

					itemExternal.MappedOrInternalName = mapperValue.InternalFieldName;
				}
			}

			var itemInternal =
				 InternalItems.FirstOrDefault(o => mapperValue.InternalFieldName.Equals(o.Name, StringComparison.InvariantCultureIgnoreCase));

			if (itemInternal != null)
			{
				itemInternal.MappedOrInternalName = mapperValue.InternalFieldName;
			}
		}

		private void SetPrimaryKeys()
		{
			MappedPrimaryKeys = new List<string>();
			ExternalPrimaryKeys = new List<string>();

			var primaryKeys = Helpers.GetPrimaryKeyFieldNamesAsArray(_primaryKeys);

			// Each key is tried first against column names, then against mapped names, both
			// ignoring case; a key that matches neither is dropped. Example: key "CustomerNo" with
			// column CustomerNo mapped to CustNo adds CustNo to MappedPrimaryKeys and CustomerNo
			// to ExternalPrimaryKeys.
			for (int i = 0; i < primaryKeys.Length; i++)
			{
				var externalPrimaryItem =
					 ExternalItems.FirstOrDefault(o => primaryKeys[i].Equals(o.Name, StringComparison.InvariantCultureIgnoreCase));

				if (externalPrimaryItem == null)
					externalPrimaryItem =
						 ExternalItems.FirstOrDefault(o => primaryKeys[i].Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));

				if (externalPrimaryItem != null)
				{
					MappedPrimaryKeys.Add(externalPrimaryItem.MappedOrInternalName);
					ExternalPrimaryKeys.Add(externalPrimaryItem.Name);
				}
			}
		}

		// ---- particular things

		public int GetNumberOfMismatches()
		{
			return GetOrphansCountFromInternals() + GetOrphansCountFromExternals();
		}

		public IEnumerable<MappingItem> GetMatchingItems()
		{
			// Intersect yields external items, one per distinct mapped name, whose mapped name
			// also occurs among the internal items; empty names never match.
			return ExternalItems.Intersect(InternalItems, new MappingItemComparer());
		}

		private IEnumerable<MappingItem> GetOrphansFromInternals()
		{
			return InternalItems
				 .Where(item => !item.IsInternalField)
				 .Except(ExternalItems, new MappingItemComparer());
		}

		private IEnumerable<MappingItem> GetOrphansFromExternals()
		{
			return ExternalItems.Except(InternalItems, new MappingItemComparer());
		}

		/// <summary>
		/// For every matched column, copies the list field's casing of the name onto the external
		/// item, e.g. customerno becomes CustomerNo.
		/// </summary>
		private void EnsureCaseSensitivity()
		{
			var items = GetMatchingItems();

			foreach (var item in items)
			{
				// The exact-case lookup returns the first external item spelled exactly this way;
				// items whose names differ only in case keep their own casing.
				var externalItem = ExternalItems.FirstOrDefault(o => item.MappedOrInternalName.Equals(o.MappedOrInternalName));

				var internalItem = InternalItems.FirstOrDefault(o => item.MappedOrInternalName.Equals(o.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));

				if (externalItem == null || internalItem == null)
				{
				}
				else
					externalItem.MappedOrInternalName = internalItem.MappedOrInternalName;
			}
		}

		/// <summary>
		/// Ignored columns are not counted as mismatches.
		/// </summary>
		private int GetOrphansCountFromExternals()
		{
			return
				 ExternalItems.Where(item => !item.Ignore)
				 .Except(InternalItems, new MappingItemComparer()).Count();
		}

		/// <summary>
		/// Counts list fields with no matching column, leaving out ignored items and the Title
		/// field. When no key was resolved, the predicate is false for every item and the count is
		/// 0.
		/// </summary>
		private int GetOrphansCountFromInternals()
		{
			return
				 InternalItems.Where(
					  item =>
							!item.IsInternalField && !item.Ignore && !Constants.TITLE_FIELD_INTERNAL_NAME.Equals(item.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase) && ExternalPrimaryKeys.Count > 0).Except(ExternalItems,
							new MappingItemComparer())
				 .Count();
		}

		/// <summary>
		///   Builds the preview table of matched and unmatched fields.
		/// </summary>
		/// <returns></returns>
		public DataTable GetPreviewTable()
		{
			var table = CreateMappingDataTable();

			var matchingItems = GetMatchingItems();
			var orphansFromExternals = GetOrphansFromExternals();
			var orphansFromInternals = GetOrphansFromInternals();

			//Remove redundant matching items from heterogenous collections (if one item is four times in external, it would be there four times) and leave the table with orphans and matched items.
			matchingItems = matchingItems.Except(orphansFromExternals, new MappingItemComparer());
			matchingItems = matchingItems.Except(orphansFromInternals, new MappingItemComparer());

			// The lookup cannot miss, because a match exists only when some internal item has the
			// same name ignoring case.
			foreach (var match in matchingItems)
			{
				var internalItem =
					 InternalItems.FirstOrDefault(
						  item => match.MappedOrInternalName.Equals(item.MappedOrInternalName, StringComparison.InvariantCultureIgnoreCase));

				var newRow = table.NewRow();
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALNAME] = match.Name;
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALTYPE] = match.Datatype;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALNAME] = internalItem.MappedOrInternalName;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = internalItem.DisplayName;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALTYPE] = internalItem.FieldTypeAsString;
				newRow[Constants.MAPPINGTABLE_COL_IGNORE] = match.Ignore;
				newRow[Constants.MAPPINGTABLE_COL_ISPRIMARYKEY] = ExternalPrimaryKeys.Contains(match.Name);

				table.Rows.Add(newRow);
			}

			// Every unmatched column, ignored or not, gets a row with "?" on the list side and
			// sets MappingFailed; an unmatched key column also sets PrimaryKeyMappingFailed.
			foreach (var orphan in orphansFromExternals)
			{
				var isPrimaryKeyMapping = ExternalPrimaryKeys.Contains(orphan.Name);

				const string missingString = "?";
				var newRow = table.NewRow();
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALNAME] = orphan.Name;
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALTYPE] = orphan.Datatype;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALNAME] = missingString;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = missingString;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALTYPE] = missingString;
				newRow[Constants.MAPPINGTABLE_COL_IGNORE] = orphan.Ignore;
				newRow[Constants.MAPPINGTABLE_COL_ISPRIMARYKEY] = isPrimaryKeyMapping;

				table.Rows.Add(newRow);

				MappingFailed = true;
				if (isPrimaryKeyMapping)
					PrimaryKeyMappingFailed = true;
			}

			foreach (var orphan in orphansFromInternals)
			{
				var missingString = "?";
				var typeOfField = "?";

				if (orphan != null)
				{
					// An unmatched Title field is shown against the primary key. Its row carries
					// the raw key text and TEXT_PRIMARYKEY, and it does not set MappingFailed.
					if (orphan.MappedOrInternalName.Equals(Constants.TITLE_FIELD_INTERNAL_NAME, StringComparison.InvariantCultureIgnoreCase))
					{
						missingString = _primaryKeys;
						typeOfField = Constants.TEXT_PRIMARYKEY;
					}
				}

				var newRow = table.NewRow();
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALNAME] = missingString;
				newRow[Constants.MAPPINGTABLE_COL_EXTERNALTYPE] = typeOfField;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALNAME] = orphan.MappedOrInternalName;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALDISPLAY] = orphan.DisplayName;
				newRow[Constants.MAPPINGTABLE_COL_INTERNALTYPE] = orphan.FieldTypeAsString;
				// The ignore cell is left unset here, so it holds DBNull.
				newRow[Constants.MAPPINGTABLE_COL_ISPRIMARYKEY] = false;
				table.Rows.Add(newRow);

				if (missingString == "?")
				{
					// Any other unmatched list field fails the mapping unless its internal name is
					// in UpdatableSystemFields.
					if (!Constants.UpdatableSystemFields.Contains(orphan.MappedOrInternalName))
						MappingFailed = true;
				}
			}

			return table;
		}

		/// <summary>
		///   Creates a new Datatable for mapping-purpose.
		/// </summary>
		/// <returns></returns>
		private static DataTable CreateMappingDataTable()
		{
			// Columns added without a type default to string; only the ignore and primary-key
			// columns are bool.
			var table = new DataTable();
			table.Columns.Add(Constants.MAPPINGTABLE_COL_EXTERNALNAME);
			table.Columns.Add(Constants.MAPPINGTABLE_COL_EXTERNALTYPE);
			table.Columns.Add(Constants.MAPPINGTABLE_COL_INTERNALDISPLAY);
			table.Columns.Add(Constants.MAPPINGTABLE_COL_INTERNALNAME);
			table.Columns.Add(Constants.MAPPINGTABLE_COL_INTERNALTYPE);
			table.Columns.Add(Constants.MAPPINGTABLE_COL_IGNORE, typeof(bool));
			table.Columns.Add(Constants.MAPPINGTABLE_COL_ISPRIMARYKEY, typeof(bool));

			return table;
		}
	}
}
