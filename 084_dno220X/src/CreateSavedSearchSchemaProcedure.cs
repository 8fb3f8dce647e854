/*
 * Builds a schema file from a sample of a saved search's results. ft sends one search through
 * SearchOperation and passes this object as the receiver, so fG appends each returned row to csx.
 * Each row's attribute names are then split into ordinary columns and custom-field columns, and
 * each column keeps a type detector that is fed the sample values. Both sets are sorted with
 * SortColumns and written as attr elements, followed by a GET script that runs the saved search
 * again. The text goes to a SuiteTalk folder under Location, and the path and column count are
 * reported through the qAx given to ft.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Soap;

namespace dno220X {
	/// <summary>
	/// Creates a schema file based on the results of a saved search.
	/// </summary>
	internal class CreateSavedSearchSchemaProcedure : OperationBase, IProviderOperation, IRowReceiver  {

        public string fI() {
			return "";
		}

		public void ft(qAx k) {
            this.j(k);
			// csy is the request that both supplies the inputs (SearchType, SavedSearchId,
			// resultstosample, SavedSearch) and receives the outputs set at the end.
			this.csy = k;

			// The value returned by csz.tI for Bnw.z replaces this default; when it is true,
			// columns detected as double are written with type code 7 rather than the mapped type.
			bool tryType = true;
			tryType = this.csz.tI(Bnw.z, tryType);

			// The provider check on Mv.s happens before anything is sent, so a refused operation
			// makes no request.
			if (this.csz.UG(Mv.s) == false) {
				throw dB.d("CreateSchemaStatement", "The provider does not allow the \"{0}\" operation.", "CreateSavedSearchSchema");
			}

			String location = this.csz.GetConnectionProperty("Location");
			if (xG.AI(location) == true) {
				throw BnT.O("CreateSavedSearchSchema", "The Location connection string property must be set. The Location is the folder where schema files are created and it must be specified to define new schemas.");
			}

			String api = OperationBase.aR(this.csz);
			// apiVersion stays 2013 when the api value is shorter than four characters; it is only
			// compared with 2013 later, to pick which custom-field ID attribute marks a custom
			// field.
			int apiVersion = 2013;
			if (api.Length >= 4) {
				apiVersion = xG.AS(qGJ.x(api, 0, 4));
			}

			// These settings, together with searchid, pageindex, query and isjoin below, travel in
			// this.o to the single S call that runs SearchOperation.
			this.o.HD("pagesize", "1000");
			this.o.HD("limit", xG.Ro(this.csy.Do("resultstosample"), "50"));

			String searchRecordType = "";
			String searchType = this.csy.Do("SearchType");
			String savedSearch = "";
			String defaultGetListType = "";

			// The four built-in search types get a fixed namespace built around api and a fixed
			// search type name, for example Item with api 2016_2 gives
			// urn:accounting_2016_2.lists.webservices.netsuite.com and ItemSearchAdvanced; any
			// other SearchType is looked up as a table and its other:namespaceuri and
			// other:searchname extra info are used.
			if (searchType.Equals("GroupMember")) {
				searchRecordType = "urn:common_" + api + ".platform.webservices.netsuite.com";
				defaultGetListType = "GroupMemberSearchBasic";
			} else if (searchType.Equals("Item")) {
				searchRecordType = "urn:accounting_" + api + ".lists.webservices.netsuite.com";
				defaultGetListType = "ItemSearchAdvanced";
			} else if (searchType.Equals("Transaction")) {
				searchRecordType = "urn:sales_" + api + ".transactions.webservices.netsuite.com";
				defaultGetListType = "TransactionSearchAdvanced";
			} else if (searchType.Equals("CustomRecord")) {
				searchRecordType = "urn:customization_" + api + ".setup.webservices.netsuite.com";
				defaultGetListType = "CustomRecordSearchAdvanced";
			} else {
				TableInfo requestedTable = uA.e(this.csz, null, null, searchType, true, true);
				searchRecordType = xG.Ro(requestedTable.GetExtraInfo("other:namespaceuri"), "");
				defaultGetListType = xG.Ro(requestedTable.GetExtraInfo("other:searchname"), "");
			}

			this.o.HD("searchid", this.csy.Do("SavedSearchId"));
			this.o.HD("pageindex", "0");

			// fG appends every received row to csx, so it is cleared first; otherwise rows held
			// from before would be counted as search results.
			this.csx.Clear();
			// The attribute text starts with a space so it can sit directly after the xsi:type
			// attribute; with no saved search id, placeholder {3} stays empty.
			if (xG.AI(this.csy.Do("savedsearchid")) == false)
				savedSearch = " platformSearch:savedSearchId=\"" + xG.ub(xG.ub(this.csy.Do("savedsearchid"))) + "\"";

			String query = "<search xmlns=\"urn:messages_{0}.platform.webservices.netsuite.com\">\r\n"
				+ "  <searchRecord xmlns:platformSearch=\"{1}\" xsi:type=\"platformSearch:{2}\"{3}>\r\n"
				+ "  </searchRecord>\r\n"
				+ "</search>";

			// {0} is api, {1} the search record namespace, {2} the search type name used in
			// xsi:type, and {3} the optional savedSearchId attribute.
			query = String.Format(query, api, searchRecordType, defaultGetListType, savedSearch);
			this.o.HD("query", query);
			this.o.HD("isjoin", "true");

			//receive the response
			this.S(new SearchOperation(), this.csy, this.o, this);

			// populate a list of columns based on the saved search results
			fzv<String, CreateSavedSearchSchemaProcedure.SavedSearchColumn> firstColumns = new fzv<String, CreateSavedSearchSchemaProcedure.SavedSearchColumn>();
			qTd<String> columnsAdded = new qTd<String>();
			fzv<String, CreateSavedSearchSchemaProcedure.SavedSearchColumn> customFieldColumns = new fzv<String, CreateSavedSearchSchemaProcedure.SavedSearchColumn>();
			// Every sampled row is scanned on its own, but columnsAdded, firstColumns and
			// customFieldColumns are shared across rows, so a column seen in several rows collects
			// samples from all of them.
			for (int i = 0; i < this.csx.M(); i++) {
				qTd<String> extraRecordAttributes = new qTd<String>();
				qKl row = this.csx.K(i);
				String[] attributes = row.sL("*");
				String customFieldIDAttribute = "customfieldlist_customfield_internalid";
				// For API versions after 2013, custom fields are found by their scriptid attribute
				// rather than their internalid attribute.
				if (apiVersion > 2013)
					customFieldIDAttribute = "customfieldlist_customfield_scriptid";
				qTd<String> customFields = new qTd<String>();
				// A name goes to the ordinary list unless it contains customfieldlist, matches
				// pageindex or searchid, ends with platformcommon or was already listed for this
				// row; names that fail that test and end with the custom-field ID attribute become
				// custom fields.
				for (int j = 0; j < attributes.Length; j++)
					if (attributes[j].Contains("customfieldlist") == false && xG.RA(attributes[j], "pageindex") == false && xG.RA(attributes[j], "searchid") == false &&
						extraRecordAttributes.Contains(attributes[j]) == false && attributes[j].EndsWith("platformcommon") == false)
						extraRecordAttributes.Add(attributes[j]);
					else if (attributes[j].EndsWith(customFieldIDAttribute))
						customFields.Add(attributes[j]);

				for (int j = 0; j < extraRecordAttributes.M(); j++) {
					CreateSavedSearchSchemaProcedure.SavedSearchColumn emptyTextColumn = new CreateSavedSearchSchemaProcedure.SavedSearchColumn();
					emptyTextColumn.Name = extraRecordAttributes.K(j);
					// When row.sf reports more than 1 for the name, the attribute gives no column
					// from this row.
					if (row.sf(emptyTextColumn.Name) > 1)
						continue;
					String searchValue = row.sY(emptyTextColumn.Name);
					// Dropping _searchvalue merges, for example, basic_amount_searchvalue into the
					// column basic_amount.
					emptyTextColumn.Name = emptyTextColumn.Name.Replace("_searchvalue", "");
					// The first row that shows a name creates its column and detector; later rows
					// take the stored column back from firstColumns so the same detector keeps
					// learning.
					if (columnsAdded.Contains(emptyTextColumn.Name) == false) {
						columnsAdded.Add(emptyTextColumn.Name);
						emptyTextColumn.Description = "The SavedSearch column " + emptyTextColumn.Name + ".";
						// The same detector settings, including the one date pattern, are repeated
						// wherever a column is created here, so ordinary and custom columns are
						// detected alike only while every copy matches.
						nu ndr = new nu();
						ndr.C();
						ndr.O = true;
						ndr.e = true;
						ndr.k = true;
						ndr.N = true;
						ndr.I = true;
						ndr.c = new String[] { "yyyy-MM-dd\'T\'HH:mm:ss.fffzzz" };
						emptyTextColumn.TypeDetector = new nr(emptyTextColumn.Name, ndr);
					} else
						emptyTextColumn = firstColumns.p(emptyTextColumn.Name);

					// Once a detector reports string, it is fed no more samples.
					if (!emptyTextColumn.TypeDetector.U().Equals("string"))
						emptyTextColumn.TypeDetector.i(searchValue);
					firstColumns.d(emptyTextColumn.Name, emptyTextColumn);
				}

				foreach (String customFieldIDAttribute2 in customFields) {
					// The prefix is everything before customfieldlist, for example basic_ from
					// basic_customfieldlist_customfield_scriptid; customFieldPrefix then names the
					// sibling attributes such as basic_customfieldlist_customfield_searchvalue.
					String customFieldPrefix = customFieldIDAttribute2.Substring(0, customFieldIDAttribute2.IndexOf("customfieldlist"));
					String customFieldPrefix2 = customFieldPrefix;
					customFieldPrefix += "customfieldlist_customfield_";

					// Each value of the ID attribute is one custom field in this row, and index j
					// selects the matching value of every sibling attribute.
					for (int j = 0; j < row.sf(customFieldIDAttribute2); j++) {
						String customFieldID = row.HR(customFieldIDAttribute2, j);

						CreateSavedSearchSchemaProcedure.SavedSearchColumn emptyTextColumn = new CreateSavedSearchSchemaProcedure.SavedSearchColumn();
						// Custom column names are the prefix plus the field ID, such as
						// basic_custentity5, and they share columnsAdded with ordinary columns.
						if (columnsAdded.Contains(customFieldPrefix2 + customFieldID) == false) {
							columnsAdded.Add(customFieldPrefix2 + customFieldID);

							emptyTextColumn.IsCustom = true;
							emptyTextColumn.Name = customFieldPrefix2 + customFieldID;
							nu ndr = new nu();
							ndr.C();
							ndr.O = true;
							ndr.e = true;
							ndr.k = true;
							ndr.N = true;
							ndr.I = true;
							ndr.c = new String[] { "yyyy-MM-dd\'T\'HH:mm:ss.fffzzz" };
							emptyTextColumn.TypeDetector = new nr(emptyTextColumn.Name, ndr);
						} else {
							// A field first stored as a reference lives under its _internalId
							// name, so the plain-name lookup can miss and the second lookup finds
							// it.
							emptyTextColumn = customFieldColumns.p(customFieldPrefix2 + customFieldID);
							
							// special case, internalID custom fields are represented as strings. If we have a potential collision, create a column
							// that covers both cases
							if (null == emptyTextColumn)
								emptyTextColumn = customFieldColumns.p(customFieldPrefix2 + customFieldID + "_internalId");
						}

						String searchValue = "";

						// GetDataType turns the j-th searchvalue_type into boolean, datetime,
						// double, integer, string or unknown.
						String dataType = this.GetDataType(row.HR(customFieldPrefix + "searchvalue_type", j));

						// A non-blank internalid at index j marks a reference value: the field is
						// moved to a separate _internalId column, and its detector is not fed.
						if (row.sf(customFieldPrefix + "searchvalue_internalid") > j && xG.AI(row.HR(customFieldPrefix + "searchvalue_internalid", j)) == false) {
							if (!emptyTextColumn.Name.EndsWith("_internalId")) {

								emptyTextColumn = new CreateSavedSearchSchemaProcedure.SavedSearchColumn();
								emptyTextColumn.IsCustom = true;
								emptyTextColumn.Name = customFieldPrefix2 + customFieldID + "_internalId";
								nu ndr = new nu();
								ndr.C();
								ndr.O = true;
								ndr.e = true;
								ndr.k = true;
								ndr.N = true;
								ndr.I = true;
								ndr.c = new String[] { "yyyy-MM-dd\'T\'HH:mm:ss.fffzzz" };
								emptyTextColumn.TypeDetector = new nr(emptyTextColumn.Name, ndr);
							}

							searchValue = row.HR(customFieldPrefix + "searchvalue_internalid", j);
							// A non-blank customlabel at the same index adds a label column built
							// by CreateLabelColumn next to the reference column.
							if (row.sf(customFieldPrefix + "customlabel") > j && xG.AI(row.HR(customFieldPrefix + "customlabel", j)) == false) {
								CreateSavedSearchSchemaProcedure.SavedSearchColumn labelColumn = this.CreateLabelColumn(emptyTextColumn, "customlabel");
								customFieldColumns.d(labelColumn.Name, labelColumn);
							}

						} else if (row.sf(customFieldPrefix + "searchvalue") > j && xG.AI(row.HR(customFieldPrefix + "searchvalue", j)) == false)
						{
							// A known type from searchvalue_type is forced onto the detector; only
							// when the type is unknown is the sample value used for detection.
							searchValue = row.HR(customFieldPrefix + "searchvalue", j);
							if (dataType.Equals("unknown") == false)
								emptyTextColumn.TypeDetector.l(dataType);
							else if (!emptyTextColumn.TypeDetector.U().Equals("string"))
								emptyTextColumn.TypeDetector.i(searchValue);
						}
						// The column is stored under its final name, so a reference column lands
						// under its _internalId key; the description is set after storing and
						// still reaches the stored column.
						customFieldColumns.d(emptyTextColumn.Name, emptyTextColumn);

						emptyTextColumn.Description = "The CustomField column " + emptyTextColumn.Name + ".";
					}
				}
			}

			qTd<CreateSavedSearchSchemaProcedure.SavedSearchColumn> PrimarySchemaColumnsSorted = this.SortColumns(firstColumns);
			qTd<CreateSavedSearchSchemaProcedure.SavedSearchColumn> CustomSchemaColumnsSorted = this.SortColumns(customFieldColumns);

			String savedSearchRowId = EscapeName(this.csy.Do("SavedSearch"));
			String savedSearchDesc = EscapeName(this.csy.Do("SavedSearchDescription"));
			if (null == savedSearchDesc || savedSearchDesc.Equals(""))
				savedSearchDesc = "The SavedSearch " + savedSearchRowId + ".";

			// The path becomes Location, separator, SuiteTalk, separator, then name plus .rsd,
			// with the separator from qTv.A() added to Location only when missing.
			if (location.EndsWith(qTv.A()) == false)
				location = location + qTv.A();

			// The name passes through xG.uc, and a name that then starts with an underscore is
			// shortened with qGJ.Ha before it becomes both the file name and the schema title.
			String name = xG.uc(savedSearchRowId);
			if (name.IndexOf('_') == 0)
				name = qGJ.Ha(name, 1);
			String fileName = name + ".rsd";
			location = location + "SuiteTalk" + qTv.A() + fileName;


			// create the schema and write the columns
			qGG schema = new qGG();
			schema.su("<api:script xmlns:api=\"http://apiscript.example/ns?v1\">\r\n\r\n");
			// Only the description goes through SecurityElement.Escape; the title is inserted as
			// it stands.
			schema.su("  <api:info title=\"" + name + "\" description=\"" + System.Security.SecurityElement.Escape(savedSearchDesc) + "\" other:version=\"20\">\r\n\r\n");
			bool isInternalIDColumn = false;
			int type = -1;
			for (int i = 0; i < PrimarySchemaColumnsSorted.M(); i++) {
				type = -1;
				isInternalIDColumn = false;
				CreateSavedSearchSchemaProcedure.SavedSearchColumn column = PrimarySchemaColumnsSorted.K(i);
				// A column with unknown type becomes string; this is an else-if, so a column named
				// internalid whose type is still unknown becomes string without being flagged as
				// an internal ID column.
				if (column.TypeDetector.U().Equals("unknown"))
					column.TypeDetector.l("string");
				else if (xG.RA(column.Name, "internalid") || column.Name.ToLower().EndsWith("_internalid")) {
					isInternalIDColumn = true;
					column.TypeDetector.l("string");
				}
				// Without the double override, fqT.U maps the detector's type name to a type code,
				// which fqT.j then expands into the three numbers passed to uA.q.
				if (tryType && column.TypeDetector.U().Equals("double"))
					type = 7;
				else type = fqT.U(column.TypeDetector.U());

				int[] f = fqT.j(this.csz, type, null, null, null, false);
				// For internal ID columns, f[0] is overwritten with 32 before uA.q formats the
				// type details.
				if (isInternalIDColumn)
					f[0] = 32;
				// The name attribute goes through xG.Xu, while other:savedsearchcolumnname keeps
				// the raw column name so the two can differ.
				schema.su("    <attr name=\"" + xG.Xu(column.Name, false, true) + "\" xs:type=\"" + fqT.e(type) + "\" " + uA.q(type, f[0], f[1], f[2])
					+ " description=\"" + column.Description + "\" other:iscustom=\"" + column.IsCustom + "\" other:savedsearchcolumnname=\"" + column.Name + "\" readonly=\"true\"/>\r\n");
			}
			// Custom columns use the same type mapping, including the double override.
			for (int i = 0; i < CustomSchemaColumnsSorted.M(); i++) {
				type = -1;
				isInternalIDColumn = false;
				CreateSavedSearchSchemaProcedure.SavedSearchColumn column = CustomSchemaColumnsSorted.K(i);
				if (column.TypeDetector.U().Equals("unknown"))
					column.TypeDetector.l("string");
				else if (xG.RA(column.Name, "internalid") || column.Name.ToLower().EndsWith("_internalid")) {
					isInternalIDColumn = true;
					column.TypeDetector.l("string");
				}
				if (tryType && column.TypeDetector.U().Equals("double"))
					type = 7;
				else type = fqT.U(column.TypeDetector.U());
				int[] f = fqT.j(this.csz, type, null, null, null, false);
				if (isInternalIDColumn)
					f[0] = 32;
				schema.su("    <attr name=\"" + xG.Xu(column.Name, false, true) + "\" xs:type=\"" + fqT.e(type) + "\" " + uA.q(type, f[0], f[1], f[2])
					+ " description=\"" + column.Description + "\" other:iscustom=\"" + column.IsCustom + "\" other:savedsearchcolumnname=\"" + column.Name + "\" readonly=\"true\"/>\r\n");
			}
			schema.su("  </api:info>\r\n\r\n\r\n\r\n");

			// add the call for the Get operation
			schema.su("<api:script method=\"GET\">\r\n");
			// The generated GET script runs the search again at query time with the same
			// SavedSearchId and searchType used to sample it here.
			schema.su("  <api:set attr=\"savedsearchid\" value=\"" + this.csy.Do("SavedSearchId") + "\"/>\r\n");
			schema.su("  <api:set attr=\"searchtype\" value=\"" + searchType + "\"/>\r\n");
			schema.su("  <api:set attr=\"isjoin\" value=\"true\"/>\r\n");
			schema.su("  <api:call op=\"netsuiteadoExecuteSavedSearch\">\r\n");
			schema.su("    <api:push/>\r\n");
			schema.su("  </api:call>\r\n");
			schema.su("\r\n</api:script>\r\n\r\n\r\n");
			schema.su("</api:script>");

			// write the schema file
			su.F(this.csy, schema.ToString(), location, 2, false);

			this.csy.XG("result", "success");
			this.csy.XG("schemafile", location);
			// The reported column count comes from firstColumns alone, so custom-field columns are
			// not included.
			this.csy.XG("columns", "" + firstColumns.e());
			this.csy.Xo("Schema: " + savedSearchRowId + ".rsd", "The schema " + location + " was created.");
		}

		/// <summary>
		/// Insertion sort by String.CompareTo: each key goes before the first sorted column whose
		/// Name compares greater, or at the end. For example keys c, a, b give [c], then [a, c],
		/// then [a, b, c], and equal names keep their arrival order.
		/// </summary>
		private qTd<CreateSavedSearchSchemaProcedure.SavedSearchColumn> SortColumns(fzv<String, CreateSavedSearchSchemaProcedure.SavedSearchColumn> columns) {
			qTd<CreateSavedSearchSchemaProcedure.SavedSearchColumn> sorted = new qTd<CreateSavedSearchSchemaProcedure.SavedSearchColumn>();
			qTC keys = columns.K();
			while (keys.sG()) {
				String key = (String)keys.sN();
				bool inserted = false;
				for (int index = 0; index < sorted.M(); index++) {
					if (key.CompareTo(sorted.K(index).Name) < 0) {
						sorted.n(columns.p(key), index);
						inserted = true;
						break;
					}
				}
				if (inserted == false)
					sorted.Add(columns.p(key));
			}
			return sorted;
		}

        /// <summary>
        /// Called for each row the search returns, because this object is passed as the receiver in
        /// the S call.
        /// </summary>
        public void fG(qKl k) {
			this.csx.Add(k);
		}

		/// <summary>
		/// A blank type name gives unknown, so the caller falls back to sampling; any type name not
		/// listed below, for example SelectCustomFieldRef, gives string.
		/// </summary>
		private String GetDataType(String customFieldType) {
			String dataType = "unknown";
			if (xG.AI(customFieldType) == false) {
				if (customFieldType.Equals("BooleanCustomFieldRef")) {
					dataType = "boolean";
				} else if (customFieldType.Equals("DateCustomFieldRef")) {
					dataType = "datetime";
				} else if (customFieldType.Equals("DoubleCustomFieldRef")) {
					dataType = "double";
				} else if (customFieldType.Equals("LongCustomFieldRef")) {
					dataType = "integer";
				} else {
					dataType = "string";
				}
			}
			return dataType;
		}

		/// <summary>
		/// The label column copies IsCustom and IsMarked and gets the same TypeDetector reference
		/// as the source column, and its name ends with an underscore plus the suffix; as a side
		/// effect the source column's Description is set here.
		/// </summary>
		private CreateSavedSearchSchemaProcedure.SavedSearchColumn CreateLabelColumn(CreateSavedSearchSchemaProcedure.SavedSearchColumn column, String suffix) {
			CreateSavedSearchSchemaProcedure.SavedSearchColumn labelColumn = new CreateSavedSearchSchemaProcedure.SavedSearchColumn();
			String name = column.Name;
			labelColumn.IsCustom = column.IsCustom;
			labelColumn.IsMarked = column.IsMarked;
			labelColumn.TypeDetector = column.TypeDetector;
			labelColumn.Name = qGJ.x(name, 0, name.LastIndexOf("_")) + "_" + suffix;
			column.Description = "The CustomField column " + column.Name + ".";
			return labelColumn;
		}

		private static String EscapeName(String value) {
			if (null == value)
				return value;
			// Backslashes are doubled before the brackets are escaped, so the inserted backslashes
			// are not doubled again; for example A[1] becomes A\[1\]. A null value comes back
			// unchanged.
			value = value.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
			return value;
		}

		/// <summary>
		/// Column data gathered while sampling; IsMarked is only ever copied here and never set.
		/// </summary>
		internal sealed class SavedSearchColumn {
			public String Name;
			public String Description;
			public bool IsMarked = false;
			public bool IsCustom = false;
			public nr TypeDetector = null;
		}
	}
}
