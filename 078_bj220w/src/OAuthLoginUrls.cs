/*
 * Builds sign-in and token endpoint URLs for several cloud environments, and wires a connection's
 * defaults, request executors and column metadata for an issue-tracking REST source. The URL
 * helpers join an environment base, an optional tenant segment and a version segment.
 * Stored-procedure names are routed to a dedicated executor, and inserts are turned into one POST
 * per body or per source row. Two row processors fill in custom-field values, custom column names
 * and new column definitions from field metadata rows, and they share state across the rows of one
 * run.
 */
namespace bj220w
{
    using System;
    using EvdeFen.Sql;

    /// <summary>
    /// Static URL helpers that share one order of assembly: environment base, then a tenant segment
    /// when one is given, then fixed path parts, then "v2.0/" for version 2 only.
    /// </summary>
    class OAuthLoginUrls
    {
        // The login URL endpoint
        private static string GetLoginBase(string environment)
        {
            string loginBase = "https://login.microsoftonline.com/";
            
            if(environment.Equals("CHINA"))
            {
                loginBase = "https://login.chinacloudapi.cn/";
            }
            else if(environment.Equals("GERMANY"))
            {
                loginBase = "https://login.microsoftonline.de/";
            }
            else if(environment.Equals("USGOVT"))
            {
                loginBase = "https://login.microsoftonline.us/";
            }
            else if(environment.Equals("USGOVTDOD"))
            {
                loginBase = "https://login.microsoftonline.us/";
            }

            return loginBase;
        }
      
      /// <summary>
      /// Adds "authorize" after the prefix built by GetOAuthBase, so it follows the same tenant and
      /// version rules as N.
      /// </summary>
      public static string V(string connectionEnvironment, string connectionTenant, int version)
      {
        return GetOAuthBase(connectionEnvironment, connectionTenant, version) + "authorize";        
      }

      /// <summary>
      /// Adds "token" after the same prefix that V uses; the two differ only in this last segment.
      /// </summary>
      public static string N(string connectionEnvironment, string connectionTenant, int version)
      {
        return GetOAuthBase(connectionEnvironment, connectionTenant, version) + "token";        
      }
      
      /// <summary>
      /// The tenant segment is added only when gp.Va reports false for it. "oauth2/" is always
      /// added, and only version 2 gets "v2.0/". Example: tenant "t1" with version 2 gives base +
      /// "t1/oauth2/v2.0/". Version 1, 0 or 3 gives base + "t1/oauth2/".
      /// </summary>
      private static string GetOAuthBase(string connectionEnvironment, string connectionTenant, int version)
      {
        string loginBase = GetLoginBase(connectionEnvironment);
        string url;
        if(!gp.Va(connectionTenant))
        {
            loginBase += connectionTenant + "/";
        }
        loginBase += "oauth2/";
        
        if (version == 2)
        {
            loginBase += "v2.0/";
        }
        url = loginBase;
        return url;
      }
      
      /// <summary>
      /// Follows the tenant and version rules of GetOAuthBase but leaves out the "oauth2/" segment
      /// before the final "adminconsent". Example: tenant "t1" with version 2 gives base +
      /// "t1/v2.0/adminconsent".
      /// </summary>
      public static string y(string connectionEnvironment, string connectionTenant, int version)
      {
        string loginBase = GetLoginBase(connectionEnvironment);
        string url;
        if(!gp.Va(connectionTenant))
        {
            loginBase += connectionTenant + "/";
        }
        
        if (version == 2)
        {
            loginBase += "v2.0/";
        }
        url = loginBase + "adminconsent";
        return url;
      }
    }

    class OOp
    {
    }

    /// <summary>
    /// Comparer that puts preferred entries ahead of the rest and orders entries of the same
    /// preference by lower-cased name through gp.iD.
    /// </summary>
    class OOA : System.Collections.IComparer
    {
        private readonly bool isPreferred = false;
        private readonly string name = (string)null;

        public int Compare(object objectA, object objectB)
        {
            if (objectA is OOA && objectB is OOA)
            {
                OOA first = (OOA)objectA;
                OOA second = (OOA)objectB;
                // Only a mixed pair is settled here. When both entries are preferred, or neither
                // is, the comparison falls through to the names.
                if (first.isPreferred && !second.isPreferred)
                    return -1;
                if (!first.isPreferred && second.isPreferred)
                    return 1;
                string firstName = first.V().ToLower();
                string secondName = second.V().ToLower();
                return gp.iD(firstName, secondName);
            }

            // A pair where either argument is not an OOA counts as equal.
            return 0;
        }

        public string V()
        {
            return this.name;
        }
    }

    /// <summary>
    /// Mutable holder for a name, value, table, comparison type and value list, filled in through
    /// the short setters. The comparison type starts at NONE until G is called.
    /// </summary>
    class OOZ
    {
        private string name = (string)null;
        private string value;
        private SqlTable table;
        private ComparisonType comparisonType = ComparisonType.NONE;
        private VBA<string> values = (VBA<string>)null;

        public OOZ()
        {
        }

        public string K()
        {
            return this.name;
        }

        public void d(string x)
        {
            this.name = x;
        }

        public void G(ComparisonType x)
        {
            this.comparisonType = x;
        }

        public void E(string x)
        {
            this.value = x;
        }

        public SqlTable r()
        {
            return this.table;
        }

        public void X(SqlTable x)
        {
            this.table = x;
        }
    }

    class OyV
    {
    }

    /// <summary>
    /// Sets up the connection in a fixed order: base setup, then the helper's w and L, then K calls
    /// for six property names, then the default for "scope", and last the masking lists.
    /// </summary>
    class OyN : NZO
    {
        private OuB connectionHelper = (OuB)null;
        /// <inheritdoc />
        public override void Bs(OperationContext settings, IDataConnection connection, ValueRow properties)
        {
            // The base setup runs before the helper is built, and the helper gets the same
            // settings, connection and properties.
            base.d(settings, connection, properties);
            this.connectionHelper = new OuB(settings, connection, properties);
            this.connectionHelper.w();
            this.connectionHelper.L();
            this.K("notifyUsers", false);
            this.K("PageSize", false);
            this.K("IgnorePermissionsErrors", false);
            this.K("_noCriteriaSpecified", false);
            this.K("Timezone", false);
            this.K("UseDefaultOrderBy", false);
            // The value passed with "scope" is a space-separated list of permissions, and it ends
            // with offline_access.
            this.C("scope", false, null, false, "read:jira-work manage:jira-project manage:jira-configuration read:jira-user write:jira-work manage:jira-data-provider offline_access", false);
            
            // Whatever the list already holds is read with "" as the fallback, and ",JSESSIONID"
            // is added to it. Example: "token" becomes "token,JSESSIONID". An empty list becomes
            // ",JSESSIONID", with a leading comma.
            string newAttributesToMask2 = gp.vf(properties.Hn("sensitiveresponseattributes"), "");
            properties.cW("sensitiveresponseattributes", newAttributesToMask2 + ",JSESSIONID");

            // The URL-parameter masking list is extended in the same way as the response-attribute
            // list above.
            string newURLParamsToMask2 = gp.vf(properties.Hn("sensitiveurlparams"), "");
            properties.cW("sensitiveurlparams", newURLParamsToMask2 + ",JSESSIONID");
        }
    }

    /// <summary>
    /// Writes each configured custom field's value into a row under that field's target name.
    /// Fields found under a plain key are renamed in place instead, and are then dropped from the
    /// map so that later rows skip them.
    /// </summary>
    class CustomFieldValueMapper : RowProcessorBase
    {
        private NjI<string, NZR.LS> customFieldTypes;

        private VBA<string> handledFields = new VBA<string>();

        public override void Rv(OperationContext settings)
        {
            // The map comes from settings under "customFieldsType" and goes through Clone.
            // Removals in RB act on the instance returned by Clone.
            this.customFieldTypes = (NjI<string, NZR.LS>)((NjI<string, NZR.LS>)qE.HS(qE.Wl(settings), "customFieldsType")).Clone();
        }

        public override void RB(ValueRow row)
        {
            // Each key is resolved on its own. A field's value is written under its target name f
            // only when BuildFieldValue returns something gp.Va rejects.
            KeyEnumerator keys = this.customFieldTypes.E();
            while(keys.WD())
            {
                string fieldKey = (string) keys.Wq();
                string targetName = (string) this.customFieldTypes.F(fieldKey).f;
                NZR.LS fieldType = this.customFieldTypes.F(fieldKey);
                string fieldValue = this.BuildFieldValue(fieldType, row, fieldKey);
                if (!gp.Va(fieldValue))
                {
                    row.cW(targetName, fieldValue);
                }
            }

            // Removal waits until the key loop has finished, so the map is never changed while its
            // keys are being enumerated. Clearing the list afterwards stops each key from being
            // removed twice.
            if (this.handledFields != null && this.handledFields.cR() > 0)
            {
                foreach (string handledField in this.handledFields)
                {
                    this.customFieldTypes.d(handledField);
                }

                this.handledFields.Clear();
            }
        }

        /// <summary>
        /// Cascading selects read D + "_value" and D + "_child_value" and join them with "-&gt;".
        /// Example: values "A" and "B" give "A-&gt;B". Every other kind tries key patterns and
        /// joins indexed entries with commas.
        /// </summary>
        private string BuildFieldValue(NZR.LS fieldType, ValueRow row, string fieldKey)
        {
            TextBuilder result = new TextBuilder();
            if (fieldType.j == NZR.LX.CASCADINGSELECT)
            {
                string valueKey = fieldType.D + "_value";
                // The child value is read only when a parent value entry exists. A row with only a
                // child entry gives an empty result, and nothing is written.
                if (row.Hk(valueKey) != 0)
                {
                    if (row.Hn(valueKey) != null)
                        result.WH(row.Hn(valueKey));
                    valueKey = fieldType.D + "_child_value";
                    if (row.Hk(valueKey) != 0)
                    {
                        string childValue = row.Hn(valueKey);
                        if (!gp.Va(childValue))
                            result.WH("->").WH(childValue);
                    }
                }
            }
            else
            {
                // LastIndexOf returns -1 when D has no underscore, so the insert position at 247
                // becomes 0.
                int lastUnderscore = fieldType.D.LastIndexOf("_");
                bool hasKnownKey = !gp.Va(fieldType.U);
                TextBuilder indexedName = new TextBuilder(fieldType.D);
                // The "{0}_" placeholder goes just after the last underscore. Example: with D
                // "cf_7" the position is 3.
                indexedName.cl(lastUnderscore + 1, "{0}_");
                string indexedPrefix = fieldType.D + "_{0}_";
                // Once U holds a key that worked, only that key is tried. Otherwise six patterns
                // are tried in order. Example: with D "cf_7" these are "cf_7", the indexed form
                // from 247, "cf_7_{0}_name", "cf_7_{0}_value", "cf_7_name" and "cf_7_value".
                string[] candidates = hasKnownKey ? new string[1] { fieldType.U } : new string[6] { fieldType.D, indexedName.ToString(), indexedPrefix + "name", indexedPrefix + "value", fieldType.D + "_name", fieldType.D + "_value" };
                foreach (string candidate in candidates)
                {
                    // A plain hit is acted on only while no key is known yet. Its entry is moved
                    // to the target name, and the field is queued for removal. The result stays
                    // empty, so RB writes nothing more for it.
                    if (!hasKnownKey && row.Hn(candidate) != null)
                    {
                        this.RenameKey(row, fieldType.f, candidate.ToLower());
                        this.handledFields.Add(fieldKey);
                        break;
                    }
                    int index;
                    // Indices are tried from 0 upward until row.Hk returns 0 for one. gp.im is
                    // given each candidate together with the index as a string.
                    for (index = 0; row.Hk(gp.im(candidate, index.ToString())) != 0; index++)
                    {
                        // The matching candidate is stored in U, so later rows skip the search and
                        // try only this pattern.
                        fieldType.U = candidate;
                        string indexedKey = gp.im(candidate, index.ToString());
                        string item = row.Hn(indexedKey);
                        // The items are joined with commas and no leading comma. Example: "a" and
                        // "b" give "a,b".
                        result.WH(index == 0 ? item : "," + item);
                    }
                    // Stops at the first candidate with at least one indexed entry. A candidate
                    // with none lets the loop try the next one.
                    if (index != 0)
                    {
                        break;
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// The new key is set from the old key's value before the old key is removed, so the value
        /// is read while it still exists. The new key is lower-cased here, and the old key is
        /// lower-cased by the caller.
        /// </summary>
        private void RenameKey(ValueRow row, string newKey, string oldKey)
        {
            NameValueMap values = (NameValueMap) row.HI();
            values.y(newKey.ToLower(), values.G(oldKey));
            values.Remove(oldKey);
        }
    }

    class UpdateDeleteExecutor : UpdateDeleteExecutorBase
    {
        /// <inheritdoc />
        public override void fA()
        {
            ((OperationExecutor) this).L.t();
            // L.t() runs first. The URL is then h followed by L.i(), and postdata is built by S
            // from the builder's j. InsertExecutor.fA uses the same order.
            this.cll = ((OperationExecutor) this).h + ((OperationExecutor) this).L.i();
            this.V.cW("postdata", this.S(((JqlBuilder)(object)((OperationExecutor) this).L).j, this.I, false, false, this.n));
            this.G = true;
        }
    }

    /// <summary>
    /// Routes a stored-procedure call to a specific executor by its operationName. Every executor
    /// receives the same parameter map V.
    /// </summary>
    class StoredProcedureExecutor : NZR, TI
    {
        /// <inheritdoc />
        public void ev(OperationContext settings)
        {
            this.fM(settings);
            // The flag and the w.O call happen before dispatch, so whichever executor is chosen
            // sees them in V.
            this.V.cW("IsStoredProcedure", "true");
            string operationName = settings.Hc("operationName");
            this.w.O(settings.Hc("constraintType"), operationName);
            // Names are tested one after another and the first match wins. Since there is no final
            // else, an unlisted name passes no executor to uP.
            if (gp.vS(operationName, "ChangeIssueStatus"))
            {
                settings.uP(new ChangeIssueStatusExecutor(), this.V);
            }
            else if (gp.vS(operationName, "GetOAuthAccessToken"))
            {
                // Each of the three OAuth operations picks one of two executors based on y.
                if (this.y)
                {
                    settings.uP(new OuI(), this.V);
                }
                else
                {
                    settings.uP(new OuW(), this.V);
                }
            }
            else if (gp.vS(operationName, "GetOAuthAuthorizationURL"))
            {
                if (this.y)
                {
                    // The audience and prompt parameters are added only on the y path, and they go
                    // into V before the executor is handed over.
                    this.V.cW("param:audience", "api.atlassian.com");
                    this.V.cW("param:prompt", "consent");
                    settings.uP(new Ojm(), this.V);
                }
                else
                {
                    settings.uP(new OuX(), this.V);
                }
            }
            else if (gp.vS(operationName, "RefreshOAuthAccessToken"))
            {
                if (this.y)
                {
                    settings.uP(new OVV(), this.V);
                }
                else
                {
                    settings.uP(new OuL(), this.V);
                }
            }
            else if (gp.vS(operationName, "DownloadAttachment"))
            {
                // Both attachment operations set "errormessageencoding" to null before dispatch.
                this.V.cW("errormessageencoding", (string)null);
                settings.uP(new DownloadAttachmentExecutor(), this.V);
            }
            else if (gp.vS(operationName, "UploadAttachment"))
            {
                this.V.cW("errormessageencoding", (string)null);
                settings.uP(new UploadAttachmentExecutor(), this.V);
            }
            else if (gp.vS(operationName, "CreateCustomField"))
            {
                settings.uP(new CreateCustomFieldExecutor(), this.V);
            }
            else if (gp.vS(operationName, "SelectTimeTrackingProvider"))
            {
                settings.uP(new SelectTimeTrackingProviderExecutor(), this.V);
            }
            else if (gp.vS(operationName, "SetTimeTrackingSettings"))
            {
                settings.uP(new SetTimeTrackingSettingsExecutor(), this.V);
            }
            else if (gp.vS(operationName, "GetTimeTrackingSettings"))
            {
                settings.uP(new GetTimeTrackingSettingsExecutor(), this.V);
            }
        }

        /// <inheritdoc />
        public string ek()
        {
            // Always returns an empty string.
            return "";
        }
    }

    class InsertExecutor : InsertExecutorBase
    {
        /// <inheritdoc />
        public override void fA()
        {
            // Inserts into "Attachments" switch clm to "UPLOAD" and copy the upload columns and
            // the file name into V. This happens before the shared request setup below.
            if (gp.vS(this.I, "Attachments"))
            {
                this.clm = "UPLOAD";
                this.AddUploadParameters();
                this.V.cW("filename", this.Q());
            }

            ((OperationExecutor) this).L.t();
            this.cll = ((OperationExecutor) this).h + ((OperationExecutor) this).L.i();
            this.V.cW("postdata", this.S(((JqlBuilder)(object)((OperationExecutor) this).L).j, this.I, false, false, this.n));
            this.cmo = true;
        }

        /// <inheritdoc />
        public override void fD(mV reader)
        {
            if (gp.vS(this.I, "Issues"))
            {
                if (gp.vb(this.V.Hn("IsCloudInstance"), false))
                { 
                    // On cloud instances h is passed to gp.pa with the "rest/api/2" and
                    // "rest/api/3" segments before "issue/bulk" is appended. Otherwise h is used
                    // as is.
                    this.cll = gp.pa(((OperationExecutor) this).h, "rest/api/2", "rest/api/3") + "issue/bulk";
                }
                else
                {
                    this.cll = ((OperationExecutor) this).h + "issue/bulk";
                }
                this.V.cW("requesttype", "post");
                this.V.cW("repeatelementxpath", "/json/issues");
                this.V.cW("url", this.cll);
                // Each body returned by a(reader) is posted with its own Bc call. V is reused, and
                // only its postdata changes between calls.
                VBA<string> postBodies = this.a(reader);
                foreach (string postBody in postBodies)
                {
                    this.V.cW("postdata", postBody);
                    this.n.Bc((TI)this.C, this.V, (AI) this);
                }
                // C is cleared only after every body has been sent.
                this.C = null;
            }
            else
            {
                // Source names and target columns are matched by position, so sourceNames[i]
                // belongs with targetColumns[i].
                InsertSelectColumnMap columnMap = new InsertSelectColumnMap(reader, this.t.GetInsert().GetSelect().GetColumns(), this.t.GetInsert().GetColumns(), this.t.GetInsert().GetTable(), (IDataConnection) this.w);
                string[] sourceNames = columnMap.w;
                ColumnInfo[] targetColumns = columnMap.A;
                this.V.cW("requesttype", "post");
                // Each source row gives one POST. The builder is fed that row's columns, then t()
                // runs, and only then are the URL and postdata read.
                while (reader.ex())
                {
                    SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                    for (int index = 0; index < sourceNames.Length; index++)
                    {
                        // A column is added only when reader.Bs accepts its value, so the column
                        // set can change from row to row. Every value is sent as a STRING.
                        if (reader.Bs(reader.Bj(sourceNames[index])))
                        {
                            string columnName = targetColumns[index].GetColumnName();
                            string columnValue = reader.BP(reader.Bj(sourceNames[index]));
                            columns.Add(new SqlGeneralColumn(columnName, new SqlValueExpression(new SqlValue(SqlValueType.STRING, columnValue))));
                        }
                    }

                    ((JqlBuilder)(object)((OperationExecutor) this).L).VV(columns);
                    ((OperationExecutor) this).L.t();
                    this.V.cW("repeatelementxpath", this.X);
                    this.V.cW("url", ((OperationExecutor) this).h + ((OperationExecutor) this).L.i());
                    this.V.cW("postdata", this.S(((JqlBuilder)(object)((OperationExecutor) this).L).j, this.I, false, false, this.n));
                    this.n.Bc((TI) this.C, this.V, (AI) this);
                }

                this.C = null;
            }
        }

        /// <inheritdoc />
        public override void fH(ValueRow row)
        {
            ((OperationExecutor) this).b.Add(row);
        }

        /// <inheritdoc />
        public override void fA(ValueRow row)
        {
            // Each row that comes back is marked with Success "true" before it is collected.
            row.cW("Success", "true");
            this.L.Add(row);
        }

        /// <summary>
        /// Copies only the Name, FilePath and ContentEncoded columns into V, keyed by the column's
        /// own name. Each value is evaluated to a string with "" as the fallback.
        /// </summary>
        private void AddUploadParameters()
        {
            SqlCollection<SqlColumn> columns = this.t.GetStatement().GetColumns();
            foreach (SqlColumn column in columns)
            {
                string columnName = column.GetColumnName();
                if (gp.vS(columnName, "Name") || gp.vS(columnName, "FilePath") || gp.vS(columnName, "ContentEncoded"))
                {
                    this.V.cW(columnName, column.GetValueExpr().Evaluate().GetValueAsString(""));
                }
            }
        }
    }

    /// <summary>
    /// Fills "EvdeFenName" on custom-field rows with the name of the Issues column whose
    /// "other:urlname" equals the row's Id.
    /// </summary>
    class CustomFieldColumnNamer : RowProcessorBase
    {
        private TZ issuesTable = new TZ();

        private bool isCustom = false;

        /// <inheritdoc />
        public override void Rv(OperationContext settings)
        {
            this.issuesTable = qE.G(settings, "Issues");
        }

        /// <inheritdoc />
        public override void Rg(ValueRow row)
        {
            // Rg sets isCustom for each row, and Rx and RB read it afterwards. RB therefore acts
            // on whichever row Rg saw last.
            this.isCustom = gp.vb(row.Hn("Custom"), false);
        }

        /// <inheritdoc />
        public override bool Rx()
        {
            // Returns true for rows that are not custom, the opposite of the condition RB acts on.
            return !this.isCustom;
        }

        /// <inheritdoc />
        public override void RB(ValueRow row)
        {
            if (this.isCustom)
            {
                row.cW("EvdeFenName", this.FindColumnName(row));
            }
        }

        private string FindColumnName(ValueRow row)
        {
            ColumnInfo[] columns = this.issuesTable.S();
            string fieldId = row.Hn("Id");
            foreach (ColumnInfo column in columns)
            {
                // The first column whose urlname matches wins. When none matches, null is returned
                // and written to the row.
                if (gp.vS(fieldId, column.GetExtraInfo("other:urlname")))
                {
                    string columnName = column.GetColumnName();
                    return columnName;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Turns field metadata rows into new columns that are appended to the list passed in.
    /// MakeColumnName gives every name, old or new, the same treatment.
    /// </summary>
    class FieldColumnBuilder : RowProcessorBase
    {
        private VBA<NZX> columns;

        private bool useSimpleNames = false;

        private bool useDisplayNames = false;

        private bool skipRow = false;

        private bool isCloud = false;

        private NjI<string, string> systemTypes = new NjI<string, string>();
        
        private NjI<string, string> systemFields = new NjI<string, string>();

        private VBA<string> usedNames = new VBA<string>();

        /// <inheritdoc />
        public FieldColumnBuilder(VBA<NZX> columns) : base(true, true)
        {
            // The list is kept by reference. RenameColumns changes its entries, HasColumn searches
            // it, and RB appends to it.
            this.columns = columns;
        }

        /// <inheritdoc />
        public override void Rv(OperationContext settings)
        {
            // RenameColumns runs before the flags are read, so existing names go through
            // MakeColumnName with useSimpleNames still false. They also go through gp.G with
            // usedNames before any new column does.
            this.RenameColumns();
            this.useSimpleNames = gp.vb(settings.Hc("UseSimpleNames"), false);
            // UseDisplayNames defaults to true, while the other two flags default to false.
            this.useDisplayNames = gp.vb(settings.Hc("UseDisplayNames"), true);
            this.isCloud = gp.vb(settings.Hc("IsCloudInstance"), false);
            this.InitSystemTypes();
            this.InitSystemFields();
        }

        /// <inheritdoc />
        public override void Rg(ValueRow row)
        {
            string fieldId = row.Hn("id");
            string fieldName = row.Hn("name");
            string schemaType = gp.vf(row.Hn("schema_type"), "string");
            string schemaSystem = row.Hn("schema_system");
            bool isCustom = gp.vb(row.Hn("custom"), false);
            bool isSystemField = (!gp.Va(schemaSystem) && !gp.Va(this.systemFields.F(schemaSystem.ToLower())));
            bool isSystemType = !gp.Va(this.systemTypes.F(schemaType.ToLower()));
            bool alreadyExists = this.HasColumn(fieldId) || this.HasColumn(fieldName);
            // Custom fields are never skipped. A non-custom field is skipped if it is a system
            // field, has a system type, or already matches a column. Example: a non-custom field
            // with schema_type "priority" is skipped even though no column exists for it.
            this.skipRow = !isCustom && (isSystemField || isSystemType ? true : alreadyExists);
        }

        public override bool RB()
        {
            // The result is inverted: true means the row is kept, which matches RB(ValueRow) only
            // running for fields that are not skipped.
            bool skip = !this.skipRow;
            return skip;
        }

        /// <inheritdoc />
        public override void RB(ValueRow row)
        {
            string separator = "/";
            string fieldId = row.Hn("id");
            string columnName = row.Hn("name");
            string schemaType = gp.vf(row.Hn("schema_type"), "string");
            string customId = row.Hn("schema_customId");
            string operators = "";
            string customType = "";
            string insertXPath = "";
            string aggregate = "";
            string attributeXPath = "";
            string displayName = columnName;
            // Turning display names off makes the field id the column name, but displayName keeps
            // the original name for the checks against "Iteration Field", "Team" and "Epic
            // Status".
            if (!this.useDisplayNames)
            {
                columnName = fieldId;
            }

            // Only ids starting with "customfield_" get kind-specific handling. Other fields go
            // straight to the single column built at 781, with no operators.
            if (fieldId.StartsWith("customfield_"))
            {
                string schemaCustom = row.Hn("schema_custom");
                customType = this.GetLastSegment(schemaCustom);
                NZR.LX fieldKind = NZR.b(customType);
                bool isTempo = schemaCustom.Contains("tempo");
                bool isEpic = customType.Contains("epic");
                // Date custom types override schemaType, and this changes both isBasic and the
                // data type from MapDataType.
                if (gp.vS(customType, "datetime"))
                {
                    schemaType = "datetime";
                }
                else if (gp.vS(customType, "datepicker"))
                {
                    schemaType = "date";
                }

                bool isBasic = this.IsBasicType(schemaType);
                // Multi-value kinds get insertXPath "fields/<id>", and the separator changes to
                // "_" for all later paths. Example: id "customfield_10" gives fieldPath
                // "fields_customfield_10".
                if (fieldKind == NZR.LX.CASCADINGSELECT || fieldKind == NZR.LX.GROUP || fieldKind == NZR.LX.MULTIUSER || fieldKind == NZR.LX.MULTIVERSION || fieldKind == NZR.LX.LABELS || fieldKind == NZR.LX.ARRAY || fieldKind == NZR.LX.MULTISELECT)
                {
                    insertXPath = "fields" + separator + fieldId;
                    separator = "_";
                }

                VBA<NZX> extraColumns = new VBA<NZX>();
                string fieldPath = "fields" + separator + fieldId;
                // A project field becomes two columns, Key and Name, and only the Name column has
                // V set.
                if (fieldKind == NZR.LX.PROJECT)
                {
                    NZX keyColumn = new NZX(columnName + "Key");
                    keyColumn.O("other:relativexpath", fieldPath + "/key");
                    keyColumn.O("AttributeXPath", fieldPath + "/key");
                    extraColumns.Add(keyColumn);
                    NZX nameColumn = new NZX(columnName + "Name");
                    nameColumn.V = true;
                    nameColumn.O("other:relativexpath", fieldPath + "/name");
                    nameColumn.O("AttributeXPath", fieldPath + "/name");
                    extraColumns.Add(nameColumn);
                }
                else if (fieldKind == NZR.LX.USER)
                {
                    NZX nameColumn = new NZX(columnName + "_Name");
                    nameColumn.O("other:relativexpath", fieldPath + "/name");
                    nameColumn.O("AttributeXPath", fieldPath + "/name");
                    extraColumns.Add(nameColumn);
                    NZX displayNameColumn = new NZX(columnName + "_DisplayName");
                    displayNameColumn.V = true;
                    displayNameColumn.O("other:relativexpath", fieldPath + "/displayName");
                    displayNameColumn.O("AttributeXPath", fieldPath + "/displayName");
                    extraColumns.Add(displayNameColumn);
                }
                else if (fieldKind == NZR.LX.ARRAY)
                {
                    NZX nameColumn = new NZX(columnName + "_Names");
                    nameColumn.O("other:relativexpath", fieldPath + "_name");
                    extraColumns.Add(nameColumn);
                    NZX displayNameColumn = new NZX(columnName + "_DisplayNames");
                    displayNameColumn.V = true;
                    displayNameColumn.O("other:relativexpath", fieldPath + "_displayname");
                    extraColumns.Add(displayNameColumn);
                }
                else if (fieldKind == NZR.LX.NAME)
                {
                    NZX nameColumn = new NZX(columnName);
                    nameColumn.O("other:relativexpath", fieldPath + "/name");
                    nameColumn.O("AttributeXPath", fieldPath + "/name");
                    extraColumns.Add(nameColumn);
                }
                else if (isTempo)
                {
                    NZX tempoColumn = new NZX(columnName);
                    if (gp.vS(displayName, "Iteration Field"))
                    {
                        columnName = "Iteration";
                        tempoColumn.q = "Iteration";
                    }

                    if (this.isCloud)
                    {
                        if (!schemaCustom.Contains("iteration"))
                        {
                            // Example: "Iteration Field" on a non-iteration field gives a column
                            // named "IterationName" with an extra "IterationId" column.
                            tempoColumn.q += "Name";
                            tempoColumn.V = true;
                            tempoColumn.O("other:relativexpath", fieldPath + "/value");
                            tempoColumn.O("AttributeXPath", fieldPath + "/value");
                            extraColumns.Add(tempoColumn);
                            NZX idColumn = new NZX(columnName + "Id");
                            idColumn.O("other:relativexpath", fieldPath + "/id");
                            idColumn.O("AttributeXPath", fieldPath + "/id");
                            idColumn.O("other:insertXPath", "fields/" + fieldId);
                            extraColumns.Add(idColumn);
                        }
                    }
                    else
                    {
                        if (schemaCustom.Contains("account"))
                        {
                            tempoColumn.q = "AccountName";
                            tempoColumn.V = true;
                            // When schemaType is "option2" the account name is read from "/value",
                            // and otherwise from "/name".
                            tempoColumn.O("other:relativexpath", fieldPath + (gp.vS(schemaType, "option2") ? "/value" : "/name"));
                            tempoColumn.O("AttributeXPath", fieldPath + (gp.vS(schemaType, "option2") ? "/value" : "/name"));
                            extraColumns.Add(tempoColumn);
                            NZX accountIdColumn = new NZX("AccountId");
                            accountIdColumn.O("other:relativexpath", fieldPath + "/id");
                            accountIdColumn.O("AttributeXPath", fieldPath + "/id");
                            accountIdColumn.O("other:insertXPath", "fields/" + fieldId);
                            extraColumns.Add(accountIdColumn);
                        }
                        else
                        {
                            if (gp.vS(displayName, "Team"))
                            {
                                tempoColumn.q = "TeamId";
                                tempoColumn.O("other:relativexpath", fieldPath);
                                extraColumns.Add(tempoColumn);
                            }
                        }
                    }
                }
                else if (isEpic)
                {
                    NZX epicColumn = new NZX(columnName);
                    if (gp.vS(displayName, "Epic Status"))
                    {
                        epicColumn.O("other:relativexpath", fieldPath + "/value");
                        epicColumn.O("AttributeXPath", fieldPath + "/value");
                    }
                    else
                    {
                        epicColumn.O("other:relativexpath", "fields" + separator + fieldId);
                        epicColumn.O("AttributeXPath", "fields" + separator + fieldId);
                    }

                    extraColumns.Add(epicColumn);
                }
                else if (isBasic && !gp.vb(row.Hn("custom"), false))
                {
                    attributeXPath = "fields/" + fieldId;
                }
                else if (fieldKind != NZR.LX.NONE && fieldKind != NZR.LX.OPTION2 && !isBasic)
                {
                    aggregate = "/" + fieldPath;
                }

                operators = this.GetSupportedOperators(customType);
                // When extra columns were built, they replace the single column entirely, which is
                // why the method returns afterwards. Each one gets the data type, a name from
                // MakeColumnName, the operators and the cf[<customId>] clause.
                if (extraColumns.cR() > 0)
                {
                    string dataType = this.MapDataType(schemaType);
                    string cfClause = "cf[" + customId + "]";
                    foreach (NZX column in extraColumns)
                    {
                        column.clw = dataType;
                        column.q = this.MakeColumnName(column.q);
                        // A non-empty operator list sets g. For datetime columns it also sets
                        // "other:forceExecModel".
                        if (!gp.Va(operators))
                        {
                            column.g = true;
                            if (gp.vS(column.clw, "datetime"))
                            {
                                column.O("other:forceExecModel", "true");
                            }
                        }

                        column.O("other:customFieldType", customType);
                        column.O("other:cfclause", cfClause);
                        column.O("other:urlname", fieldId);
                        if (!gp.Va(insertXPath))
                        {
                            column.O("other:insertXPath", insertXPath);
                        }

                        column.O("other:supportedoperators", operators);
                        this.columns.Add(column);
                    }

                    return;
                }
            }

            // This is the fallback single column. insertXPath, attributeXPath and aggregate keep
            // the empty values they started with unless a branch above set them.
            NZX fieldColumn = new NZX(this.MakeColumnName(columnName));
            fieldColumn.clw = this.MapDataType(schemaType);
            if (!gp.Va(operators))
            {
                fieldColumn.g = true;
                if (gp.vS(fieldColumn.clw, "datetime"))
                {
                    fieldColumn.O("other:forceExecModel", "true");
                }
            }

            fieldColumn.O("other:supportedoperators", operators);
            fieldColumn.O("other:urlname", fieldId);
            fieldColumn.O("other:relativexpath", "fields" + separator + fieldId);
            fieldColumn.O("other:insertXPath", insertXPath);
            fieldColumn.O("AttributeXPath", attributeXPath);
            fieldColumn.O("other:aggregate", aggregate);
            fieldColumn.O("other:customFieldType", customType);
            // The cf clause is added only when gp.Va rejects customId. Fields without a custom id
            // get no clause.
            if (!gp.Va(customId))
            {
                fieldColumn.O("other:cfclause", "cf[" + customId + "]");
            }

            this.columns.Add(fieldColumn);
        }

        /// <summary>
        /// Returns the last element of what gp.ph gives for schemaCustom split on ':'.
        /// </summary>
        private string GetLastSegment(string schemaCustom)
        {
            string[] segments = gp.ph(schemaCustom, true, ':');
            string lastSegment = segments[segments.Length - 1];
            return lastSegment;
        }

        private bool IsBasicType(string type)
        {
            // Kinds such as "option2" or "user" are not in this list, so they count as non-basic.
            string[] basicTypes = new string[] { "integer", "int", "decimal", "double", "float", "number", "date", "datetime", "string" };
            foreach (string basicType in basicTypes)
            {
                if (gp.vS(type, basicType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any type not listed maps to "string". Example: "float" gives "decimal", and "option"
        /// gives "string".
        /// </summary>
        private string MapDataType(string type)
        {
            if (gp.vS(type, "integer") || gp.vS(type, "int"))
            {
                return "integer";
            }
            else if (gp.vS(type, "decimal") || gp.vS(type, "double") || gp.vS(type, "float") || gp.vS(type, "number"))
            {
                return "decimal";
            }
            else if (gp.vS(type, "date"))
            {
                return "date";
            }
            else if (gp.vS(type, "datetime"))
            {
                return "datetime";
            }
            else
            {
                return "string";
            }
        }

        /// <summary>
        /// The rules are checked in order and the first match wins. For example, "datepicker" hits
        /// the first rule before the "picker" check and gets the full comparison set. "userpicker"
        /// gets the equality set and "textfield" gets the LIKE set. Anything unmatched gives an
        /// empty list, which leaves g unset.
        /// </summary>
        private string GetSupportedOperators(string customType)
        {
            if (gp.vS(customType, "datetime") || gp.vS(customType, "datepicker") || gp.vS(customType, "number"))
            {
                return "=,!=,>,>=,<,<=,IS,IS NOT,IN,NOT IN";
            }
            else if (customType.Contains("picker") || customType.Contains("select") || gp.vS(customType, "radiobuttons") || gp.vS(customType, "multicheckboxes") || gp.vS(customType, "labels") || gp.vS(customType, "float"))
            {
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
            else if (gp.vS(customType, "textfield") || gp.vS(customType, "textarea"))
            {
                return "LIKE,NOT LIKE,IS,IS NOT";
            }
            else if (gp.vS(customType, "project"))
            {
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
            else if (gp.vS(customType, "gh-sprint"))
            {
                return "IS,IS NOT";
            }
            else if (customType.Contains("epic"))
            {
                return "=,!=,IS,IS NOT,IN,NOT IN";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The value "1" only marks a key as present. Rg lower-cases the schema type before the
        /// lookup, so these keys are lower case.
        /// </summary>
        private void InitSystemTypes()
        {
            this.systemTypes.eZ("issuetype", "1");
            this.systemTypes.eZ("project", "1");
            this.systemTypes.eZ("resolution", "1");
            this.systemTypes.eZ("watches", "1");
            this.systemTypes.eZ("priority", "1");
            this.systemTypes.eZ("assignee", "1");
            this.systemTypes.eZ("status", "1");
            this.systemTypes.eZ("timetracking", "1");
            this.systemTypes.eZ("attachment", "1");
            this.systemTypes.eZ("progress", "1");
            this.systemTypes.eZ("votes", "1");
            this.systemTypes.eZ("comments-page", "1");
            this.systemTypes.eZ("user", "1");
            this.systemTypes.eZ("securitylevel", "1");
        }
        
        private void InitSystemFields()
        {
            this.systemFields.eZ("worklog", "1");
        }

        /// <summary>
        /// Compares the name with each column's "other:urlname" and "jiracolumnid" entries. Columns
        /// with U set are never counted as a match.
        /// </summary>
        private bool HasColumn(string fieldName)
        {
            foreach (NZX column in this.columns)
            {
                NameValueMap extraInfo = column.IE();
                string urlName = (string) extraInfo.G("other:urlname");
                string columnId = (string) extraInfo.G("jiracolumnid");
                if ((gp.vS(fieldName, urlName) || gp.vS(fieldName, columnId)) && !column.U)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When useSimpleNames is on, the name goes through gp.BV before gp.G is called with
        /// usedNames.
        /// </summary>
        private string MakeColumnName(string name)
        {
            if (this.useSimpleNames)
            {
                name = gp.BV(name);
            }

            string uniqueName = gp.G(this.usedNames, name, true);
            return uniqueName;
        }

        /// <summary>
        /// Each existing column is renamed through MakeColumnName, in list order.
        /// </summary>
        private void RenameColumns()
        {
            foreach (NZX column in this.columns)
            {
                string name = column.N();
                column.Q(this.MakeColumnName(name));
            }
        }
    }
}
