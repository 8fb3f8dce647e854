						/*
						 * Two readers fetch metadata and rows over GET requests whose URLs carry
						 * sysparm_ query parameters. TableMetadataReader asks for sys_id, name and
						 * super_class, plus label when labels are wanted, from the table list and
						 * optionally the view list. Its HandleRecord turns each returned record
						 * into one table-metadata row. RecordSetReader builds a select URL and
						 * records which columns need post-processing. Its HandleRecord resolves
						 * those columns' indexes in the record and rewrites duration, time,
						 * currency and empty values. It then copies statistic and group-by values
						 * under their output names. Each reader passes itself to H.HC as the
						 * record callback.
						 */
						using System;

namespace App.Data
{
	class TableMetadataReader : IMetadataBase, IRecordSink, IReadCallback
	{
		private SchemaList<string> tableNames = new SchemaList<string>();


		private string schemaName;
		private string catalogName;
		private bool hideSystemTables;

		public void AK(IListingContext schemaContext)
		{
			i(schemaContext);
			this.schemaName = this.u.GetSchemaName();
			this.catalogName = this.u.GetCatalogName();
			// The negated IncludeSystemTables result is later combined with the "system_" name
			// prefix check to set IsHidden.
			this.hideSystemTables = !KeywordValidator.Os(this.dfr.uO("IncludeSystemTables"), true);

			bool showLabels = KeywordValidator.gr(new[] { "TableLabels", "TableAndColumnLabels" }, this.dfr.uO("ShowDescriptions"), true);
			string queryParameter = u.GetConnectionProperty("QueryParameter");

			string fields = "sys_id,name,super_class";
			// The label field is also fetched when T is set, because HandleRecord then names
			// tables from the label.
			if (showLabels || this.T)
			{
				fields += ",label";
			}
			dfr.Bl("jsonPath", "/json/result");
			dfr.Bl("requesttype", "GET");
			dfr.Bl("metadatacall", "true");

			if (TypeMapper.Kd(schemaContext))
			{
				// sys_db_object is queried when GC reports TableList as true; otherwise the
				// configured TableList names the table.
				string table = KeywordValidator.GC(u.GetConnectionProperty("TableList")) ? "sys_db_object" : u.GetConnectionProperty("TableList");
				// TableType is stored in dfr before the request so HandleRecord can read it back
				// for every record of that pass.
				dfr.Bl("TableType", "TABLE");
				RequestTables(table, fields, queryParameter);
			}

			if (TypeMapper.KS(schemaContext) && KeywordValidator.OF(dfr.uO("IncludeDatabaseViews"), false))
			{
				string table = KeywordValidator.GC(u.GetConnectionProperty("ViewList")) ? "sys_db_view" : u.GetConnectionProperty("ViewList");
				dfr.Bl("TableType", "VIEW");
				RequestTables(table, fields, queryParameter);
			}
		}

		private void RequestTables(string tableName, string fields, string query)
		{
			// For example, a BaseUrl ending in "/table/" and table sys_db_object give
			// "/table/sys_db_object?sysparm_fields=sys_id,name,super_class,label". When query is
			// not reported empty, "&sysparm_query=" plus the query is appended.
			string url = dfr.uO("BaseUrl") + tableName + "?sysparm_fields=" + fields;
			dfr.Bl("url", KeywordValidator.GC(query) ? url : url + "&sysparm_query=" + query);

			H.HC(new ServiceNowRequest(H), dfr, this);
		}

		public void HandleRecord(ConnectionInfo transport)
		{
			string label = transport.uO("label");
			// Read before the row is cleared: the row written here is the record itself.
			string parentTableId = transport.uO("super_class_value"), sysId = transport.uO("sys_id");
			string internalName = IMetadataBase.b(transport.uO("name"), true);
			// With T set, the name comes from L over tableNames using the label, or internalName
			// as ON's alternative. Otherwise the internal name is used directly.
			string tableName = this.T ? KeywordValidator.L(this.tableNames, KeywordValidator.ON(label, internalName), true) : internalName;

			// A row is written only when tableName passes GC and v rejects nothing for
			// internalName. Other records produce no output.
			if (!KeywordValidator.GC(tableName) && !v(internalName))
			{
				string tableType = this.dfr.uO("TableType");
				this.H.uq().uF("*");
				this.H.Vu("TableName", tableName);
				this.H.Vu("TableType", tableType);
				this.H.Vu("BaseSchemaName", schemaName);
				this.H.Vu("BaseCatalogName", this.catalogName);
				// Only records of the TABLE pass get SupportGetDeleted "true"; views get "false".
				this.H.Vu("SupportGetDeleted", KeywordValidator.Oi("TABLE", tableType) ? "true" : "false");
				this.H.Vu("Description", label);
				this.H.Vu("other:internalname", internalName);
				this.H.Vu("other:parenttableid", parentTableId);
				this.H.Vu("other:parentsysid", sysId);
				bool isHidden = this.hideSystemTables && KeywordValidator.gq(internalName, "system_", true);
				this.H.Vu("IsHidden", isHidden ? "true" : "false");
				this.H.us();
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public string GetErrorMessage()
		{
			string str = null;
			return str;
		}
	}


	partial class RecordSetReader : IMetadataBase, IRecordSink, IReadCallback
	{
		private SchemaList<ColumnDescriptor> columns = new SchemaList<ColumnDescriptor>();
		private UserInputCollection columnIndexes = null;
		private LookupTable<string, string> columnNameMap = new LookupTable<string, string>();
		private UserInputCollection mirrorColumns = new UserInputCollection();

		public void AK(IListingContext setContext)
		{
			w(setContext, EvdeFen.Sql.StatementType.SELECT);

			// The table name is lowercased before N is applied, so "Items" and "items" both reach
			// the catalog branch below.
			string tableName = N(this.dfu.GetTableName().ToLower(), false);
			string queryString = dft.BuildEncodedQuery(this.dfs.GetSelect());
			string baseUrl = this.dfr.uO("BaseUrl");
			string url;

			if (KeywordValidator.Oi(tableName, "items"))
			{
				// Everything in baseUrl before "now/v1" is kept and the service catalog items path
				// is appended in its place.
				url = StringSlicer.N(baseUrl, 0, baseUrl.IndexOf("now/v1")) + "sn_sc/servicecatalog/items" + queryString;
			}
			else
			{
				// When StatisticAliases.J() returns 0 the base URL is used as is. Otherwise it
				// comes from gj with "table" and "stats".
				url = this.dft.StatisticAliases.J() == 0 ? baseUrl : KeywordValidator.gj(baseUrl, "table", "stats");
				url = url + tableName + queryString + "sysparm_display_value=" + IMetadataBase.b(this.h);
			}
			if (base.O) { url += "&sysparm_exclude_reference_link=true"; }
			EvdeFen.Sql.ColumnInfo[] columnInfos = this.dfv.g();

			for (int i = 0; i < columnInfos.Length; i++)
			{
				EvdeFen.Sql.ColumnInfo column = columnInfos[i];

				bool isReference = KeywordValidator.Oi(column.GetExtraInfo("other:internaldatatype"), "reference");
				bool isDomainScoped = KeywordValidator.Os(column.GetExtraInfo("other:domainid"), false);
				GlideType glideType = ParseGlideType(column.GetExtraInfo("other:internaldatatype"));
				int dataType = column.GetDataType();

				// Only columns needing later handling are tracked. These are all columns in
				// ConnectionMode.All, references, domain-scoped columns, the listed data types and
				// durations.
				if (this.h == IMetadataBase.ConnectionMode.All || isReference || isDomainScoped
					|| dataType == 7 || dataType == 17 || dataType == 5 || dataType == 6 || glideType == GlideType.Duration)
				{
					columns.Add(new ColumnDescriptor(column.GetColumnName(), isReference, glideType, column.GetExtraInfo("other:internalname"), isDomainScoped, column.GetExtraInfo("other:displayvaluepath")));
				}

				TypeMapper.k(column, this.columnNameMap, "other:internalname");

				TypeMapper.L(column, this.dfr, "other:aggregate", "aggregatexpaths#", "aggregatenames#");
			}

			dfr.Bl("url", url);
			dfr.Bl("requesttype", "GET");
			dfr.Bl("jsonPath", "/json/result");

			ServiceNowRequest request = new ServiceNowRequest(H);
			H.HC(request, dfr, this);

			// The total count is read after H.HC returns, so it reflects the completed request.
			e(this.dfu, request.GetTotalCount());
		}


		internal sealed class ColumnDescriptor
		{
			public ColumnDescriptor(string field, bool isReference, GlideType dataType, string internalName, bool isDomainSeparated, string additionalReference)
			{
				this.ColumnName = field;
				this.IsReference = isReference;
				this.GlideType = dataType;
				this.InternalName = internalName;
				this.IsDomainScoped = isDomainSeparated;
				this.DisplayValuePath = additionalReference;
				this.HasDisplayPath = !KeywordValidator.GC(additionalReference);
			}


			public string InternalName;
			public string ColumnName;
			public bool IsReference;
			public GlideType GlideType;
			public bool IsDomainScoped;

			public string DisplayValuePath;
			public bool HasDisplayPath;
			/// <summary>
			/// -1 marks a column whose position in the record is not yet known. HandleRecord skips
			/// such columns and retries resolution while any reference column stays at -1.
			/// </summary>
			public int ColumnIndex = -1;
		}


		/// <summary>
		/// Matching is case-insensitive because the text is lowercased. For example, "GLIDE_TIME"
		/// yields Time, while null or any unknown type yields Default.
		/// </summary>
		protected internal static GlideType ParseGlideType(string c)
		{
			GlideType glideType;

			if (c == null)
			{
				glideType = GlideType.Default;
			}
			else
			{
				string text = c.ToLower();
				if (text.Equals("glide_duration"))
				{
					glideType = GlideType.Duration;
				}
				else if (text.Equals("glide_time"))
				{
					glideType = GlideType.Time;
				}
				else if (text.Equals("currency"))
				{
					glideType = GlideType.Currency;
				}
				else
				{
					glideType = GlideType.Default;
				}
			}
			return glideType;
		}

		public string GetErrorMessage()
		{
			string str = null;
			return str;
		}

		public void HandleRecord(ConnectionInfo resultTransport)
		{
			ColumnEnumerator<ColumnDescriptor> enumerator;
			// Column indexes are resolved from the first record, and again while a reference field has
			// come back empty (a plain field, without its suffixed value) in every record so far.
			if (this.columnIndexes == null || System.Linq.Enumerable.Any(this.columns, c => c.IsReference && c.ColumnIndex < 0))
			{
				// The index map is rebuilt from the current record, replacing any map from an
				// earlier record.
				this.columnIndexes = (UserInputCollection)resultTransport.uG();

				TypeMapper.Yb(this.columnIndexes, this.columnNameMap);
				TypeMapper.D(this.columnIndexes, this.dfv, this.dfs.GetStatement(), this.mirrorColumns, "other:mirror");
				enumerator = this.columns.c();
				try
				{
					while (enumerator.MoveNext())
					{
						ColumnDescriptor cp = enumerator.Current;
						if (this.h == IMetadataBase.ConnectionMode.All)
						{
							string text;
							if (cp.HasDisplayPath)
							{
								// In All mode the index is looked up under the display-value path
								// when one exists. Otherwise it uses the suffixed name, for
								// example "caller_id_value".
								text = KeywordValidator.ON(cp.DisplayValuePath, cp.ColumnName);
							}
							else
							{
								text = cp.ColumnName + "_value";
							}
							object obj = this.columnIndexes.w(text);
							if (obj != null)
							{
								cp.ColumnIndex = (int)obj;
								// The found index is also stored under the plain column name so
								// later lookups by that name reach the same position.
								this.columnIndexes.w(cp.ColumnName, cp.ColumnIndex);
							}
						}
						else
						{
							// For example, reference column "caller_id" uses
							// "caller_id_display_value" in DisplayValue mode and "caller_id_value"
							// in other modes. Plain columns use their own name.
							string text = cp.ColumnName + ((cp.IsReference || cp.IsDomainScoped) ? ((this.h == IMetadataBase.ConnectionMode.DisplayValue) ? "_display_value" : "_value") : "");
							// If the lowercased column-name key is absent and an internal name
							// exists, the same suffix rule is applied to the internal name.
							if (!(KeywordValidator.GC(cp.InternalName) || this.columnIndexes.ContainsKey(text.ToLower())))
							{
								text = cp.InternalName + ((cp.IsReference || cp.IsDomainScoped) ? ((this.h == IMetadataBase.ConnectionMode.DisplayValue) ? "_display_value" : "_value") : "");
							}
							object obj = this.columnIndexes.w(text.ToLower());
							if (obj != null)
							{
								cp.ColumnIndex = (int)obj;

								if (cp.IsReference || cp.IsDomainScoped)
								{
									this.columnIndexes.w(cp.ColumnName, cp.ColumnIndex);
								}
							}
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}

			RecordValues values = (RecordValues)resultTransport.uE();
			TypeMapper.J(this.columnIndexes, values, this.mirrorColumns);
			enumerator = this.columns.c();
			try
			{
				while (enumerator.MoveNext())
				{
					ColumnDescriptor cp2 = enumerator.Current;
					// The bounds check drops columns whose resolved index lies beyond this
					// record's value count.
					if (cp2.ColumnIndex > -1 && cp2.ColumnIndex < values.k())
					{
						string value = (string)values.i(cp2.ColumnIndex);

						if (!KeywordValidator.GC(value))
						{
							if (cp2.GlideType == GlideType.Duration)
							{
								// Conversion runs when the mode is neither DisplayValue nor All,
								// or when the mode is All and the column has no display path.
								// Durations already in display form are left as they are.
								if (!((cp2.HasDisplayPath || this.h != IMetadataBase.ConnectionMode.All) && (this.h == IMetadataBase.ConnectionMode.DisplayValue || this.h == IMetadataBase.ConnectionMode.All)))
								{
									// The value is passed through c against the 1970-01-01
									// 00:00:00 timestamp with argument 3, and the result is stored
									// as a string.
									value = string.Concat(DateTimeParameter.J(value, true).c(DateTimeParameter.J("1970-01-01 00:00:00", true), 3));
								}
							}
							else if (cp2.GlideType == GlideType.Time)
							{
								value = ValueConverter.t(value).ToString();
							}
							else if (cp2.GlideType == GlideType.Currency)
							{
								value = KeywordValidator.vx(value);
							}
						}
						else if (!cp2.IsReference)
						{
							if (cp2.GlideType == GlideType.Duration)
							{
								value = "0";
							}
							else
							{
								value = null;
							}
						}
						values.v(cp2.ColumnIndex, value);
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}

			// Each statistic key with a non-empty value in this record is copied under its alias
			// name from StatisticAliases.
			KeyEnumerator keys = KeywordValidator.OG<string, string>(this.dft.StatisticAliases);
			while (keys.uZ())
			{
				string key = (string)keys.uI();
				if (!KeywordValidator.GC(resultTransport.uO(key)))
				{
					string name = this.dft.StatisticAliases.h(key);
					resultTransport.Bl(name, resultTransport.uO(key));
				}
			}

			string[] groupByFields = resultTransport.uB("groupby_fields*_field");
			for (int i = 0; i < groupByFields.Length; i++)
			{
				string field = groupByFields[i];
				string name = resultTransport.uO(field);
				// The value key is formed by replacing the trailing "field" with "value". For
				// example, "groupby_fields0_field" becomes "groupby_fields0_value".
				string value = resultTransport.uO(StringSlicer.N(field, 0, field.Length - "field".Length) + "value");
				if (!KeywordValidator.GC(value))
				{
					// The group-by value is stored under the name held in the field entry, and
					// only when that value is not empty.
					resultTransport.Bl(name, value);
				}
			}
			this.H.us();
		}
	}
}
