/*
 * Builds request settings and JSON bodies for Jira REST tables. Populate sets the error paths and
 * derives a Basic credential from user and password. It then picks the base URL (an OAuth 2.0
 * gateway or the configured url), fetches the timezone and appends the table's API path.
 * LoadTableInfo fills settings from table metadata only where they are unset, then configures the
 * request helper. BuildInsertBody turns one row of column values into JSON according to each
 * column's custom-field type. GetInserts batches those bodies for insert-from-select.
 * GetRepeatXPath and MapColumnXPaths map response paths onto columns and paging fields.
 */
using EvdeFen.Sql;
using System;

#pragma warning disable 1573
namespace EvdeFen.ADO.UsingJIRA {
#pragma warning restore 1573

	internal partial class Upsert : TableProcedureRequester {

		/// <summary>
		/// Read from the IsCloudInstance setting, defaulting to false. It selects document-format
		/// text fields in BuildInsertBody and the CloudXPath setting in GetRepeatXPath.
		/// </summary>
		public bool bIsCloudInstance;

		protected internal TableInfo tableInfo;

		protected internal bool bUseOAuth2;

		/// <summary>
		/// Describes an issue custom field kept in the connection cache by MapColumnXPaths. The
		/// constructor derives eType from the custom-field type string and does not set strType.
		/// </summary>
		public sealed class InsertableColumn {

			public ColumnType eType;
			public string strXPath;
			public string strName;
			public string strType;

			public InsertableColumn(string column, string otherInfo, string pathInfo) {
				eType = Upsert.DetermineColumnType(otherInfo);
				strXPath = pathInfo;
				strName = column;
			}

		}

		public override void Populate(ServerConnection connection) {
			string strOperationName;
			bool bIsTokenOperation;

			// The JSON locations where error text or error objects are looked for in responses.
			ErrorXPaths = new string[] {
				"/json/message",
				"/json/errorMessages/*",
				"/json/errors/*",
				"/json/errors/elementErrors/*/errors/*"
			};
			ErrorObjectXPaths = new string[] { "/json/errors" };

			base.Populate(connection);

			// Set only when both values are non-empty. For user "a" and password "b", api_key
			// becomes the Base64 encoding of "a:b".
			if (!Util.IsNullOrEmpty(Settings.Get("user")) && !Util.IsNullOrEmpty(Settings.Get("password"))) {
				Settings.Set("api_key", Util.Base64Encode(Settings.Get("user") + ":" + Settings.Get("password")));
			}

			// OAuth 2.0 requires OutputMode OAUTH or AUTO and OAuthVersion "2.0". Any other
			// combination keeps the configured url.
			bUseOAuth2 = (Util.EqualsIgnoreCase(Settings.Get("OutputMode"), "OAUTH") || Util.EqualsIgnoreCase(Settings.Get("OutputMode"), "AUTO"))
				&& Util.EqualsIgnoreCase(Settings.Get("OAuthVersion"), "2.0");

			strOperationName = connection.GetConnectionSetting("operationName");
			bIsTokenOperation = Util.EqualsIgnoreCase(strOperationName, "GetOAuthAccessToken")
				|| Util.EqualsIgnoreCase(strOperationName, "GetOAuthAuthorizationURL")
				|| Util.EqualsIgnoreCase(strOperationName, "RefreshOAuthAccessToken");

			// The token operations keep the configured url. Other OAuth 2.0 calls go through the
			// gateway, using a cloud id looked up with the token setting.
			baseUrl = bUseOAuth2 && !bIsTokenOperation
				? "https://api.atlassian.com/ex/jira/" + OAuthHelper.GetCloudId(connection, Settings, Settings.Get("token"))
				: Settings.Get("url");

			// The timezone is fetched before the API path is appended, so GetTimezone adds
			// /rest/api/2/myself to the bare base URL.
			if (parsedStatement != null && !parsedStatement.IsStoredProcedure() && requestHelper != null) {
				((JIRARequestHelper)requestHelper).SetTimezone(GetTimezone(serverConnection, Settings, baseUrl));
			}

			// For example, table "Sprints" appends "/rest/agile/1.0/", and "Issues" appends
			// "/rest/api/2/".
			baseUrl += GetApiPath(tableName);
			Settings.Set("TableName", tableName);
			Settings.Set("BaseApiUrl", baseUrl);
			bIsCloudInstance = Util.ToBoolean(Settings.Get("IsCloudInstance"), false);
		}

		public override void CreateHandlers() {
			requester = new JSONRequester();
			formatter = new JIRAFormatter();
			requestHelper = new JIRARequestHelper();
		}

		public override void LoadTableInfo() {
			base.LoadTableInfo();
			tableInfo = Helper.GetTableInfo(serverConnection, tableName, true);

			// Each of these five settings is taken from the table's extra info only when the
			// connection left it empty. Explicit settings always win.
			if (Util.IsNullOrEmpty(Settings.Get("RepeatElement")) && !Util.IsNullOrEmpty(tableInfo.GetExtraInfo("RepeatElement"))) {
				Settings.Set("RepeatElement", tableInfo.GetExtraInfo("RepeatElement"));
			}
			if (Util.IsNullOrEmpty(Settings.Get("SubRepeatElement")) && !Util.IsNullOrEmpty(tableInfo.GetExtraInfo("SubRepeatElement"))) {
				Settings.Set("SubRepeatElement", tableInfo.GetExtraInfo("SubRepeatElement"));
			}
			if (Util.IsNullOrEmpty(Settings.Get("IsSearch")) && !Util.IsNullOrEmpty(tableInfo.GetExtraInfo("IsSearch"))) {
				Settings.Set("IsSearch", tableInfo.GetExtraInfo("IsSearch"));
			}
			if (Util.IsNullOrEmpty(Settings.Get("CloudXPath")) && !Util.IsNullOrEmpty(tableInfo.GetExtraInfo("CloudXPath"))) {
				Settings.Set("CloudXPath", tableInfo.GetExtraInfo("CloudXPath"));
			}
			if (Util.IsNullOrEmpty(Settings.Get("XPath")) && !Util.IsNullOrEmpty(tableInfo.GetExtraInfo("XPath"))) {
				Settings.Set("XPath", tableInfo.GetExtraInfo("XPath"));
			}

			if (requestHelper != null) {
				// Rebuilds baseUrl from the url setting alone, without the gateway form that
				// Populate can choose.
				baseUrl = Settings.Get("url") + GetApiPath(tableName);
				bIsCloudInstance = Util.ToBoolean(Settings.Get("IsCloudInstance"), false);
				((JIRARequestHelper)requestHelper).IsCloudInstance = bIsCloudInstance;
				((JIRARequestHelper)requestHelper).SetNotifyUsers(Util.ToBoolean(Settings.Get("notifyUsers"), true));
				((JIRARequestHelper)requestHelper).SetUseDefaultOrderBy(Util.ToBoolean(Settings.Get("UseDefaultOrderBy"), true));
			}
		}

		/// <summary>
		/// Adds a row-stage processor for ProjectRoles, Issues or IssueCustomFields. Other tables
		/// get only the base processors.
		/// </summary>
		protected internal override void RegisterProcessors() {
			base.RegisterProcessors();
			if (requester != null) {
				if (Util.EqualsIgnoreCase(tableName, "ProjectRoles")) {
					requester.AddProcessor(typeof(ProjectRolesProcessor), RequestProcessor.Stage.Row);
				}
				else if (Util.EqualsIgnoreCase(tableName, "Issues")) {
					requester.AddProcessor(typeof(IssuesProcessor), RequestProcessor.Stage.Row);
				}
				else if (Util.EqualsIgnoreCase(tableName, "IssueCustomFields")) {
					requester.AddProcessor(typeof(IssueCustomFieldsProcessor), RequestProcessor.Stage.Row);
				}
			}
		}

		/// <summary>
		/// Build the JSON body for one row of values.
		/// </summary>
		public string BuildInsertBody(ValueList<JIRARequestHelper.ColumnValue> values, string strTable, bool bIsUpdate, bool bIsInsert, ServerConnection connection) {
			// Each value is written into one JSONObject at a path under /JSON. Array members are
			// written with indexed paths such as [0], [1].
			JSONObject jsoTemp = new JSONObject();

			for (int iCounter = 0; iCounter < values.Size(); iCounter++) {
				JIRARequestHelper.ColumnValue param = values.Get(iCounter);
				string strInsertXPath;
				string strPath;
				string strCustomFieldType;
				string strInsertField;
				string[] arr;
				int iDataType;
				int iJSONType;
				ColumnType eType;

				// A single read-only column aborts the whole body.
				if (Util.ToBoolean(param.Column.GetExtraInfo("other:readonly"), false)) {
					throw ErrorFactory.Create("", "Column {0} is readonly.", new object[] { param.Column.GetColumnName() });
				}

				// Path precedence: insertXPath, then relativexpath, then the column name converted
				// by ToXPathName.
				strInsertXPath = Util.IsNullOrEmpty(param.Column.GetExtraInfo("other:insertXPath"))
					? param.Column.GetExtraInfo("other:relativexpath")
					: param.Column.GetExtraInfo("other:insertXPath");
				if (Util.IsNullOrEmpty(strInsertXPath)) {
					strInsertXPath = Util.ToXPathName(param.Column.GetColumnName());
				}
				strPath = "/JSON/" + strInsertXPath;

				// On cloud inserts into Issues, Description and Environment go into document form
				// under fields/description or fields/environment. Text-area custom fields go there
				// too, under their urlname.
				if (bIsInsert && bIsCloudInstance && Util.EqualsIgnoreCase(tableName, "Issues")) {
					if (Util.EqualsIgnoreCase(param.Column.GetColumnName(), "Description") || Util.EqualsIgnoreCase(param.Column.GetColumnName(), "Environment")) {
						AddDocumentField(jsoTemp, param.Column.GetColumnName().ToLower(), param.Value);
						continue;
					}
					else if (Util.EqualsIgnoreCase(param.Column.GetExtraInfo("other:customFieldType"), "textarea")) {
						AddDocumentField(jsoTemp, param.Column.GetExtraInfo("other:urlname"), param.Value);
						continue;
					}
				}

				iDataType = param.Column.GetDataType();
				strCustomFieldType = param.Column.GetExtraInfo("other:customFieldType");
				eType = DetermineColumnType(strCustomFieldType);

				if (eType != ColumnType.None) {
					// Picker columns send null when empty. Otherwise the value is written as the
					// name of element [0], so one name per row.
					if (eType == ColumnType.MultiGroupPicker || eType == ColumnType.MultiUserPicker) {
						if (Util.IsNullOrEmpty(param.Value)) {
							jsoTemp.addValue(strPath, null, JSONType.String);
							continue;
						}
						strPath += "[0]/name";
					}
					else if (eType == ColumnType.GhSprint) {
						// Changes only the data type that the final ToJSONType call uses. The
						// value still goes through the default path.
						iDataType = 11;
					}
					else if (eType == ColumnType.MultiSelect || eType == ColumnType.MultiCheckboxes) {
						if (!Util.IsNullOrEmpty(param.Value)) {
							// For example, "A,B" becomes [0]/value = "A" and [1]/value = "B". An
							// empty value sends null instead of an empty array.
							arr = Util.Split(param.Value, true, ",");
							for (int p = 0; p < arr.Length; p++) {
								jsoTemp.addValue(strPath + "[" + p + "]/value", arr[p], Helper.ToJSONType(iDataType, JSONType.String));
							}
						}
						else {
							jsoTemp.addValue(strPath, null, JSONType.String);
						}
						continue;
					}
					else if (eType == ColumnType.CascadingSelect) {
						if (!Util.IsNullOrEmpty(param.Value)) {
							// For example, "Parent->Child" sets /value to Parent and /child/value
							// to Child. "->Child" throws because the parent is empty. A value
							// without "->" sets only the parent.
							arr = Util.Split(param.Value, false, "->");
							if (arr.Length > 0 && Util.IsNullOrEmpty(arr[0])) {
								throw ErrorFactory.Create("", "No parent option selected for column '{0}'", new object[] { param.Column.GetColumnName() });
							}
							jsoTemp.addValue(strPath + "/value", arr[0], Helper.ToJSONType(iDataType, JSONType.String));
							if (arr.Length > 1 && !Util.IsNullOrEmpty(arr[1])) {
								jsoTemp.addValue(strPath + "/child/value", arr[1], Helper.ToJSONType(iDataType, JSONType.String));
							}
						}
						else {
							jsoTemp.addValue(strPath, null, JSONType.String);
						}
						continue;
					}
					else if (eType == ColumnType.Labels) {
						if (!Util.IsNullOrEmpty(param.Value)) {
							arr = Util.Split(param.Value, true, ",");
							for (int p = 0; p < arr.Length; p++) {
								jsoTemp.addValue(strPath + "[" + p + "]", arr[p], Helper.ToJSONType(iDataType, JSONType.String));
							}
						}
						else {
							// Unlike the other types, empty labels send an array holding one empty
							// string rather than null.
							jsoTemp.addValue(strPath + "[0]", "", JSONType.String);
						}
						continue;
					}
					else if (eType == ColumnType.RadioButtons || eType == ColumnType.Select) {
						if (Util.IsNullOrEmpty(param.Value)) {
							jsoTemp.addValue(strPath, null, JSONType.String);
							continue;
						}
						// Radio buttons and selects send {"value": ...}. An empty value sends null
						// instead.
						strPath += "/value";
					}
				}
				else {
					// Fields with insertField go under the update section for the issues table, as
					// aggregate-typed values. This check uses the strTable argument, not the
					// tableName field.
					if (!Util.IsNullOrEmpty(param.Column.GetExtraInfo("other:insertField")) && Util.EqualsIgnoreCase("issues", strTable)) {
						strPath = "/JSON/update/";
						strInsertField = param.Column.GetExtraInfo("other:insertField");
						strPath = strPath + strInsertField + "[0]";
						jsoTemp.addValue(strPath, param.Value, Helper.ParseJSONType("aggregate", JSONType.String));
						continue;
					}
					// Plain Labels columns on Issues become an array of the split values. Nothing
					// is written when the split returns null.
					if (Util.EqualsIgnoreCase("Issues", strTable) && Util.EqualsIgnoreCase(param.Column.GetColumnName(), "Labels")) {
						arr = Util.Split(param.Value, true, ",");
						if (arr != null) {
							for (int p = 0; p < arr.Length; p++) {
								jsoTemp.addValue(strPath + "[" + p + "]", arr[p], Helper.ToJSONType(iDataType, JSONType.String));
							}
						}
						continue;
					}
					// SubTask is skipped on updates. On inserts, true sends the string "subtask"
					// and false sends nothing.
					if (Util.EqualsIgnoreCase("IssueTypes", strTable) && Util.EqualsIgnoreCase(param.Column.GetColumnName(), "SubTask")) {
						if (bIsUpdate)
							continue;
						if (Util.ToBoolean(param.Value, false)) {
							param.Value = "subtask";
							jsoTemp.addValue(strPath, param.Value, JSONType.String);
						}
						continue;
					}
				}

				// Types that DetermineColumnType knows but not handled above (Project, UserPicker,
				// GroupPicker, DateTime, TextArea) also reach this default path.
				iJSONType = Helper.ToJSONType(iDataType, JSONType.String);
				// parentid is sent as a string whatever its column data type.
				if (Util.EqualsIgnoreCase(tableName, "Issues") && Util.EqualsIgnoreCase(param.Column.GetColumnName(), "parentid")) {
					iJSONType = JSONType.String;
				}
				// Aggregate values are inserted as raw JSON. For custom-field columns the text is
				// parsed first, and a parse failure falls back to the typed value. Aggregate
				// columns without a custom type are inserted raw with no check.
				if (!Util.IsNullOrEmpty(param.Column.GetExtraInfo("other:aggregate"))) {
					iJSONType = JSONType.Raw;
					if (!Util.IsNullOrEmpty(strCustomFieldType)) {
						JSONParser parser = new JSONParser(connection);
						try {
							parser.Parse(param.Value);
						} catch (DataError) {
							iJSONType = Helper.ToJSONType(iDataType, JSONType.String);
						}
					}
				}
				jsoTemp.addValue(strPath, param.Value, iJSONType);
			}

			return jsoTemp.ToString();
		}

		/// <summary>
		/// Looks for a timezone in the connection cache, then the Timezone setting, then asks the
		/// service's myself endpoint. The result is cached even when it is the fallback, so the
		/// request runs at most once per cached connection.
		/// </summary>
		private static string GetTimezone(ServerConnection connection, PropertyBag settings, string strUrl) {
			string strTimezone = Util.Coalesce((string)ConnectionCache.Get(connection, "Timezone"), settings.Get("Timezone"));

			if (Util.IsNullOrEmpty(strTimezone)) {
				PropertyBag requestSettings = connection.CreatePropertyBag();
				// The request runs with a copy of the command's settings rather than the Settings
				// bag itself.
				Util.CopyProperties(settings, requestSettings, false);

				OperationSettings opSettings = new OperationSettings();
				opSettings.SetUrl(strUrl + "/rest/api/2/myself");
				opSettings.SetMethod("get");
				opSettings.SetXPath("/json");
				connection.SetObject("OpSettings", opSettings);

				PropertyBag[] rows = connection.ExecuteRequest(new JSONRequester(), requestSettings);
				// Any answer other than exactly one row falls back to the fixed default zone.
				if (rows.Length == 1) {
					strTimezone = rows[0].Get("Timezone");
				} else {
					strTimezone = "America/New_York";
				}
				ConnectionCache.Set(connection, "Timezone", strTimezone);
			}
			return strTimezone;
		}

		/// <summary>
		/// Board, sprint and epic tables use the agile API; every other table uses api/2.
		/// </summary>
		private string GetApiPath(string strTable) {
			string strPath = "/rest/";

			if (Util.EqualsIgnoreCase(strTable, "Boards") || Util.EqualsIgnoreCase(strTable, "Sprints") || Util.EqualsIgnoreCase(strTable, "SprintIssues")
				|| Util.EqualsIgnoreCase(strTable, "BoardIssues") || Util.EqualsIgnoreCase(strTable, "BoardSprints") || Util.EqualsIgnoreCase(strTable, "BoardConfiguration")
				|| Util.EqualsIgnoreCase(strTable, "Epics"))
				strPath += "agile/1.0/";
			else
				strPath += "api/2/";
			return strPath;
		}

		/// <summary>
		/// Each reader row becomes one insert body, nested as an object at issueUpdates[n]. For 120
		/// rows, the counter wraps at 50 twice, giving batches of 50 and 50, and the last 20 are
		/// added after the loop.
		/// </summary>
		protected internal ValueList<string> GetInserts(ResultReader reader) {
			ValueList<string> strPost = new ValueList<string>();
			JSONObject jsoBatch = new JSONObject();
			ColumnMapper mapper = new ColumnMapper(reader, parsedStatement.GetInsert().GetSelect().GetColumns(), parsedStatement.GetInsert().GetColumns(),
				parsedStatement.GetInsert().GetTable(), dataConnection);
			string[] columnNames = mapper.Names;
			ColumnInfo[] insertColumns = mapper.Columns;
			int iCounter = 0;

			//The requests are split into batches of 50
			while (reader.Next()) {
				ValueList<JIRARequestHelper.ColumnValue> values = new ValueList<JIRARequestHelper.ColumnValue>();
				for (int i = 0; i < columnNames.Length; i++) {
					// Columns with no value or a null string are left out of the row's body, not
					// sent as null.
					if (reader.HasValue(reader.GetOrdinal(columnNames[i])) && reader.GetString(reader.GetOrdinal(columnNames[i])) != null) {
						JIRARequestHelper.ColumnValue value = new JIRARequestHelper.ColumnValue();
						value.Value = reader.GetString(reader.GetOrdinal(columnNames[i]));
						value.Column = insertColumns[i];
						values.Add(value);
					}
				}
				string strBody = BuildInsertBody(values, tableName, false, true, serverConnection);
				jsoBatch.addValue("/JSON/issueUpdates[" + iCounter + "]", strBody, JSONType.Object);
				iCounter++;
				if (iCounter == 50) {
					iCounter = 0;
					strPost.Add(jsoBatch.ToString());
					jsoBatch = new JSONObject();
				}
			}
			// Without this step, a final batch smaller than 50 would be dropped. No rows gives an
			// empty list.
			if (iCounter != 0) {
				strPost.Add(jsoBatch.ToString());
			}
			return strPost;
		}

		/// <summary>
		/// Wraps the whole text in a document holding one paragraph with one text node.
		/// </summary>
		private void AddDocumentField(JSONObject jsoTemp, string strField, string strText) {
			jsoTemp.addValue("/JSON/fields/" + strField + "/type", "doc", JSONType.String);
			jsoTemp.addValue("/JSON/fields/" + strField + "/version", "1", JSONType.Number);
			jsoTemp.addValue("/JSON/fields/" + strField + "/content[0]/type", "paragraph", JSONType.String);
			jsoTemp.addValue("/JSON/fields/" + strField + "/content[0]/content[0]/type", "text", JSONType.String);
			jsoTemp.addValue("/JSON/fields/" + strField + "/content[0]/content[0]/text", strText, JSONType.String);
		}

		/// <summary>
		/// Uses the Name setting when present; otherwise the file name part of FilePath. If
		/// extracting it throws, the full FilePath is used, and when both settings are empty an
		/// error is raised.
		/// </summary>
		protected internal string GetAttachmentName() {
			string strFilePath;
			string strName;

			if (!Util.IsNullOrEmpty(Settings.Get("Name"))) {
				strName = Settings.Get("name");
			} else {
				strFilePath = Settings.Get("FilePath");
				if (Util.IsNullOrEmpty(strFilePath)) {
					throw ErrorFactory.Create("500", "Column '{0}' or '{1}' is required.", new object[] { "FilePath", "Name" });
				}
				try {
					strName = Util.GetFileName(strFilePath);
				} catch (Exception) {
					strName = strFilePath;
				}
			}
			return strName;
		}

		/// <summary>
		/// Precedence: the explicit XPath argument, then search results, then the custom root, then
		/// CloudXPath on cloud instances, then the XPath setting, then the JSON root.
		/// </summary>
		protected internal string GetRepeatXPath(bool bIsCustom, bool bIsSearch, string strXPath) {
			string strRepeatXPath;

			if (!Util.IsNullOrEmpty(strXPath)) {
				strRepeatXPath = strXPath;
			} else if (((JIRARequestHelper)requestHelper).IsSearch() || bIsSearch) {
				strRepeatXPath = "/json/issues";
			} else if (bIsCustom) {
				strRepeatXPath = "/json";
			} else if (bIsCloudInstance && !Util.IsNullOrEmpty(Settings.Get("CloudXPath"))) {
				strRepeatXPath = Settings.Get("CloudXPath");
			} else if (!Util.IsNullOrEmpty(Settings.Get("XPath"))) {
				strRepeatXPath = Settings.Get("XPath");
			} else {
				strRepeatXPath = "/json";
			}
			return strRepeatXPath;
		}

		protected internal void MapColumnXPaths(OrderedMap<string, InsertableColumn> customFields, string strRepeatXPath, bool bCollectCustomFields) {
			string strPagingPath;

			// Paging fields come from the response root. Audit names its offset and limit
			// differently from the startAt/maxResults used elsewhere.
			MapXPath(Settings, "__total", "/json/total");
			MapXPath(Settings, "__isLast", "/json/isLast");

			if (Util.EqualsIgnoreCase(tableName, "Audit")) {
				MapXPath(Settings, "__startat", "/json/offset");
				MapXPath(Settings, "__maxresults", "/json/limit");
			} else {
				MapXPath(Settings, "__startat", "/json/startAt");
				MapXPath(Settings, "__maxresults", "/json/maxResults");
			}

			strPagingPath = null;
			// For these child tables, the totals live inside each issue's nested field collection
			// rather than at the root.
			if (Util.EqualsIgnoreCase(tableName, "comments")) {
				strPagingPath = "/json/issues/fields/comment/";
			} else if (Util.EqualsIgnoreCase(tableName, "issuechangelogs")) {
				strPagingPath = "/json/issues/changelog/";
			} else if (Util.EqualsIgnoreCase(tableName, "worklogs")) {
				strPagingPath = "/json/issues/fields/worklog/";
			} else if (Util.EqualsIgnoreCase(tableName, "attachments")) {
				strPagingPath = "/json/issues/fields/attachment/";
			}
			if (strPagingPath != null) {
				MapXPath(Settings, "tableTotal", strPagingPath + "total");
				MapXPath(Settings, "tableMax", strPagingPath + "maxResults");
			}

			foreach (ColumnInfo column in schema.GetColumns()) {
				if (Util.EqualsIgnoreCase(tableName, "issues")) {
					string strCustomFieldType = column.GetExtraInfo("other:customFieldType");
					// Issue custom fields without an aggregate or AttributeXPath get no XPath
					// mapping. When requested, they are collected under their relative path with
					// "/" replaced by "_", for example "fields/x" becomes "fields_x".
					if (!Util.IsNullOrEmpty(strCustomFieldType) && column.GetExtraInfo("other:aggregate") == null && Util.IsNullOrEmpty(column.GetExtraInfo("AttributeXPath"))) {
						if (bCollectCustomFields) {
							string strKey = Util.Replace(column.GetExtraInfo("other:relativexpath"), "/", "_");
							InsertableColumn osColumn = new InsertableColumn(column.GetColumnName(), strCustomFieldType, strKey);
							customFields.Put(strKey, osColumn);
						}
					} else {
						MapColumnXPath(column, strRepeatXPath);
					}
				} else {
					MapColumnXPath(column, strRepeatXPath);
				}
			}

			if (bCollectCustomFields && Util.EqualsIgnoreCase(tableName, "issues")) {
				// Cached for the connection only for the issues table, and only when collecting
				// was requested.
				Helper.SetCacheValue(Helper.GetCache(serverConnection), "customFieldsType", customFields);
			}
		}

		/// <summary>
		/// AttributeXPath, when set, replaces the relative path under the repeat element. Otherwise
		/// the absolute XPath is used. A column with neither stays unmapped.
		/// </summary>
		private void MapColumnXPath(ColumnInfo column, string strRepeatXPath) {
			string strRelativeXPath = column.GetExtraInfo("other:relativexpath");

			if (!Util.IsNullOrEmpty(strRelativeXPath)) {
				MapXPath(Settings, column.GetColumnName(), strRepeatXPath + "/" + Util.Coalesce(column.GetExtraInfo("AttributeXPath"), strRelativeXPath));
			} else if (!Util.IsNullOrEmpty(column.GetExtraInfo("other:absolutexpath"))) {
				MapXPath(Settings, column.GetColumnName(), column.GetExtraInfo("other:absolutexpath"));
			}
		}

		/// <summary>
		/// Matching ignores case. null and unknown strings both give None, which BuildInsertBody
		/// treats as a plain column.
		/// </summary>
		public static ColumnType DetermineColumnType(string strType) {
			if (strType == null)
				return ColumnType.None;

			strType = strType.ToLower();
			if (strType.Equals("labels"))
				return ColumnType.Labels;
			if (strType.Equals("gh-sprint"))
				return ColumnType.GhSprint;
			if (strType.Equals("project"))
				return ColumnType.Project;
			if (strType.Equals("multigrouppicker"))
				return ColumnType.MultiGroupPicker;
			if (strType.Equals("multiuserpicker"))
				return ColumnType.MultiUserPicker;
			if (strType.Equals("userpicker"))
				return ColumnType.UserPicker;
			if (strType.Equals("grouppicker"))
				return ColumnType.GroupPicker;
			if (strType.Equals("select"))
				return ColumnType.Select;
			if (strType.Equals("multiselect"))
				return ColumnType.MultiSelect;
			if (strType.Equals("multicheckboxes"))
				return ColumnType.MultiCheckboxes;
			if (strType.Equals("cascadingselect"))
				return ColumnType.CascadingSelect;
			if (strType.Equals("radiobuttons"))
				return ColumnType.RadioButtons;
			if (strType.Equals("datetime"))
				return ColumnType.DateTime;
			if (strType.Equals("textarea"))
				return ColumnType.TextArea;
			return ColumnType.None;
		}

	}

}
