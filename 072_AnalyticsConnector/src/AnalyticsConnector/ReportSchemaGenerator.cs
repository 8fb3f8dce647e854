/*
 * Builds a table schema file named after the table with an .rsd extension, from a table name and
 * comma-separated dimension and metric lists. Execute stores the context in B and then calls
 * CreateSchema. CreateSchema turns each list entry into a ColumnDefinition in the shared columns
 * map, then runs one of two metadata loaders to set data types, formats every column through
 * ColumnTemplate into the GA4 or legacy template, and writes the result. Both loaders send a
 * bearer-token GET and update columns in place, using MapDataType for the type names.
 * ProfileResolver separately gathers profile records through its HandleResponse callback and
 * returns one matching id or all ids joined by commas.
 */
using System;
using System.Xml.Schema;
using System.Xml.XPath;

namespace AnalyticsConnector
{
	internal class ReportSchemaGenerator : AnalyticsTableBase, IAnalyticsCommand, ResponseListener
	{
		/// <summary>
		/// Replaced with a new reader on every LoadMetadata or LoadLegacyMetadata call, and
		/// registered with this object as its ResponseListener.
		/// </summary>
		private JsonResponseReader reader;
		/// <summary>
		/// Filled from the dimensions input on each CreateSchema run; stays null when Rf returns
		/// null, and the loops below skip a null list.
		/// </summary>
		private string[] dimensionNames;
		private string[] metricNames;

		#region Methods

		public string GetEmptyString()
		{
			string name = "";
			return name;
		}

		public void Execute(IExecutionContext nContext)
		{
			// B must be set before CreateSchema runs, because every input, the connection and the
			// output writes go through it.
			B = nContext;
			S( B );
			CreateSchema();
		}

		public void CreateSchema()
		{
			EvdeFenConnection oConnection = (EvdeFenConnection) B.mJ("connection");
			oConnection.B(MetadataLog.V, "CreateCustomSchema");
			String schemaName = cis.mP("schema");
			// When fS is true for the outputfolder input, the folder comes from the connection's
			// If() instead.
			String outputFolder = ConnectionStringParser2.fS(B.mI("outputfolder")) ? oConnection.If() : B.mI("outputfolder");
			// The schema name is joined on through r only when the folder path lacks it in any
			// letter case, so a folder that already names the schema is left unchanged.
			if( outputFolder.ToLower().Contains(schemaName.ToLower())==false )
			{
				outputFolder = ConnectionStringParser2.r(outputFolder, schemaName);
			}
			String tableName = B.mI("tablename");
			String internalTableName = B.mI("profile");
			String profileID = ConnectionStringParser2.fS( B.mI("propertyId") ) ? ConnectionStringParser2.fP(0) : B.mI("propertyId");
			// A missing description becomes an empty string, so the later EscapeValue call and the
			// {1} slot of the template never receive null.
			String description = B.mI("description")==null ? "" : B.mI("description");
			// The GA4 schema uses PropertyTemplate, which carries the Property set and an
			// operation token; the other schemas use SchemaTemplate, which has Segments and
			// Profile inputs and a fixed operation.
			String schemaHeader = ConnectionStringParser2.yi(schemaName, AnalyticsBase.Ga4Schema) ? this.PropertyTemplate : this.SchemaTemplate;
			// The double negation reduces to fS(outputFolder) being true, which is when this
			// exception is thrown.
			if(!ConnectionStringParser2.fS(outputFolder) == false)
			{
				throw LocalizedMessages.CreateException("CreateSchemaException", "An output folder was not specified. If the OutputFolder input is not set, the Location connection property will be used.");
			}
			if(!ConnectionStringParser2.fS(tableName) == false)
			{
				throw LocalizedMessages.CreateException("CreateSchemaException", "The table name is null or empty.");
			}
			// GA4 only: Ri receives PropertyTemplate's defaultOperationValue token along with the
			// realtime list operation when the reportytype input is realtime, and the standard
			// list operation otherwise.
			if( ConnectionStringParser2.yi(cis.mP("schema"), AnalyticsBase.Ga4Schema) )
			{
				if( ConnectionStringParser2.yi(cis.mP("reportytype"), "realtime") )
				{
					schemaHeader = ConnectionStringParser2.Ri(schemaHeader, "defaultOperationValue", "googleanalyticsRealTimeReportingList");
				}
				else
				{
					schemaHeader = ConnectionStringParser2.Ri(schemaHeader, "defaultOperationValue", "googleanalyticsReportingList");
				}
			}
			else
			{
				// Legacy only: Ri receives SchemaTemplate's defaultProfileValue token along with
				// either an empty string or a default="..." attribute built from the profile
				// input.
				if( ConnectionStringParser2.fS(internalTableName) )
				{
					schemaHeader = ConnectionStringParser2.Ri(schemaHeader, "defaultProfileValue", "");
				}
				else
				{
					schemaHeader = ConnectionStringParser2.Ri(schemaHeader, "defaultProfileValue", "default=\""+internalTableName+"\"");
				}
			}
			// Running counts of emitted dimension and metric columns; they decide which columns
			// get the default flags further down.
			int count = 0;
			int other = 0;
			// The file name is the table name plus .rsd, passed to r together with the output
			// folder.
			String schemaFile = ConnectionStringParser2.r(outputFolder, tableName+".rsd");
			dimensionNames = ConnectionStringParser2.Rf(B.mI("dimensions"), true, ",");
			metricNames = ConnectionStringParser2.Rf(B.mI("metrics"), true, ",");

			if( dimensionNames != null )
			{
				// Each map key is the whole entry in lower case, and GetNamePart supplies the name
				// (index 0) and the label (index 1). Passing null as the data type lets the
				// constructor's fS check choose the starting type.
				foreach( String nDim in dimensionNames )
				{
					columns.a(nDim.ToLower(), new ColumnDefinition(this.GetNamePart(nDim, 0), GaQueryBuilder.ColumnKind.dimension, null, this.GetNamePart(nDim, 1)));
				}
			}
			if( metricNames != null )
			{
				foreach( String nMetric in metricNames )
				{
					columns.a(nMetric.ToLower(), new ColumnDefinition(this.GetNamePart(nMetric, 0), GaQueryBuilder.ColumnKind.metric, null, this.GetNamePart(nMetric, 1)));
				}
			}
			// Metadata types the columns for the legacy schema (with apiversion v3 or v4, one metadata
			// API) and for the GA4 schema; a column it does not name keeps "String".
			if(!ConnectionStringParser2.yi(cis.mP("schema"), AnalyticsBase.Ga4Schema) )
			{
				this.LoadLegacyMetadata("https://www.googleapis.com/analytics/v3/metadata/ga/columns");
			}
			else if(ConnectionStringParser2.yi(cis.mP("schema"), AnalyticsBase.Ga4Schema))
			{
				// The last argument is true when columns.g() returns 0, and in that case
				// LoadMetadata adds every metadata entry as a new column instead of only retyping
				// columns already in the map.
				this.LoadMetadata("https://analyticsdata.googleapis.com/v1alpha/", profileID, columns.g() == 0);
			}

			CriteriaTrace columnList = new CriteriaTrace();
			CriteriaTrace otherList = new CriteriaTrace();

			if( columns.g() > 0 )
			{
				// Dimension and metric columns go into separate lists, so the template's {2} holds
				// all dimensions ahead of the {3} metrics, whatever order fN yields them in.
				foreach( String id in ConnectionStringParser2.fN(columns) )
				{
					if( ((ColumnDefinition)columns.p(id)).Kind==GaQueryBuilder.ColumnKind.dimension )
					{
						// The third argument closes the quote on purpose: in ColumnTemplate,
						// other:dimension="{2}" becomes other:dimension="true"
						// other:dimensionfilter="true".
						columnList.sY(String.Format(
							ColumnTemplate,
							((ColumnDefinition)columns.p(id)).Name,
							((ColumnDefinition)columns.p(id)).DataType,
							"true\" other:dimensionfilter=\"true",
							(count < 7) ? "other:defaultdimension=\"true\"" : "",
							"DimensionAttribute",
							((ColumnDefinition)columns.p(id)).Label
							));
						count++;
					}
					else
					{
						otherList.sY(String.Format(
							ColumnTemplate,
							((ColumnDefinition)columns.p(id)).Name,
							((ColumnDefinition)columns.p(id)).DataType,
							"false",
							(other < 10) ? "other:defaultmetric=\"true\"" : "",
							"Measure",
							((ColumnDefinition)columns.p(id)).Label
							));
						other++;
					}
				}
			}

			try
			{
				// Slots filled: {0} escaped table name, {1} escaped description, {2} dimension
				// columns, {3} metric columns, {4} profile id. SchemaTemplate has no {4}, and
				// String.Format ignores the extra argument.
				OperationFileWriter.g( B,
					  String.Format(
						  schemaHeader,
						  EscapeValue(tableName, true),
						  EscapeValue(description, true),
						  columnList.ToString(),
						  otherList.ToString(), 
						  profileID
					  ),
					  schemaFile,
					  2,
					  false );

				// The success row (Success and SchemaFile) is pushed with mU only after the write
				// call has returned.
				B.ms().mR("*");
				B.Vx("Success", "True");
				B.Vx("SchemaFile", schemaFile);
				B.mU();
			}
			catch (ApiException ex)
			{
				// Only ApiException reports Success False and is rethrown as a localized message;
				// any other exception leaves without pushing a result row.
				B.Vx("Success", "False");
				B.mU();
				throw LocalizedMessages.CreateException("CreateSchemaException", "An error occurred when writing to the file: {0}", ex.Message);
			}
		}

        /// <summary>
        /// GA4 path: requests the property's metadata and reads the /json/metrics/ and
        /// /json/dimensions/ records through the reader. With loadPerm set it adds every entry as a
        /// new column; without it, it only retypes columns whose lowercased key matches the
        /// apiName.
        /// </summary>
        private void LoadMetadata( String url, String id, Boolean loadPerm)
        {
            String accessToken = cis.mP("oauthaccesstoken");
            if( ConnectionStringParser2.fS(accessToken) )
            {
              throw LocalizedMessages.CreateException("AnalyticsCoreException", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
            }

            String authStringValue = "Bearer " + accessToken;

            HttpRequestBuilder request = new HttpRequestBuilder(cis);
            request.Ec("application/json; charset=utf-8");
            // With id "123", the request path is the given base URL followed by
            // properties/123/metadata.
            request.af(String.Format("{0}{1}/metadata", url, "properties/"+id));
            request.Q("Authorization", authStringValue);
            HttpRequestSender sender = new HttpRequestSender(request);
            HttpExecutor executor = new HttpExecutor();

            ObjectList<String> keyValues = new ObjectList<String>();
            keyValues.Add("/json/metrics/");
            keyValues.Add("/json/dimensions/");
            reader = new JsonResponseReader(B);
            reader.K( (ResponseListener) this);
            reader.H(new JsonFieldMap(), keyValues, true );
            reader.h(executor.A(sender), "/json/metrics/");
            ObjectList<JsonRecord> entryNodeList = reader.g();

            ListEnumerator<JsonRecord> entries = entryNodeList.t();
            try
            {
                while( entries.MoveNext() )
                {
                    JsonRecord entry = entries.Current;
                    string apiName = entry.mP("apiName");
                    // An entry for which fS is true on its type field is taken as a dimension and
                    // keeps "String"; any other entry is a metric typed through MapDataType.
                    if(loadPerm)
                    {
                        string typeValue = "String";
                        GaQueryBuilder.ColumnKind type;
                        if( ConnectionStringParser2.fS(entry.mP("type")) )
                        {
                            type = GaQueryBuilder.ColumnKind.dimension;
                        }
                        else
                        {
                            type = GaQueryBuilder.ColumnKind.metric;
                            typeValue = MapDataType(entry.mP("type"));
                        }
                        // The three-argument constructor sets the label to apiName, so these
                        // generated columns get their internalname from their own API name.
                        columns.a(apiName.ToLower(), new ColumnDefinition(apiName, type, typeValue));
                    }
                    else if( ConnectionStringParser2.fS(apiName)==false && columns.ContainsKey(apiName.ToLower()) )
                        {
                            ((ColumnDefinition)columns.p(apiName.ToLower())).DataType = MapDataType(entry.mP("type"));
                        }
                }
            }
            finally
            {
                if( entries != null )
                {
                    ((IDisposable)entries).Dispose();
                }
            }
        }

  /// <summary>
  /// Legacy path: reads json/items and, for each id that passes the W check with "ga:", retypes a
  /// matching column unless its attributes_status is deprecated. It never adds columns.
  /// </summary>
  private void LoadLegacyMetadata( String url)
  {

    String accessToken = cis.mP("oauthaccesstoken");
    if( ConnectionStringParser2.fS(accessToken) )
    {
      throw LocalizedMessages.CreateException("AnalyticsCoreException", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
    }

    String authStringValue = "Bearer " + accessToken;

    HttpRequestBuilder request = new HttpRequestBuilder(cis);
    request.Ec("application/json; charset=utf-8");
    request.af(url);
    request.Q("Authorization", authStringValue);
    HttpRequestSender sender = new HttpRequestSender(request);
    HttpExecutor executor = new HttpExecutor();

    reader = new JsonResponseReader(B);
    reader.K( (ResponseListener) this);
    reader.h(executor.A(sender), "json/items");
    ObjectList<JsonRecord> entryNodeList = reader.g();

    ListEnumerator<JsonRecord> entries = entryNodeList.t();
    try
    {
      while( entries.MoveNext() )
      {
        JsonRecord entry = entries.Current;
        if(ConnectionStringParser2.fS(entry.mP("id")) == false && ConnectionStringParser2.W(entry.mP("id"), "ga:", true) )
        {
          // Substring(3) drops the first three characters, the length of the "ga:" prefix checked
          // above, so "ga:sessions" is looked up as "sessions".
          String apiNameStr = entry.mP("id").Substring(3);
          if(columns.ContainsKey(apiNameStr.ToLower()) && !ConnectionStringParser2.yi(entry.mP("attributes_status"), "deprecated") )
          {
            ((ColumnDefinition)columns.p(apiNameStr.ToLower())).DataType = MapDataType(entry.mP("attributes_dataType"));
          }
        }
      }
    }
    finally
    {
      if( entries != null )
      {
        ((IDisposable)entries).Dispose();
      }
    }
  }

  /// <summary>
  /// Text for which fS is true comes back unchanged. Other text goes through Nb twice and, when
  /// isApiScriptEscape is set, has backslashes and square brackets escaped.
  /// </summary>
  private String EscapeValue(String str, Boolean isApiScriptEscape)
  {
    String convertedStr;

    if( ConnectionStringParser2.fS(str) )
    {
      convertedStr = str;
    }
    else
    {
      str = ConnectionStringParser2.Nb(ConnectionStringParser2.Nb(str));
      if( isApiScriptEscape )
      {
        // Backslashes are doubled before the brackets are escaped, so the backslashes added for
        // brackets are not doubled again: a[b]\c becomes a\[b\]\\c.
        str = str.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
      }
      convertedStr = str;
    }
    return convertedStr;
  }

  /// <summary>
  /// CreateSchema calls this with index 0 for the column name and index 1 for the label. An entry
  /// that fails the RH check against "=" is used whole for both.
  /// </summary>
  private String GetNamePart(String type, int i)
  {
    String convertedtype;

    if( ConnectionStringParser2.RH(type, "=", true) )
    {
      convertedtype = ConnectionStringParser2.yc(type, "=")[i];
    }
    else
    {
      convertedtype = type;
    }

    return convertedtype;
  }

  // Convert between Google and ApiScript data types
  public static String MapDataType(String type)
  {
    // Any type none of the branches below matches passes through unchanged apart from the final
    // lowercasing.
    String convertedtype=type;

    if(ConnectionStringParser2.fS(type))
    {
      // An empty type maps to "String", which the ToLower at the end returns as "string"; the
      // constructor's own "String" default is not lowercased.
      convertedtype = "String";
    }
    else if(ConnectionStringParser2.yi(type, "CURRENCY"))
    {
      convertedtype = "decimal";
    }
    else if(ConnectionStringParser2.yi(type, "PERCENT"))
    {
      convertedtype = "decimal";
    }
    else if(ConnectionStringParser2.yi(type, "TIME"))
    {
      // A duration's value is a number of seconds ("123.45").
      convertedtype = "decimal";
    }
    else if(ConnectionStringParser2.yi(type, "TYPE_CURRENCY"))
    {
      convertedtype = "decimal";
    }
    else if(ConnectionStringParser2.yi(type, "TYPE_FLOAT"))
    {
      convertedtype = "decimal";
    }
    else if(ConnectionStringParser2.yi(type, "TYPE_INTEGER"))
    {
      convertedtype = "integer";
    }
    else if(ConnectionStringParser2.yi(type, "TYPE_SECONDS"))
    {
      convertedtype = "decimal";
    }
    // TYPE_MILLISECONDS and the other units (minutes, hours, standard, feet, miles, meters, kilometers) are numbers too.
    else if(ConnectionStringParser2.W(type, "TYPE_", true))
    {
      convertedtype = "decimal";
    }
    return  convertedtype.ToLower();
  }

  // ResponseListener implementation
  public void HandleError(IExecutionContext context)
  {
    JsonRecord request = context.ms();
    JsonRecord response = context.mx();
    ConnectionStringParser2.RQ(request, response, false);
  }

  public void OnRowsLoaded(ObjectList<JsonRecord> nodes)
  {

  }

  #region Variables

  // Generated schema skeleton.
  protected internal string SchemaTemplate =
    "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\r\n" +
    "  <api:info title=\"{0}\"    desc=\"{1}\" other:version=\"20\">\r\n" +
    "\r\n" +
    "    <!-- Column definitions -->\r\n" +
    "{2}{3}\r\n" +
    "    <attr  name=\"StartDate\"   xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Start date for fetching Analytics data. Either a date string or a relative date (for example, today, yesterday, or #daysAgo).\" other:internalcolumn=\"true\" other:internalname=\"StartDate\" />\r\n" +
    "    <attr  name=\"EndDate\"     xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"End date for fetching Analytics data. Either a date string or a relative date (for example, today, yesterday, or #daysAgo).\" other:internalcolumn=\"true\" other:internalname=\"EndDate\" />\r\n" +
    "    <attr  name=\"Dimensions\"  xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"A comma-separated list of dimensions to retrieve in addition to the columns defined in the schema. Set to empty string to retrieve no dimensions.\" other:internalcolumn=\"true\" other:internalname=\"Dimensions\" />\r\n" +
    "    <attr  name=\"Metrics\"     xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"A comma-separated list of metrics to retrieve in addition to the columns defined in the schema.\" other:internalcolumn=\"true\" other:internalname=\"Metrics\" />\r\n" +
    "    <attr  name=\"CohortTypes\" xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Available only when using the V4 API. A comma-separated list of cohort types. The default value is FIRST_VISIT_DATE\" other:internalcolumn=\"true\" other:internalname=\"CohortTypes\" />\r\n" +
    "    <attr  name=\"SamplesReadCounts\" xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Comma separated list of samples read counts when the response data is sampled.\" other:internalcolumn=\"true\" other:internalname=\"SamplesReadCounts\" />\r\n" +
    "    <attr  name=\"SamplingSpaceSizes\" xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Comma separated list of samples space sizes counts when the response data is sampled.\" other:internalcolumn=\"true\" other:internalname=\"SamplingSpaceSizes\" />\r\n" +
    "\r\n" +
    "    <!-- Psuedo-Column definitions -->\r\n" +
    "    <input name=\"Segments\"                               desc=\"Segments the data returned for your request.  Either a SegmentID or a custom segment.\" />\r\n" +
    "    <input name=\"Profile\"    defaultProfileValue         desc=\"The Profile ID or website URL to retrieve data from.\" />\r\n" +
    "  </api:info>\r\n" +
    "\r\n" +
    "  <!-- Important table information -->\r\n" +
    "  <api:set attr=\"service\" value=\"Reporting\" />\r\n" +
    "\r\n" +
    "  <api:script method=\"GET\">\r\n" +
    "    <api:set attr=\"operation\" value=\"googleanalyticsReportingList\" />\r\n" +
    "    <api:call op=\"googleanalyticsadoGetAnalyticsData\" output=\"out\" >\r\n" +
    "      <api:push item=\"out\"/>\r\n" +
    "    </api:call>\r\n" +
    "  </api:script>\r\n" +
    "\r\n" +
    "</api:script>";

        /// <summary>
        /// GA4 skeleton: adds the Property set filled from {4}, and its operation value is the
        /// defaultOperationValue token handled in CreateSchema.
        /// </summary>
        protected internal string PropertyTemplate =
    "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\r\n" +
    "  <api:info title=\"{0}\"    desc=\"{1}\" other:version=\"20\">\r\n" +
    "\r\n" +
    "    <!-- Column definitions -->\r\n" +
    "{2}{3}\r\n" +
    "    <attr  name=\"StartDate\"   xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Start date for fetching Analytics data. Either a date string or a relative date (for example, today, yesterday, or #daysAgo).\" other:internalcolumn=\"true\" other:internalname=\"StartDate\" />\r\n" +
    "    <attr  name=\"EndDate\"     xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"End date for fetching Analytics data. Either a date string or a relative date (for example, today, yesterday, or #daysAgo).\" other:internalcolumn=\"true\" other:internalname=\"EndDate\" />\r\n" +
    "    <attr  name=\"Dimensions\"  xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"A comma-separated list of dimensions to retrieve in addition to the columns defined in the schema. Set to empty string to retrieve no dimensions.\" other:internalcolumn=\"true\" other:internalname=\"Dimensions\" />\r\n" +
    "    <attr  name=\"Metrics\"     xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"A comma-separated list of metrics to retrieve in addition to the columns defined in the schema.\" other:internalcolumn=\"true\" other:internalname=\"Metrics\" />\r\n" +
    "    <attr  name=\"CohortTypes\" xs:type=\"string\"     readonly=\"true\"    required=\"false\"  desc=\"Available only when using the V4 API. A comma-separated list of cohort types. The default value is FIRST_VISIT_DATE\" other:internalcolumn=\"true\" other:internalname=\"CohortTypes\" />\r\n" +
    "\r\n" +
    "    <!-- Psuedo-Column definitions -->\r\n" +
    "  </api:info>\r\n" +
    "\r\n" +
    "  <!-- Important table information -->\r\n" +
    "  <api:set attr=\"service\" value=\"Reporting\" />\r\n" +
    "  <api:set attr=\"Property\" value=\"{4}\" />\r\n" +
    "\r\n" +
    "  <api:script method=\"GET\">\r\n" +
    "    <api:set attr=\"operation\" value=\"defaultOperationValue\" />\r\n" +
    "    <api:call op=\"googleanalyticsadoGetAnalyticsData\" output=\"out\" >\r\n" +
    "      <api:push item=\"out\"/>\r\n" +
    "    </api:call>\r\n" +
    "  </api:script>\r\n" +
    "\r\n" +
    "</api:script>";

        /// <summary>
        /// One attr line per column: {0} name, {1} xs:type, {2} dimension flag text, {3} optional
        /// default attribute, {4} DimensionAttribute or Measure, {5} label as internalname.
        /// </summary>
        protected internal string ColumnTemplate = 
    "    <attr  name=\"{0}\"  xs:type=\"{1}\"  readonly=\"true\"  required=\"false\" other:dimension=\"{2}\" {3} other:OLAPType=\"{4}\" other:internalname=\"{5}\"  />\r\n";

  #endregion

  #endregion

  /// <summary>
  /// One schema column: the name and label fill ColumnTemplate, Kind picks the dimension or metric
  /// list, and DataType can be overwritten later by the metadata loaders.
  /// </summary>
  internal sealed class ColumnDefinition
  {
    public ColumnDefinition( String apiNameValue, GaQueryBuilder.ColumnKind typeValue, String dataType )
    {
      Name = apiNameValue;
      Kind = typeValue;
      DataType = dataType;
      Label = apiNameValue;
    }
    public ColumnDefinition( String apiNameValue, GaQueryBuilder.ColumnKind typeValue, String dataType, String description )
    {
      Name = apiNameValue;
      Kind = typeValue;
      // An empty data type is stored as "String". CreateSchema always passes null here, so its
      // columns start as "String" unless metadata retypes them.
      DataType = ConnectionStringParser2.fS(dataType) ? "String" : dataType;
      Label = description;
    }
    public String Name;
    public GaQueryBuilder.ColumnKind Kind;
    public String DataType;
    public String Label;
  }

  /// <summary>
  /// Shared by CreateSchema and both loaders, keyed by lowercased names. It belongs to this
  /// instance, so a second CreateSchema on the same object adds to the entries left by the first.
  /// </summary>
  private JsonFieldMap columns = new JsonFieldMap();
    }

  /// <summary>
  /// Collects profile records through HandleResponse while bE runs, then picks ids from them in
  /// FindProfileIds.
  /// </summary>
  internal class ProfileResolver : IOperationCallback
    {
        private DefaultOptions profiles = new DefaultOptions();

        public string FindProfileIds( IExecutionContext browserEventContext, JsonRecord parameterNode, String profile )
        {
            string profileID = "";

            // Save out the old service and then setup the management service querying.
            string savedService = parameterNode.mP("service");
            // The request must run under the management service; the saved value is put back right
            // after bE so later requests on the same parameterNode keep their original service.
            parameterNode.Em("service", "management");

            browserEventContext.bE( new ProfilesRequest(), parameterNode, this);
            
            /* restore the service so request can continue properly */
            parameterNode.Em("service", savedService);

            if(profiles.Q() > 0)
            {
                // With a profile given, the first record whose websiteurl passes WildcardMatcher.M
                // against *profile* wins. If none does, the empty id is returned.
                if(ConnectionStringParser2.fS(profile) == false)
                {
                     //must be website url pattern
                    for( int i=0; i < profiles.Q(); i++ )
                    {
                        RecordValues nProfile = (RecordValues)profiles.K(i);
                        String nProfileWebsite = nProfile.g("websiteurl") > 0 ? nProfile.W("websiteurl") : "";
                        
                        if(WildcardMatcher.M(nProfileWebsite, "*"+profile+"*" ) )
                        {
                            profileID = nProfile.W("id");
                            break;
                        }
                    }
                }
                else
                {
                    // With no profile, all ids are joined. A comma goes before each id once
                    // profileID is longer than one character, so ids 111 and 222 give "111,222".
                    for( int i=0; i < profiles.Q(); i++ )
                    {
                        if( profileID.Length > 1 )
                        {
                            profileID += ",";
                        }
                        profileID += ((RecordValues)profiles.K(i)).W("id");
                    }
                }
            }
            else
            {
                if(ConnectionStringParser2.fS(profile))
                {
                    throw new ApiException("Google Analytics Error","No profiles found.");
                }
                else
                {
                    throw LocalizedMessages.CreateException("Google Analytics Error","No profiles found for specified profile '{0}'", profile);
                }
            }

            // Cleared so the next FindProfileIds call on this resolver starts with no records from
            // this one.
            profiles.Clear();

            return profileID;
        }


        public void HandleResponse(JsonRecord profileNode)
        {
            // Called for each profile record that bE returns; the record is cast through object to
            // NamedValueRecord, and its p() values are stored for FindProfileIds.
            RecordValues newProfile = ((NamedValueRecord)(object) profileNode).p();
            profiles.Add(newProfile);
        }
    }
}
