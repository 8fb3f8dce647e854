/*
 * Builds a column listing for one table, one database view, or every entry in the table catalog.
 * It pages through the remote sys_dictionary, sys_documentation, sys_db_view_table and
 * sys_db_view_table_field tables, then writes one ResultSink row per column. AK loads the catalog
 * and decides which queries to run. Each query sets requestType before QueryPages, whose
 * ServiceNowRequest hands records back through HandleRecord, and that dispatcher fills the lookups
 * tableColumnHolders, documentDictionary, viewTableHolders and viewColumnsToFilter. WriteColumns
 * then reads those lookups: table columns are merged along the parent-table chain, deduplicated,
 * labeled and sorted, while view columns come from their source tables, filtered by each
 * component's field list and prefixed. ShowDescriptions picks the Description source, and
 * ConnectionMode.Both adds display-value companion columns.
 */
using System;
using System.Collections.Generic;

namespace App.Data {
	internal partial class SchemaLister : IMetadataBase, IRecordSink, IReadCallback {
		/// <summary>
		/// Field list for sys_dictionary rows, read back by HandleColumn; COMMENT_QUERY is appended
		/// in ColumnComments mode so that HandleColumn can fill Comments.
		/// </summary>
		private const string TABLE_COLUMNS_QUERY = "&sysparm_fields=name,sys_id,internal_type,element,reference,max_length";
		private const string DOCUMENTATION_COLUMNS_QUERY = "&sysparm_fields=label,element,name";
		private const string DATABASE_VIEW_COLUMNS_QUERY = "&sysparm_fields=view_table,field";
		private const string COMMENT_QUERY = ",comments";
		/// <summary>
		/// Precision that GetPrecision gives translated_html fields and task.description, kept as a
		/// string because MaxLength is a string.
		/// </summary>
		private const string MAX_LEN = "65536";
		/// <summary>
		/// Set in AK and copied into the BaseCatalogName and BaseSchemaName fields of every written
		/// row.
		/// </summary>
		private string catalogName;
		private string schemaName;

		//columns
		//*Dictionary is indexed by table name, list includes the columns for each table
		private readonly LookupTable<string, SchemaList<ColumnDefinition>> tableColumnHolders = new LookupTable<string, SchemaList<ColumnDefinition>>();
		/// <summary>
		/// Keyed by the lowercased table name of a sys_documentation row; each list holds the
		/// element and label pairs that ApplyLabels searches.
		/// </summary>
		private readonly LookupTable<string, SchemaList<ElementLabel>> documentDictionary = new LookupTable<string, SchemaList<ElementLabel>>();
		//*Dictionary is indexed by view name, list includes the source tables for each view.
		private readonly LookupTable<string, SchemaList<ViewEntry>> viewTableHolders = new LookupTable<string, SchemaList<ViewEntry>>();
		//*Dictionary is indexed by view table, list includes the columns for each view table
		private readonly LookupTable<string, SchemaList<string>> viewColumnsToFilter = new LookupTable<string, SchemaList<string>>();
		/// <summary>
		/// Catalog of known tables and views, replaced in LoadSchema before any query runs; table
		/// type, internal name, parent ids and the parent chain are all resolved against it.
		/// </summary>
		TableCatalog tableInfoGlobal = new TableCatalog();

		//mapping
		LookupTable<string, string> glideToSqlMapping = new LookupTable<string, string>();

		//options
		private bool viewCommentsOnly;
		/// <summary>
		/// Set only when viewCommentsOnly is false, so at most one of the two Description sources
		/// is active.
		/// </summary>
		private bool populateComments;

		//type of query
		private ListingStage requestType;

		/// <summary>
		/// Binds the context, reads the schema and catalog names that WriteColumn needs, then runs
		/// the load-and-write sequence in LoadSchema.
		/// </summary>
		public void AK(IListingContext context) {
			i(context);
			schemaName = ConnectionInfo2.GetSchemaName();
			catalogName = ConnectionInfo2.GetCatalogName();
			LoadSchema();
		}

		private void LoadSchema() {
			// ShowDescriptions picks the Description source: ColumnComments writes dictionary
			// comments, ColumnLabels or TableAndColumnLabels write documentation labels, and any
			// other value writes no Description.
			string tableNameExpression = RequestParams.uO("ShowDescriptions");
			viewCommentsOnly = KeywordValidator.Oi("ColumnComments", tableNameExpression);
			if (!viewCommentsOnly) {
				populateComments = KeywordValidator.gr(new string[] { "ColumnLabels", "TableAndColumnLabels" }, tableNameExpression, true);
			}
			// A catalog load failure is rethrown as a MissingColumnException tagged ListTables,
			// with the original exception passed along.
			try {
				this.tableInfoGlobal = ConnectionInfo2.r(null, null, null, true);
			} catch (Exception e) {
				throw new MissingColumnException("ListTables", KeywordValidator.ra(e), e);
			}

			// tableNames stays empty when no tableName is given, which leaves every later query
			// unfiltered so the whole catalog is listed.
			string tableNames = "";
			string tableSysId = "";
			string tableName = RequestParams.uO("tableName");
			bool includeComponents = true;
			bool includeColumns = true;
			bool notEmptyTableName = !KeywordValidator.GC(tableName);
			if (notEmptyTableName) {
				// A table with no internal name in the catalog produces no query and no rows.
				if (IsUnknownTable(tableName)) {
					return;
				}
				SchemaList<string> relatedTableList = new SchemaList<string>();
				// For a TABLE, the dictionary query must cover the table and its ancestors because
				// GetColumnsForTable later merges the whole parent chain. A view skips the
				// dictionary query and uses its parent sys id for the view queries instead.
				bool isTable = KeywordValidator.Oi(this.tableInfoGlobal.b(tableName), "TABLE");
				if (isTable) {
					includeComponents = false;
					this.FindParentTableNames(tableName, relatedTableList);
				} else {
					includeColumns = false;
					EvdeFen.Sql.TableInfo tableInfo = this.tableInfoGlobal.Y(tableName);
					tableSysId = tableInfo.GetExtraInfo("other:parentsysid");
					relatedTableList.Add(tableInfo.GetExtraInfo("other:internalname"));
				}

				// Example: a chain of internal names incident and task becomes "incident,task",
				// each name first passed through IMetadataBase.b, in the order
				// FindParentTableNames found them.
				tableNames = BuildTableNameListExpression(relatedTableList);
			}
			// Shared request settings for every QueryPages call below; QueryPages changes only the
			// url entry.
			RequestParams.Bl("jsonPath", "/json/result");
			RequestParams.Bl("requesttype", "GET");
			RequestParams.Bl("metadatacall", "true");
			// The mapping must exist before QueryDictionary, because HandleColumn maps types as
			// the records arrive.
			glideToSqlMapping = initializeMappings();

			if (includeColumns) {
				QueryDictionary(tableNames);
			}

			// View components are read only when listing everything or a single view, and only if
			// IncludeDatabaseViews parses as true, with false as the default.
			if (includeComponents && KeywordValidator.OF(RequestParams.uO("IncludeDatabaseViews"), false)) {
				table_by_db_view_catalogue_report(tableSysId);
			}
			// Labels are read before WriteColumns because ApplyLabels runs while columns are being
			// written.
			if (populateComments) {
				requestType = ListingStage.Labels;
				string tableNameBuilder = KeywordValidator.ON(tableNames, "");
				if (!KeywordValidator.GC(tableNameBuilder)) {
					tableNameBuilder = "&sysparm_query=nameIN" + KeywordValidator.Gv(tableNameBuilder);
				}
				this.QueryPages("sys_documentation", DOCUMENTATION_COLUMNS_QUERY + tableNameBuilder);
			}
			// Runs after every query has filled the lookups; this is where all rows are written.
			WriteColumns(tableName);
		}

		/// <summary>
		/// Reads view components in two passes. First, sys_db_view_table rows fill
		/// viewTableHolders; then sys_db_view_table_field rows fill viewColumnsToFilter, limited to
		/// the found components when one view is targeted.
		/// </summary>
		private void table_by_db_view_catalogue_report(string tableSysId) {
			requestType = ListingStage.ViewTables;
			// With a view sys id, the component query is filtered to view=<sysid>; otherwise every
			// component row is read.
			this.QueryPages("sys_db_view_table", string.Concat("&sysparm_fields=sys_id,view,table,variable_prefix", KeywordValidator.GC(tableSysId) ? "" : string.Concat("&sysparm_query=", KeywordValidator.Gv(string.Concat("view=", tableSysId)))));
			string viewNamesForQuery = "";
			if (!KeywordValidator.GC(tableSysId)) {
				// Entries are looked up by tableSysId, so they are found only when the view_value
				// key used in HandleViewTable matches it; when none are found, the field query is
				// skipped.
				if (!(viewTableHolders.ContainsKey(tableSysId) && viewTableHolders.h(tableSysId).Bl() > 0)) {
					return;
				}
				// Collects the component sys ids, for example "a1,b2", so that view_tableIN limits
				// the field query to those components.
				QueryBuilder viewNameTableNameSb = new QueryBuilder();
				using (ColumnEnumerator<ViewEntry> holders = viewTableHolders.h(tableSysId).c()) {
					while (holders.MoveNext()) {
						ViewEntry holder = holders.Current;
						if (viewNameTableNameSb.r() > 0) {
							viewNameTableNameSb.uI(",");
						}
						viewNameTableNameSb.uI(holder.SysId);
					}
				}
				viewNamesForQuery = string.Concat("&sysparm_query=view_tableIN", KeywordValidator.Gv(viewNameTableNameSb.ToString()));
			}
			// Without a view sys id, viewNamesForQuery stays empty and every view field row is
			// read.
			requestType = ListingStage.ViewFields;
			this.QueryPages("sys_db_view_table_field", string.Concat(DATABASE_VIEW_COLUMNS_QUERY, viewNamesForQuery));
		}

		private void QueryDictionary(string tableNames) {
			// An empty tableNames means no nameIN filter, so every dictionary row is read.
			tableNames = KeywordValidator.GC(tableNames) ? "" : "&sysparm_query=nameIN" + KeywordValidator.Gv(tableNames);
			requestType = ListingStage.Columns;
			// Comments are requested only in ColumnComments mode, the only mode that writes them.
			this.QueryPages("sys_dictionary", TABLE_COLUMNS_QUERY + (viewCommentsOnly ? COMMENT_QUERY : "") + tableNames);
		}

		/// <summary>
		/// Appends the lowercased internal name of tName, then recurses into the first catalog
		/// entry whose parentsysid equals tName's parenttableid. The result is ordered child first,
		/// for example [child, parent, grandparent], and GetColumnsForTable and ApplyLabels rely on
		/// that order for precedence.
		/// </summary>
		private void FindParentTableNames(string tName, SchemaList<string> parentTNames) {
			EvdeFen.Sql.TableInfo tInfo = tableInfoGlobal.Y(tName);
			string tableInternalName = tInfo.GetExtraInfo("other:internalname");
			parentTNames.Add(KeywordValidator.va(tableInternalName));
			string parentTableId = tInfo.GetExtraInfo("other:parenttableid");
			if (!KeywordValidator.GC(parentTableId)) {
				EvdeFen.Sql.TableInfo[] tables = this.tableInfoGlobal.w();
				EvdeFen.Sql.TableInfo columnInfo;
				for (int index = 0; index < tables.Length; index++) {
					columnInfo = tables[index];
					if (KeywordValidator.Oi(parentTableId, columnInfo.GetExtraInfo("other:parentsysid"))) {
						FindParentTableNames(columnInfo.GetTableName(), parentTNames);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Joins the names with commas, putting no separator before the first, which gives the list
		/// the nameIN filters expect.
		/// </summary>
		private string BuildTableNameListExpression(SchemaList<string> parentTNames) {
			QueryBuilder sb = new QueryBuilder();
			using (ColumnEnumerator<string> names = parentTNames.c()) {
				while (names.MoveNext()) {
					string t = names.Current;
					if (sb.r() > 0) {
						sb.uI(",");
					}
					sb.uI(IMetadataBase.b(t, false));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Called back for each record of the current query. requestType must be set before each
		/// QueryPages call, or records land in the wrong handler; a stage value with no case is
		/// ignored.
		/// </summary>
		public void HandleRecord(ConnectionInfo reader) {
			switch (requestType) {
				case ListingStage.Columns:
					HandleColumn(reader);
					break;
				case ListingStage.Labels:
					HandleLabel(reader);
					break;
				case ListingStage.ViewTables:
					HandleViewTable(reader);
					break;
				case ListingStage.ViewFields:
					HandleViewField(reader);
					break;
			}
		}

		/// <summary>
		/// Rows missing the view, the sys id or the source table are dropped. Each kept component
		/// stores its own sys id, which IsFilteredOut keys on, the source table's internal name,
		/// its variable prefix, and the catalog table name found by FindReferencedTable.
		/// </summary>
		private void HandleViewTable(ConnectionInfo reader) {
			var viewName = reader.uO("view_value");
			var viewSysId = reader.uO("sys_id");
			var viewSourceTableName = reader.uO("table");
			var variablePrefix = KeywordValidator.ON(reader.uO("variable_prefix"), "");
			if (!KeywordValidator.GC(viewName) && !KeywordValidator.GC(viewSysId) && !KeywordValidator.GC(viewSourceTableName)) {
				if (!viewTableHolders.ContainsKey(viewName)) {
					viewTableHolders.sK(viewName, new SchemaList<ViewEntry>());
				}
				var viewSourceTableHolders = viewTableHolders.h(viewName);
				var viewSourceTableInternalName = IMetadataBase.b(viewSourceTableName, true);
				viewSourceTableHolders.Add(new ViewEntry(viewSysId, viewSourceTableInternalName, variablePrefix, FindReferencedTable(viewSourceTableInternalName)));
			}
		}

		/// <summary>
		/// Records which fields each view component exposes, keyed by view_table_value; duplicate
		/// entries do no harm because IsFilteredOut only checks Contains.
		/// </summary>
		private void HandleViewField(ConnectionInfo reader) {
			var viewSource = reader.uO("view_table_value");
			var viewColumn = reader.uO("field");
			if (!KeywordValidator.GC(viewSource) && !KeywordValidator.GC(viewColumn)) {
				if (!viewColumnsToFilter.ContainsKey(viewSource)) {
					viewColumnsToFilter.sK(viewSource, new SchemaList<string>());
				}
				SchemaList<string> tableColumnToFilter = viewColumnsToFilter.h(viewSource);
				tableColumnToFilter.Add(viewColumn);
			}
		}

		/// <summary>
		/// Rows missing the table, element or label are skipped; each list is stored under the
		/// lowercased table name, the same key ApplyLabels checks.
		/// </summary>
		private void HandleLabel(ConnectionInfo reader) {
			string elementValue = reader.uO("element");
			string nameValue = IMetadataBase.b(reader.uO("name"), true);
			string labelValue = reader.uO("label");

			if (!KeywordValidator.GC(nameValue) && !KeywordValidator.GC(labelValue) && !KeywordValidator.GC(elementValue)) {
				nameValue = KeywordValidator.va(nameValue);
				SchemaList<ElementLabel> docHash = documentDictionary.ContainsKey(nameValue) ? documentDictionary.h(nameValue) : new SchemaList<ElementLabel>();
				docHash.Add(new ElementLabel(elementValue, labelValue));
				documentDictionary.sK(nameValue, docHash);
			}
		}

		/// <summary>
		/// Turns one sys_dictionary row into one or more ColumnDefinitions: the column itself, a
		/// _link companion for references, and a display-value column in Both mode.
		/// </summary>
		private void HandleColumn(ConnectionInfo reader) {
			string typeValue = reader.uO("internal_type_value");
			// document_id columns are treated as references from here on, so they also get a
			// ReferenceTable and a _link column.
			if (KeywordValidator.Oi(typeValue, "document_id")) {
				typeValue = "reference";
			}
			string elementValue = reader.uO("element");
			bool isDomainId = KeywordValidator.Oi(typeValue, "domain_id");
			string tableName = IMetadataBase.b(reader.uO("name"), true);
			string commentsValue = reader.uO("comments");
			string refValue = reader.uO("reference_value");

			if (typeValue != null && !KeywordValidator.GC(elementValue) && tableName != null) {
				// Rows of type collection add no columns.
				if (KeywordValidator.Oi(typeValue, "collection") && !KeywordValidator.Oi(typeValue, "reference")) {
					//Collection elements are not listed.
				}
				else {
					// Only the sys_id element is marked as a key, and the same flag is passed as
					// isResourceId.
					var isKey = KeywordValidator.Oi(elementValue, "sys_id");
					string type = GetMappedDataType(typeValue);
					// lengthForSqlVariants copies the precision only when DateTimeConstants.v
					// returns 16 for the mapped type, and the companion string columns below take
					// that value.
					string precision = GetPrecision(reader.uO("max_length"), tableName, elementValue, typeValue, type);
					string lengthForSqlVariants = DateTimeConstants.v(type) == 16 ? precision : null;
					ColumnDefinition holder = new ColumnDefinition(elementValue, type, tableName, isKey, typeValue, "", false,
					isDomainId, precision, isKey);
					if (!KeywordValidator.GC(commentsValue)) {
						holder.Comments = commentsValue;
					}
					// Example: a reference whose target is r gets ReferenceTable "[x].[sys_id]",
					// where x is the IMetadataBase.b form of r, plus a string column named
					// <element>_link that projects onto the element.
					if (KeywordValidator.Oi(typeValue, "reference") && !KeywordValidator.GC(refValue)) {
						holder.ReferenceTable = "[" + IMetadataBase.b(refValue, true) + "].[sys_id]";
						var referenceDisplay = new ColumnDefinition(holder.ColumnName + "_link", "string", holder.OwnerTableName, holder.IsKey, "string", "", false, false, lengthForSqlVariants, false) {
							ProjectionName = holder.ColumnName
						};
						AddColumnHolder(referenceDisplay);
					}

					// The base column is added after its _link companion; GetColumnsForTable sorts
					// the list later, so this order does not reach the output.
					AddColumnHolder(holder);
					// In Both mode a string label column is added; it is named by
					// KeywordValidator.PO from dfw and the column name, projects onto the base
					// column, and points DisplayValuePath at <element>_display_value.
					if (base.h == IMetadataBase.ConnectionMode.Both) {
						var labelColumn = new ColumnDefinition(KeywordValidator.PO(dfw, holder.ColumnName), "string", holder.OwnerTableName, holder.IsKey, holder.InternalType, "", holder.IsPseudoColumn, false, lengthForSqlVariants, false, holder.ColumnName + "_display_value") {
							Comments = holder.Comments,
							ProjectionName = holder.ColumnName
						};
						AddColumnHolder(labelColumn);
					}
				}
			}
		}

		/// <summary>Registers a found column with the list in a dictionary in memory.</summary>
		/// <param name="columnToAdd">Column to register in the list</param>
		private void AddColumnHolder(ColumnDefinition columnToAdd) {
			// Appends the column to its owner table's list, which is then stored under the
			// lowercased owner name, matching the lowercased names that FindParentTableNames
			// produces for GetColumnsForTable.
			SchemaList<ColumnDefinition> holderList = tableColumnHolders.ContainsKey(columnToAdd.OwnerTableName) ? tableColumnHolders.h(columnToAdd.OwnerTableName) : new SchemaList<ColumnDefinition>();

			holderList.Add(columnToAdd);
			tableColumnHolders.sK(KeywordValidator.va(columnToAdd.OwnerTableName), holderList);
		}

		private void WriteColumns(string tableName) {
			// With no tableName, every catalog entry that has an internal name is written; views
			// then take their columns from cached table columns, with isViewList set to false.
			if (KeywordValidator.GC(tableName)) {
				foreach (EvdeFen.Sql.TableInfo tableData in tableInfoGlobal.w()) {
					if (IsUnknownTable(tableData.GetTableName()))
						continue;
					if (KeywordValidator.Oi(tableData.GetTableType(), "TABLE")) {
						WriteTableColumns(tableData.GetTableName());
					} else {
						WriteViewColumns(tableData.GetTableName(), false);
					}
				}
			} else if (KeywordValidator.Oi(tableInfoGlobal.b(tableName), "TABLE")) {
				// A single TABLE is written from the dictionary cache merged along its parent
				// chain.
				WriteTableColumns(tableName);
			} else {
				// A single named view reads its source tables' columns through TypeMapper.w,
				// because the dictionary query was skipped for views and the cache holds none of
				// them.
				WriteViewColumns(tableName, true);
			}
		}

		/// <summary>
		/// Writes the merged, sorted column list for the table under the name the caller passed.
		/// </summary>
		private void WriteTableColumns(string tableName) {
			using (ColumnEnumerator<ColumnDefinition> columns = GetColumnsForTable(tableName).c()) {
				while (columns.MoveNext()) {
					WriteColumn(columns.Current, tableName);
				}
			}
		}

		/// <summary>
		/// This function returns columns for a table, including the columns of its parent tables.
		/// </summary>
		/// <param name="tableName">The <c>table</c> to find column data for.</param>
		/// <returns>The list of <c>ColumnDefinition</c>s for the table.</returns>
		private SchemaList<ColumnDefinition> GetColumnsForTable(string tableName) {
			// encounteredAliases lets the first occurrence of a column name win; since the chain
			// is child first, a child's column hides a parent column of the same name.
			var columnHolders = new SchemaList<ColumnDefinition>();
			var encounteredAliases = new HashSet<string>();
			var tableChain = new SchemaList<string>();

			FindParentTableNames(tableName, tableChain);
			using (ColumnEnumerator<string> chain = tableChain.c()) {
				while (chain.MoveNext()) {
					string currentTableInChain = chain.Current;
					if (tableColumnHolders.ContainsKey(currentTableInChain)) {
						using (ColumnEnumerator<ColumnDefinition> holders = tableColumnHolders.h(currentTableInChain).c()) {
							while (holders.MoveNext()) {
								// Copies keep the cached definitions unchanged, because labels and
								// view prefixes are written onto the returned objects.
								var clone = holders.Current.Copy();
								if (!encounteredAliases.Contains(clone.ColumnName)) {
									if (populateComments) {
										ApplyLabels(clone, tableChain);
									}
									columnHolders.Add(clone);
									encounteredAliases.Add(clone.ColumnName);
								}
							}
						}
					}
				}
			}

			// An empty result is logged as a likely scope problem and returned as it is.
			if (columnHolders.Bl() <= 0 && ConnectionInfo2.GetLogger() != null) {
				ConnectionInfo2.GetLogger().Log(1, "META", KeywordValidator.PO("Unable to list columns for table that matches {0}. Please check whether you have configured the right scopes to access this table. ", tableName));
				return columnHolders;
			}

			// A non-empty list gains a sys_tags varchar column labeled System Tags, owned by the
			// table's internal name.
			columnHolders.Add(new ColumnDefinition("sys_tags", "varchar", tableInfoGlobal.HO(tableName, "other:internalname"), false, "varchar", "", false, false, null, "System Tags", "System Tags", null, false, ""));
			// ColumnComparer puts key columns first; for example, sys_id is compared as "a" and so
			// comes before "active".
			KeywordValidator.ez(columnHolders, new ColumnComparer());
			return columnHolders;
		}

		/// <summary>
		/// Walks the components of the view stored under its parentsysid; foundColumns is
		/// reassigned per component and checked after each one for the scope log message.
		/// </summary>
		private void WriteViewColumns(string tableName, bool isViewList) {
			EvdeFen.Sql.TableInfo viewInfo = tableInfoGlobal.Y(tableName);
			string viewParentSysId = viewInfo.GetExtraInfo("other:parentsysid");
			string viewInternalName = viewInfo.GetExtraInfo("other:internalname");
			// A view with no component entries writes nothing and logs nothing.
			if (viewTableHolders.ContainsKey(viewParentSysId)) {
				bool foundColumns = false;
				using (ColumnEnumerator<ViewEntry> holders = viewTableHolders.h(viewParentSysId).c()) {
					while (holders.MoveNext()) {
						ViewEntry viewHolder = holders.Current;
						if (!KeywordValidator.GC(viewHolder.TableName)) {
							if (isViewList) {
								// isViewList picks metadata lookups for a single named view, and
								// cached dictionary columns when listing everything.
								foundColumns = WriteViewColumnsFromMetadata(tableName, viewHolder, viewInternalName);
							} else {
								foundColumns = WriteViewColumnsFromCache(tableName, viewHolder, viewInternalName);
							}
						}

						if (!foundColumns && ConnectionInfo2.GetLogger() != null) {
							ConnectionInfo2.GetLogger().Log(1, "META", KeywordValidator.PO("Unable to list all columns for view that matches {0}. Please check whether you have configured the right scopes to access this view or any of the composing tables. Additionally, make sure this Database View contains at least one source table.", tableName));
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the source table's merged columns, skips those the component does not expose, and
		/// writes the rest under the view name with the component's prefix. Returns whether any
		/// column was written.
		/// </summary>
		private bool WriteViewColumnsFromCache(string viewName, ViewEntry viewHolder, string viewInternalName) {
			//Views use table's columns
			SchemaList<ColumnDefinition> columns = GetColumnsForTable(viewHolder.TableName);
			// Example: prefix "inc" turns column number into inc_number; an empty prefix leaves
			// the names as they are.
			var prefix = KeywordValidator.GC(viewHolder.VariablePrefix) ? "" : string.Concat(viewHolder.VariablePrefix, "_");
			var foundColumns = false;
			using (ColumnEnumerator<ColumnDefinition> enumerator = columns.c()) {
				while (enumerator.MoveNext()) {
					var column = enumerator.Current;
					if (IsFilteredOut(column.ColumnName, column.ProjectionName, viewHolder.SysId))
						continue;
					if (!foundColumns)
						foundColumns = true;
					WriteViewColumn(column, viewName, prefix, viewInternalName);
				}
			}
			return foundColumns;
		}

		/// <summary>
		/// Fetches the source table's column metadata; a MissingColumnException is logged and
		/// counted as no columns, so listing the view carries on.
		/// </summary>
		private bool WriteViewColumnsFromMetadata(string viewName, ViewEntry viewHolder, string viewInternalName) {
			TableInfo2 tableInfos = null;
			try {
				tableInfos = TypeMapper.w(ResultSink, viewHolder.TableName);
			} catch (MissingColumnException e) {
				if (ConnectionInfo2.GetLogger() != null) {
					ConnectionInfo2.GetLogger().Log(1, "META", e.t());
				}
			}
			bool foundColumns = false;
			if (tableInfos != null) {
				var prefix = KeywordValidator.GC(viewHolder.VariablePrefix) ? "" : viewHolder.VariablePrefix + "_";
				foreach (EvdeFen.Sql.ColumnInfo c in tableInfos.g()) {
					// Each metadata column is converted first, so it goes through the same
					// IsFilteredOut and WriteViewColumn path as cached columns.
					ColumnDefinition column = TableColumnInfoToColumnHolder(c);
					if (IsFilteredOut(column.ColumnName, column.ProjectionName, viewHolder.SysId))
						continue;
					if (!foundColumns)
						foundColumns = true;
					WriteViewColumn(column, viewName, prefix, viewInternalName);
				}
			}
			return foundColumns;
		}

		/// <summary>
		/// Registers a view column with the response packet.
		/// </summary>
		/// <param name="column">The column to be registered</param>
		/// <param name="tableName">The name of the view</param>
		/// <param name="prefix">The column prefix for the view</param>
		/// <param name="sourceViewTable">The internal name of the view, used to look up labels.</param>
		private void WriteViewColumn(ColumnDefinition column, string tableName, string prefix, string sourceViewTable) {
			// The prefix goes on ColumnName and on a non-empty ProjectionName and DisplayValuePath
			// alike, so all three keep naming the same prefixed view field.
			column.ColumnName = prefix + column.ColumnName;
			column.ProjectionName = !KeywordValidator.GC(column.ProjectionName) ? prefix + column.ProjectionName : column.ProjectionName;
			column.DisplayValuePath = !KeywordValidator.GC(column.DisplayValuePath) ? prefix + column.DisplayValuePath : column.DisplayValuePath;
			// View columns are never reported as keys, whatever the source column was.
			column.IsKey = false;

			// Labels come only from the documentation of the view's own internal name, matched
			// against the already prefixed ColumnName.
			SchemaList<string> sourceTableList = new SchemaList<string>();
			sourceTableList.Add(sourceViewTable);
			if (populateComments) {
				ApplyLabels(column, sourceTableList);
			}
			WriteColumn(column, tableName);
		}

		/// <summary>
		/// Checks to see if we need to filter this column out of the view
		/// </summary>
		/// <param name="alias"></param>
		/// <param name="source"></param>
		/// <param name="viewHolderName"></param>
		/// <returns>true if the column should not be added.</returns>
		private bool IsFilteredOut(string alias, string source, string viewHolderName) {
			// A component with no recorded fields filters nothing, so all of its source columns
			// are kept.
			if (!viewColumnsToFilter.ContainsKey(viewHolderName)) {
				return false;
			}

			SchemaList<string> rememberColumnForThisView = viewColumnsToFilter.h(viewHolderName);
			// A column is kept when either its unprefixed name or its projection is listed; for
			// example, a _link column stays because its projection names a listed field.
			return !rememberColumnForThisView.Contains(alias) && !rememberColumnForThisView.Contains(source);
		}

		/// <summary>
		/// Maps an internal name to the catalog name of the first TABLE entry that carries it,
		/// returning null when none does.
		/// </summary>
		private string FindReferencedTable(string refValue) {
			foreach (EvdeFen.Sql.TableInfo tableData in tableInfoGlobal.w()) {
				if (KeywordValidator.Oi(tableData.GetTableType(), "TABLE") && KeywordValidator.Oi(tableData.GetExtraInfo("other:internalname"), refValue)) {
					return tableData.GetTableName();
				}
			}
			return null;
		}

		/// <summary>
		/// Checks run in this order: translated_html type, then the task.description field, then
		/// DateTimeConstants.v of the mapped type (16 gives null, 7 takes the larger of maxLength
		/// and MinimumDecimalPrecision), and otherwise maxLength is returned unchanged.
		/// </summary>
		private string GetPrecision(string maxLength, string tableName, string elementValue, string typeValue, string type) {
			string precision = null;
			string lowerType = KeywordValidator.va(KeywordValidator.ON(typeValue, ""));
			if (lowerType.Equals("translated_html")) {
				precision = MAX_LEN;
			} else {
				string table = KeywordValidator.ON(tableName, "");
				string element = KeywordValidator.ON(elementValue, "");
				string value = KeywordValidator.va(table + "." + element);
				if (value.Equals("task.description")) {
					precision = MAX_LEN;
				} else if (DateTimeConstants.v(type) == 16) {
					precision = null;
				} else if (DateTimeConstants.v(type) == 7) {
					string n = KeywordValidator.ON(ConnectionInfo2.GetConnectionProperty("MinimumDecimalPrecision"), "0");
					// Example: a max_length of 15 with MinimumDecimalPrecision 20 gives "20"; with
					// the property unset, the default "0" leaves 15.
					precision = KeywordValidator.vh(Math.Max(KeywordValidator.vt(maxLength), KeywordValidator.vt(n)));
				} else {
					precision = maxLength;
				}
			}
			return precision;
		}

		/// <summary>
		/// Emits one result row: the uq() calls come first, then one Vu call per named field, and
		/// us() comes last.
		/// </summary>
		private void WriteColumn(ColumnDefinition info, string source) {
			ResultSink.uq().uF("*");
			ResultSink.uq().ul(true);
			ResultSink.Vu("ColumnName", info.ColumnName);
			ResultSink.Vu("DataTypeName", info.DataType);
			ResultSink.Vu("TableName", source);
			// Description comes from documentation labels or from dictionary comments, never both;
			// in any other mode it is not written.
			if (populateComments) {
				ResultSink.Vu("Description", info.Label);
			} else if (viewCommentsOnly) {
				ResultSink.Vu("Description", info.Comments);
			}

			const string BLANK_SCALE = "4";
			const string BLANK_PRECISION = "20";

			// Decimal columns default to scale 4 and precision 20; a non-null MaxLength then
			// writes NumericPrecision again with its own value.
			if (KeywordValidator.Oi(info.DataType, "decimal")) {
				ResultSink.Vu("NumericScale", BLANK_SCALE);
				ResultSink.Vu("NumericPrecision", BLANK_PRECISION);
			}
			if (info.MaxLength != null) {
				// IsNumericType excludes bigint and float, so those, like datetime and time, get
				// neither NumericPrecision nor ColumnSize.
				if (IsNumericType(info.DataType)) {
					ResultSink.Vu("NumericPrecision", info.MaxLength);
				} else if (!KeywordValidator.Oi(info.DataType, "datetime") && !KeywordValidator.Oi(info.DataType, "bigint") && !KeywordValidator.Oi(info.DataType, "float") && !KeywordValidator.Oi(info.DataType, "time")) { //Do not add ColumnSize to datetimes either.
					ResultSink.Vu("ColumnSize", info.MaxLength);
				}
			}

			// The projection falls back to the column name, so every row carries one.
			if (!KeywordValidator.GC(info.ProjectionName)) {
				ResultSink.Vu("other:projection", info.ProjectionName);
			} else {
				ResultSink.Vu("other:projection", info.ColumnName);
			}

			ResultSink.Vu("References", info.ReferenceTable);
			ResultSink.Vu("BaseCatalogName", catalogName);
			ResultSink.Vu("BaseSchemaName", schemaName);
			ResultSink.Vu("IsKey", info.IsKey ? "true" : "false");
			ResultSink.Vu("IsPseudoColumn", info.IsPseudoColumn ? "true" : "false");
			ResultSink.Vu("other:internaldatatype", info.InternalType);
			ResultSink.Vu("other:internalname", info.ColumnName);
			if (info.IsDomainId) {
				ResultSink.Vu("other:domainid", "true");
			}
			ResultSink.Vu("other:isResourceId", info.IsResourceId ? "true" : "false");
			// The display-value path is written only in Both mode, as an empty string when it is
			// unset.
			if (base.h == IMetadataBase.ConnectionMode.Both) {
				ResultSink.Vu("other:displayvaluepath", KeywordValidator.ON(info.DisplayValuePath, ""));
			}
			ResultSink.us();
		}

		/// <summary>
		/// Type names for which MaxLength is reported as NumericPrecision rather than ColumnSize.
		/// </summary>
		private bool IsNumericType(string type) {
			bool isNumber = KeywordValidator.Oi(type, "double") || KeywordValidator.Oi(type, "integer") || KeywordValidator.Oi(type, "int") || KeywordValidator.Oi(type, "decimal") || KeywordValidator.Oi(type, "long");
			return isNumber;
		}

		/// <summary>
		/// Constructs a column definition based on the column information retrieved from the table metadata.
		/// </summary>
		/// <param name="tableColumnInfo">Describe the column information</param>
		/// <returns>A column definition that is initialized with the table column information.</returns>
		private ColumnDefinition TableColumnInfoToColumnHolder(EvdeFen.Sql.ColumnInfo tableColumnInfo) {
			// Rebuilds a definition from metadata: MaxLength is the precision for numeric types
			// and the column size otherwise, and the description fills both Label and Comments.
			string columnType = DateTimeConstants.L(tableColumnInfo.GetDataType());
			var holder = new ColumnDefinition(tableColumnInfo.GetExtraInfo("other:internalname"), columnType, tableColumnInfo.GetTableName(), false, tableColumnInfo.GetExtraInfo("other:internaldatatype"), tableColumnInfo.GetExtraInfo("References"),
				KeywordValidator.OF(tableColumnInfo.GetExtraInfo("IsPseudoColumn"), false),
				KeywordValidator.OF(tableColumnInfo.GetExtraInfo("other:domainid"), false),
				string.Concat(IsNumericType(columnType) ? tableColumnInfo.GetPrecision() : tableColumnInfo.GetColumnSize()),
				tableColumnInfo.GetDescription(),
				tableColumnInfo.GetDescription(),
				tableColumnInfo.GetExtraInfo("other:projection"),
				KeywordValidator.Os(tableColumnInfo.GetExtraInfo("other:isResourceId"), false),
				KeywordValidator.ON(tableColumnInfo.GetExtraInfo("other:displayvaluepath"), "")
				);
			return holder;
		}

		/// <summary>
		/// Maps a field type of the datasource to its SQL data type.
		/// </summary>
		/// <param name="locatedColumnType">The field type to map.</param>
		/// <returns>The SQL data type of the column.</returns>
		private string GetMappedDataType(string locatedColumnType) {
			string type;
			// In Display mode every column is a string; otherwise the lowercased type is mapped,
			// for example glide_date_time to datetime, and unmapped types also fall back to
			// string.
			if (base.h == IMetadataBase.ConnectionMode.Display || !glideToSqlMapping.ContainsKey(locatedColumnType.ToLower())) {
				type = "string";
			} else {
				type = glideToSqlMapping.h(locatedColumnType.ToLower());
			}
			return type;
		}

		/// <summary>
		/// Maps lowercased field types to SQL type names; several date-time types share datetime,
		/// and number, longint and glide_duration share bigint.
		/// </summary>
		private static LookupTable<string, string> initializeMappings() {
			LookupTable<string, string> mappings = new LookupTable<string, string>();
			mappings.sK("integer", "integer");
			mappings.sK("float", "float");
			mappings.sK("double", "double");
			mappings.sK("decimal", "decimal");
			mappings.sK("number", "bigint");
			mappings.sK("longint", "bigint");
			mappings.sK("date", "date");
			mappings.sK("glide_date", "date");
			mappings.sK("glide_date_time", "datetime");
			mappings.sK("calendar_date_time", "datetime");
			mappings.sK("date_time", "datetime");
			mappings.sK("due_date", "datetime");
			mappings.sK("glide_time", "time");
			mappings.sK("glide_duration", "bigint");
			mappings.sK("price", "decimal");
			mappings.sK("currency", "decimal");
			mappings.sK("boolean", "boolean");
			mappings.sK("percent_complete", "decimal");

			return mappings;
		}

		/// <summary>
		/// Pages through one remote table, requesting PageSize rows at a time (default 10000) while
		/// the offset stays below the total count the last request reported.
		/// </summary>
		public void QueryPages(string tableName, string queryEnder) {
			ServiceNowRequest request;
			int pageSize = KeywordValidator.OC(RequestParams.uO("PageSize"), 10000);
			UrlBuilder url = new UrlBuilder(string.Concat(new object[] { RequestParams.uO("BaseUrl"), tableName, "?sysparm_limit=", pageSize, queryEnder }));
			url.a(false);
			int offset = 0;
			// Example: 25000 rows at 10000 per page give requests at offsets 0, 10000 and 20000,
			// after which an offset of 30000 ends the loop; the body runs at least once even for
			// an empty table.
			do {
				RequestParams.Bl("url", url.ToString());
				request = new ServiceNowRequest(ResultSink);
				try {
					ResultSink.HC(request, RequestParams, this);
				} catch (RecordNotFoundException e) {
					if (ConnectionInfo2.GetLogger() != null) {
						ConnectionInfo2.GetLogger().Log(1, LogResources.x, e);
					}
				}
				offset += pageSize;
				string offsetText = KeywordValidator.vh(offset);
				// Sets sysparm_offset for the next page, choosing the call by whether the URL
				// already carries the parameter.
				if (url.g("sysparm_offset")) {
					url.a("sysparm_offset", offsetText);
				} else {
					url.g("sysparm_offset", offsetText);
				}
			} while (offset < request.GetTotalCount());
		}

		/// <summary>
		/// Retrieves the label associated with a column, looked up in the documentation of each table that is the source for the column.
		/// </summary>
		/// <param name="column">The column to attempt to retrieve a label for</param>
		/// <param name="sourceTableList">The tables sourcing the <c>column</c></param>
		public void ApplyLabels(ColumnDefinition column, SchemaList<string> sourceTableList) {
			using (ColumnEnumerator<string> sources = sourceTableList.c()) {
				while (sources.MoveNext()) {
					string sourceTable = sources.Current;
					if (!documentDictionary.ContainsKey(KeywordValidator.va(sourceTable))) {
						continue;
					}

					SchemaList<ElementLabel> labelSet = documentDictionary.h(sourceTable);
					using (ColumnEnumerator<ElementLabel> labels = labelSet.c()) {
						while (labels.MoveNext()) {
							ElementLabel labelHolder = labels.Current;
							if (!KeywordValidator.Oi(labelHolder.Element, column.ColumnName))
								continue;
							column.Label = labelHolder.Label;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// True when the catalog holds no internal name for the table; LoadSchema and WriteColumns
		/// skip such names.
		/// </summary>
		private bool IsUnknownTable(string tableName) {
			return KeywordValidator.GC(tableInfoGlobal.HO(tableName, "other:internalname"));
		}

		public string GetDefaultName() {
			return null;
		}
	}

	/// <summary>
	/// One database view component: SysId is the component row id that IsFilteredOut keys on, Name
	/// is the source table's internal name, TableName its catalog name (possibly null), and
	/// VariablePrefix the column prefix.
	/// </summary>
	internal class ViewEntry {
		public string SysId;
		public string Name;
		public string TableName;
		public string VariablePrefix;

		/// <summary>
		/// The argument order differs from the field order: variablePrefix comes third and
		/// tableName last.
		/// </summary>
		public ViewEntry(string sysId, string name, string variablePrefix, string tableName) {
			SysId = sysId;
			this.Name = name;
			VariablePrefix = variablePrefix;
			this.TableName = tableName;
		}

	}

	/// <summary>
	/// A column as collected from the dictionary or from metadata; callers copy it before any
	/// change so that cached instances stay as collected.
	/// </summary>
	internal class ColumnDefinition {
		public string ColumnName;
		public string DataType;
		public string OwnerTableName;
		public string InternalType;
		public string ReferenceTable;
		public string MaxLength;
		public bool IsDomainId;
		public string Label;
		public string Comments;
		public string ProjectionName;
		public string DisplayValuePath;
		public bool IsKey = false;
		public bool IsPseudoColumn = false;
		public bool IsResourceId = false;

		/// <summary>
		/// Basic constructor that sets some properties.
		/// </summary>
		/// <param name="columnName">The name of the column</param>
		/// <param name="dataType">The SQL datatype of the column.</param>
		/// <param name="ownerTableName">The table that the column is in.</param>
		/// <param name="isKey"><c>true</c> if the column is a key otherwise <c>false</c>.</param>
		/// <param name="internalType"></param>
		/// <param name="referenceTable"></param>
		/// <param name="isPseudoColumn"></param>
		/// <param name="isDomainId"></param>
		/// <param name="maxLength"></param>
		/// <param name="isResourceId"></param>
		public ColumnDefinition(string columnName, string dataType, string ownerTableName, bool isKey, string internalType, string referenceTable, bool isPseudoColumn, bool isDomainId, string maxLength, bool isResourceId) {
			ColumnName = columnName;
			DataType = dataType;
			OwnerTableName = ownerTableName;
			InternalType = internalType;
			IsKey = isKey;
			ReferenceTable = referenceTable;
			MaxLength = maxLength;
			IsPseudoColumn = isPseudoColumn;
			IsDomainId = isDomainId;
			IsResourceId = isResourceId;
		}

		/// <summary>
		/// A constructor that sets a display value column path
		/// </summary>
		/// <param name="columnName">The name of the column</param>
		/// <param name="dataType">The SQL datatype of the column.</param>
		/// <param name="ownerTableName">The table that the column is in.</param>
		/// <param name="isKey"><c>true</c> if the column is a key otherwise <c>false</c>.</param>
		/// <param name="internalType"></param>
		/// <param name="referenceTable"></param>
		/// <param name="isPseudoColumn"></param>
		/// <param name="isDomainId"></param>
		/// <param name="maxLength"></param>
		/// <param name="isResourceId"></param>
		/// <param name="displayValuePath"></param>
		public ColumnDefinition(string columnName, string dataType, string ownerTableName, bool isKey, string internalType, string referenceTable, bool isPseudoColumn, bool isDomainId, string maxLength, bool isResourceId, string displayValuePath):this(columnName, dataType, ownerTableName, isKey, internalType, referenceTable, isPseudoColumn, isDomainId, maxLength, isResourceId) {
			DisplayValuePath = displayValuePath;
		}

		/// <summary>
		/// Constructor that sets the more descriptive options for a column. Used by the view related code.
		/// </summary>
		/// <param name="columnName">The name of the column</param>
		/// <param name="dataType">The SQL datatype of the column.</param>
		/// <param name="ownerTableName">The table that the column is in.</param>
		/// <param name="isKey"><c>true</c> if the column is a key otherwise <c>false</c>.</param>
		/// <param name="internalType"></param>
		/// <param name="referenceTable"></param>
		/// <param name="isPseudoColumn"></param>
		/// <param name="isDomainId"></param>
		/// <param name="maxLength"></param>
		/// <param name="label">Sets the Label attribute</param>
		/// <param name="comments">The comments to give the column.</param>
		/// <param name="projectionName">The column that this column sources</param>
		/// <param name="isResourceId"></param>
		/// <param name="displayValuePath"></param>
		public ColumnDefinition(string columnName, string dataType, string ownerTableName, bool isKey, string internalType, string referenceTable, bool isPseudoColumn, bool isDomainId, string maxLength, string label, string comments, string projectionName, bool isResourceId, string displayValuePath): this(columnName, dataType, ownerTableName, isKey, internalType, referenceTable, isPseudoColumn, isDomainId, maxLength, isResourceId, displayValuePath) {
			this.Label = label;
			this.Comments = comments;
			this.ProjectionName = projectionName;
		}

		/// <summary>
		/// Creates a copy of this column definition.
		/// </summary>
		/// <returns>An exact copy of this column definition.</returns>
		public ColumnDefinition Copy() {
			// Passes every field, including Label, Comments, ProjectionName and DisplayValuePath,
			// through the fullest constructor.
			ColumnDefinition clone = new ColumnDefinition(ColumnName, this.DataType, this.OwnerTableName, IsKey, InternalType, this.ReferenceTable, IsPseudoColumn, IsDomainId, this.MaxLength, this.Label, Comments, this.ProjectionName, IsResourceId, DisplayValuePath);
			return clone;
		}
	}

	/// <summary>
	/// One documentation row, pairing a field element with its label; documentDictionary groups
	/// these per table.
	/// </summary>
	internal class ElementLabel {
		public string Element;
		public string Label;

		public ElementLabel(string element, string label) {
			this.Element = element;
			this.Label = label;
		}
	}

	internal class ColumnComparer : IComparer<ColumnDefinition> {
		/// <summary>
		/// Key columns compare as "a", so they sort before most names and two keys compare equal;
		/// names are compared ordinally, ignoring case.
		/// </summary>
		public int Compare(ColumnDefinition ch1, ColumnDefinition ch2) {
			string first = ch1.ColumnName;
			string second = ch2.ColumnName;
			if (ch1.IsKey) {
				first = "a";
			}
			if (ch2.IsKey) {
				second = "a";
			}
			return string.Compare(first, second, StringComparison.OrdinalIgnoreCase);
		}
	}
}
