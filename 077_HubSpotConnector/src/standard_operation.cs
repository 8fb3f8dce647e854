/*
 * Turns SQL DELETE statements and a few named operations for the HubSpot connector into HTTP
 * requests, driven by values placed in a shared request row. QueryCommandBase holds per-call state
 * in two stages: Initialize reads the request row, connection and parser from the ActionContext
 * and resolves the table name, then PrepareRequest builds a CrmRequestBuilder from the parsed
 * statement. Its helpers turn statement column values or filter criteria into JSON bodies,
 * converting date columns to milliseconds, CSV columns to bracketed arrays and option values
 * through their label pairs. DeleteCommand maps the table name to an endpoint, writes url,
 * requesttype and repeatelement into the request row, runs a PagedQueryExecutor and emits the rows
 * it collects. DeleteFileCommand deletes one file after a lookup in Files, and
 * OperationDispatchCommand hands a named operation to its handler.
 */
namespace HubSpotConnector {
  using System;
  using System.IO;
  using System.Linq;
  using System.Data;
  using System.Data.Common;
  using System.Collections.Generic;
  using EvdeFen.Sql;
  using StatementType = EvdeFen.Sql.StatementType;

  /// <summary>
  /// Base for the command handlers below; Initialize must run before PrepareRequest or the helpers,
  /// since they read Connection, TableName, Parser, Statement and TableMetadata set by those two
  /// steps.
  /// </summary>
  internal class QueryCommandBase {
    protected internal SqlParser Parser;
    protected internal String TableName;
    protected internal TableInfo TableInfo;
    protected internal PropertyGroup TableMetadata;
    protected internal SqlStatement Statement;
    protected internal StatementType StatementType;
    protected internal String RequestType;
    protected internal String EndpointPath;
    protected internal CrmRequestBuilder RequestBuilder;
    /// <summary>
    /// Context is stored before anything else so later steps and subclasses reach the same
    /// ActionContext; the connection and parser come from the context entries "connection" and
    /// "query".
    /// </summary>
    protected internal void Initialize(ActionContext context) {
      Context = context;
      this.Request = context.WK();
      Connection = (DataConnection)(context.OU("connection"));
      StringHelper.qC(context.WE(), this.Request, false);
      StringHelper.B(this.Request, HubSpotEndpoints.ErrorMessagePaths, HubSpotEndpoints.ErrorTypePaths, HubSpotEndpoints.ErrorTypeOnlyPaths, HubSpotEndpoints.RateLimitErrorTypes, "EQUALS");
      Parser = (SqlParser)(context.OU("query"));
      // When there is no parser or no parsed statement, the table name falls back to the
      // "tablename" entry of the request row.
      TableName = ((Parser == null) || (Parser.GetStatement() == null)) ? (this.Request.Oc("tablename")) : (Parser.GetStatement().GetTableName());
      // TableInfo is looked up only for a known table that is not a stored procedure call, so it
      // stays null otherwise.
      if ((TableName != null) && !((Parser != null) && Parser.IsStoredProcedure()))
      {
          TableInfo = ColumnLookup.C(context, TableName, true);
      }
      ConnectionHelper.B(Connection, this.Request);
    }

    /// <summary>
    /// Dereferences Parser and Connection, so it needs Initialize first and a non-null parser; the
    /// reference timestamp comes from the AttributeBuilderCurrentTimestamp property with 0 as
    /// fallback, and the column metadata for TableName is kept in TableMetadata for the body
    /// builders.
    /// </summary>
    protected internal void PrepareRequest() {

      RequestBuilder = new CrmRequestBuilder();
      RequestBuilder.SetReferenceTimestamp(StringHelper.ox(Connection.GetConnectionProperty("AttributeBuilderCurrentTimestamp"), 0L));
      TableMetadata = ColumnLookup.H(Connection, TableName);
      RequestBuilder.SetMapper(TableMetadata);
      Statement = Parser.GetStatement();
      RequestBuilder.SetStatement(Statement);
      StatementType = Parser.GetStatementType();
      RequestBuilder.SetStatementKind(StatementType);
    }

    /// <summary>
    /// Guard called at the start of Run by the commands that need a token; it throws an
    /// OAUTH-sourced error with code 196611 when the oauthaccesstoken connection property passes
    /// the StringHelper.Qj check.
    /// </summary>
    public void RequireOAuth() {
      if (StringHelper.Qj(Connection.GetConnectionProperty("oauthaccesstoken"))) {
        throw ErrorHelper.t(ErrorFactory3.CreateErrorBuilder("All queries against HubSpot must be authenticated. Please consult the help for information on how to authenticate to HubSpot.").WithCode(196611).WithSource(ErrorSource.OAUTH).Build());
      }
    }

    /// <summary>
    /// Returns the value of the first statement column whose name matches columnName under
    /// StringHelper.oE, read from reference.C after ColumnLookup.L fills a fresh ColumnReference;
    /// returns "" when no column matches.
    /// </summary>
    public String GetColumnValue(String columnName) {
      foreach(EvdeFen.Sql.SqlColumn column in Statement.GetColumns()) {
        if (StringHelper.oE(column.GetColumnName(), columnName)) {
          ColumnReference reference = new ColumnReference();
          ColumnLookup.L((SqlValueExpression)column.GetValueExpr(), (ComparisonSide)reference);
          return reference.C;
        }
      }

      return "";
    }

    /// <summary>
    /// Returns null when the value is "0" or fails either StringHelper check; otherwise a number
    /// below 10000000000 is multiplied by 1000, so 1600000000 gives "1600000000000" while
    /// 1600000000000 comes back unchanged.
    /// </summary>
    protected internal string ToUnixMillis(String value) {
      String result = null;

      if (!StringHelper.Qj(value) && StringHelper.jd(value) && (!value.Equals("0"))) {
        long millis = Int64.Parse(value);

        if (millis < 10000000000L) {
          millis = (long)(millis) * (long)(1000);
        }

        result = "" + (millis);
      }

      return result;
    }

    /// <summary>
    /// Builds a JSON object text: an outer brace pair (left off for "tickets"), an optional
    /// "associations" block for Deals, then the "properties" array from BuildProperties with its
    /// header.
    /// </summary>
    protected internal string BuildAssociations(String objectType, String nameField, String valueField) {
      JoinBuilder builder = new JoinBuilder();
      ConnectionProperties values = GetColumnValues(Statement.GetColumns());
      var association = "";

      if (!StringHelper.oE(objectType, "tickets")) {
        builder.Tf("{\r\n  ");
      }

      // The associations block is written only for Deals and only when at least one of the three
      // associated-id columns is present, so no empty block appears.
      if (TextHelper.r(objectType, "Deals") && (values.ContainsKey("associatedvids") || values.ContainsKey("associatedcompanyids") || values.ContainsKey("associateddealids"))) {
        // hasPrevious puts a comma before the second and third members; the members keep the fixed
        // order associatedVids, associatedCompanyIds, associatedDealIds.
        bool hasPrevious = false;

        builder.Tf("\"associations\": {");

        if (values.ContainsKey("associatedvids")) {
          hasPrevious = true;

          // A column value of "1,2" becomes the member value [1,2]; a value that passes
          // StringHelper.Qj becomes the JSON literal null.
          association = StringHelper.Qj(((String)(values.k((object)"associatedvids")))) ? ("null") : (("") + ("[") + (((String)(values.k((object)"associatedvids")))) + ("]"));

          builder.Tf("\r\n    \"" + "associatedVids" + "\": " + (association));
        }

        if (values.ContainsKey("associatedcompanyids")) {
          if (hasPrevious) {
            builder.Tf(",");
          }

          hasPrevious = true;

          association = StringHelper.Qj(((String)(values.k((object)"associatedcompanyids")))) ? ("null") : (("") + ("[") + (((String)(values.k((object)"associatedcompanyids")))) + ("]"));

          builder.Tf("\r\n    \"" + "associatedCompanyIds" + "\": " + (association));
        }

        if (values.ContainsKey("associateddealids")) {
          if(hasPrevious) {
            builder.Tf(",");
          }

          association = StringHelper.Qj(((String)(values.k((object)"associateddealids")))) ? ("null") : (("") + ("[") + (((String)(values.k((object)"associateddealids")))) + ("]"));

          builder.Tf("\r\n    \"" + "associatedDealIds" + "\": " + (association));
        }

        builder.Tf("\r\n  },\r\n");
      }

      builder.Tf(BuildProperties(objectType, nameField, valueField, true));

      if (!StringHelper.oE(objectType, "tickets")) {
        builder.Tf("\r\n" + ("}"));
      }

      return builder.ToString();
    }

    /// <summary>
    /// Writes a JSON array with one object per writable column, holding the column's selectname
    /// under nameField and its formatted value under valueField; includeHeader adds the
    /// "properties" key except for tickets.
    /// </summary>
    protected internal string BuildProperties(String objectType, String nameField, String valueField, bool includeHeader) {
      
      var builder = new JoinBuilder();

      if (includeHeader && !StringHelper.oE(objectType, "tickets")) {
        builder.Tf(("  \"properties\":"));
      }

      builder.Tf(" [\r\n");

      var values = GetColumnValues(Statement.GetColumns());

      // The "additional email addresses" column is dropped before the loop, so it never enters the
      // array.
      values.Remove("additional email addresses");

      var keys = values.k();

      while (keys.SU()) {
        var key = (String)(keys.Sf());
        var column = TableMetadata.t(key);
        var selectName = column.GetExtraInfo("other:selectname");
        var dataType = column.GetDataType();
        var value = (String)(values.k((object)key));
        // Read-only columns are skipped in every statement type; a value that passes
        // StringHelper.Qj is skipped except in UPDATE, where it is kept.
        if (((StringHelper.Qj(value)) && (StatementType != StatementType.UPDATE)) || (column.GetIsReadonly())) {
          continue;
        }
        // Columns without an other:selectname have no name to write, so they are left out.
        if (StringHelper.Qj(selectName)) {
          continue;
        }

        var isAggregate = StringHelper.ob(column.GetExtraInfo("other:isaggregate"), false);
        var isCsv = StringHelper.ob(column.GetExtraInfo("other:iscsv"), false);
        // Aggregate and CSV columns share the "aggregate" type name; other columns use the name
        // derived from their data type, which ColumnLookup.z maps to the field type used below.
        var typeName = ((isAggregate) || (isCsv)) ? ("aggregate") : (IdentifierEscaper.i(dataType));
        int fieldType = ColumnLookup.z(typeName, JsonFieldTypes<RequestMethod>.r);

        value = FormatValue(value, dataType, isAggregate, isCsv);

        // Option columns go through ResolveOptionLabel with toValue false, mapping the first part
        // of a matching pair to the second.
        if (!StringHelper.Qj(column.GetExtraInfo("other:optionvalues"))) {
          value = ResolveOptionLabel(value, column, false);
        }

        // Fields of type JsonFieldTypes.K that are not aggregate have their value passed through
        // StringHelper.Qg before writing.
        if((fieldType == JsonFieldTypes<RequestMethod>.K) && (!isAggregate)) {
          value = StringHelper.Qg(value);
        }

        // Each finished entry ends with "    }", while the text before the first entry ends with "
        // [\r\n", so the comma goes between entries and not before the first.
        if ((builder.r() > 0) && (builder.A("}") == (builder.r() - 1))) {
          builder.Tf(",\r\n");
        }

        builder.Tf(("    ") + ("{") + ("\r\n"));
        builder.Tf(("      ") + ("\"") + (nameField) + ("\"") + (": ") + (StringHelper.Qg(selectName)) + (",") + ("\r\n"));
        // An empty value is written as two quote characters so the member still has a JSON value.
        builder.Tf(("      ") + ("\"") + (valueField) + ("\"") + (": ") + ((value.Equals(("")))?(("\"") +("\"")):(value)) + ("\r\n"));
        builder.Tf(("    ") + ("}"));
      }

      builder.Tf("\r\n" + ("  ]"));

      return builder.ToString();
    }

    /// <summary>
    /// Maps each column name, lowercased, to its value with "" as fallback; the lowercase keys are
    /// what the rest of this class looks up, such as "associatedvids".
    /// </summary>
    protected internal ConnectionProperties GetColumnValues(SqlCollection<SqlColumn> columns) {
      var values = new ConnectionProperties();
      using (var enumerator = columns.GetEnumerator())
      {
        // One ColumnReference is shared across columns; its C is read straight after each
        // ColumnLookup.L call, before the next column is processed.
        ColumnReference reference = new ColumnReference();
        while (enumerator.MoveNext()) {
          SqlColumn column = enumerator.Current;
          ColumnLookup.L((SqlValueExpression)column.GetValueExpr(), (ComparisonSide)reference);
          values.o(column.GetColumnName().ToLower(), StringHelper.ov(reference.C, ""));
        }
        return values;
      }
    }

    /// <summary>
    /// Maps a value through the other:optionvalues pairs of the column when the UseDropdownLabels
    /// request entry (default true) allows it; otherwise, or without a match, the value is returned
    /// unchanged.
    /// </summary>
    public String ResolveOptionLabel(String value, ColumnInfo column, bool toValue) {
      bool useLabels = StringHelper.ob(this.Request.Oc("UseDropdownLabels"), true);

      if (useLabels) {
        String optionValues = column.GetExtraInfo("other:optionvalues");

        // The substring test only skips the loop when the value cannot appear; each candidate is
        // still compared exactly below.
        if (optionValues.Contains(value)) {
          String[] options = StringHelper.ml(optionValues, ",");

          foreach (string option in options) {
            String[] parts = StringHelper.ml(option, ":");

            // Only options that split into exactly two parts are used, and the first match wins;
            // with parts "2" and "Closed", value "2" gives "Closed" when toValue is false, and
            // value "Closed" gives "2" when it is true.
            if (parts.Length == 2) {
              if (toValue) {
                if (parts[1].Equals(value)) {
                  String result = parts[0];
                  return result;
                }
              }
              else {
                if (parts[0].Equals(value)) {
                  String result = parts[1];
                  return result;
                }
              }
            }
          }
        }
      }

      return value;
    }

    protected internal String BuildPostData() {
      String body = BuildBody(new RequestClient());
      return body;
    }

    /// <summary>
    /// For DELETE the fields come from the filter criteria of RequestBuilder, which DeleteCommand
    /// reads only after Dispatch; for other statements they come from the column values; every key
    /// is resolved against TableMetadata and passed to AppendField.
    /// </summary>
    protected internal String BuildBody(RequestClient json) {
      if ((StatementType == StatementType.DELETE)) {
        LookupDictionary<String, FilterEntry> criteria = ((QueryTranslator)(RequestBuilder)).GetCriteria();
        var keys = criteria.C();
        while (keys.SU()) {
          String key = (String)keys.Sf();
          AppendField(json, TableMetadata.t(key), criteria.C(key).GetValue());
        }
      }
      else {
        var values = GetColumnValues(Statement.GetColumns());
        var keys = values.k();
        while (keys.SU()) {
          String key = (String)(keys.Sf());
          AppendField(json, TableMetadata.t(key), (String)(values.k((object)key)));
        }
      }

      return json.ToString();
    }

    
    /// <summary>
    /// Treats ":" and "-" like "_" and joins the pieces with each first letter capitalised, so
    /// pieces "first" and "name" give "FirstName"; a name whose first underscore is at index 0, or
    /// that has none, is returned after the replacements only.
    /// </summary>
    protected internal String ToCamelCase(String name) {
        String result = name.Replace(":", "_");
        result = result.Replace("-", "_");

        if (result.IndexOf("_") > 0) {
          string[] parts = StringHelper.ml(result, "_");
          result = "";
          for (int index = 0; index < parts.Length; index++) {
            if (!StringHelper.Qj(parts[index])) {
              result = result + parts[index].Substring(0, 1).ToUpper() + parts[index].Substring(1);
            }
          }
        }

        return result;
    }

    /// <summary>
    /// For date-times longer than 23 characters with a '-' or '+' at index 23, only the first 23
    /// characters are kept, so "2020-01-01T10:00:00.000+02:00" is parsed as
    /// "2020-01-01T10:00:00.000".
    /// </summary>
    public static long ParseTimestamp(String value, bool isDateTime) {
      if ((isDateTime) && (value.Length > 23) && (value[(int)23] == ('-') || value[(int)23] == ('+'))) {
        value = TextHelper.q(value, 0, 23);
      }
      DateValue date = DateValue.p(value, isDateTime, true);
      long millis = date.vU();
      return millis;
    }
    /// <summary>
    /// Applies the same skip rules as BuildProperties, then writes the formatted value into the
    /// request JSON at "/json" plus the column's other:relativexpath, so a path "/x" gives
    /// "/json/x", using the field type from the column's type name.
    /// </summary>
    protected internal void AppendField(RequestClient json, ColumnInfo column, String value) {
      int dataType = column.GetDataType();
      if (column.GetIsReadonly() || (StringHelper.Qj(value) && (StatementType != StatementType.UPDATE))) {
        return;
      }
      String relativePath = column.GetExtraInfo("other:relativexpath");
      bool isAggregate = StringHelper.ob(column.GetExtraInfo("other:isaggregate"), false);
      bool isCsv = StringHelper.ob(column.GetExtraInfo("other:iscsv"), false);
      String typeName = ((isAggregate) || (isCsv)) ? ("aggregate") : (IdentifierEscaper.i(dataType));
      int fieldType = ColumnLookup.z(typeName, JsonFieldTypes<RequestMethod>.r);
      value = FormatValue(value, dataType, isAggregate, isCsv);

      // A value that passes StringHelper.Qj after formatting is replaced by "" before being
      // written.
      if (StringHelper.Qj(value)) {
        value = "";
      }

      json.C(("/json") + (relativePath), value, fieldType);
    }

    protected internal String FormatValue(String value, int dataType, bool isAggregate, bool isCsv) {
      // Aggregate columns (already JSON) and empty values go out unchanged; only non-aggregate
      // columns with a value reach the conversions below.
      if ((isAggregate) || StringHelper.Qj(value)) {
        return value;
      }

      // The CSV test comes before the data-type tests, so a CSV column is bracketed ("a,b" becomes
      // "[a,b]") whatever its data type; type 6 is parsed with isDateTime false, type 5 with true,
      // and all other types go through ColumnLookup.L with "word".
      if ((!StringHelper.Qj(value) && isCsv)) {
        value = "[" + value + "]";
      } else if (dataType == 6) {
        value = ("" + (ParseTimestamp(value, false)));
      } else if (dataType == 5) {
        value = ("" + (ParseTimestamp(value, true)));
      } else {
        value = ColumnLookup.L(value, dataType, "word");
      }

      return value;
    }

    /// <summary>
    /// Filled through AddRow by the handler that runs the request; Context, Request and Connection
    /// stay null until Initialize runs.
    /// </summary>
    protected internal RowCollection<ResultRow> Rows = new RowCollection<ResultRow>();
    protected internal ActionContext Context = null;
    protected internal ResultRow Request = null;
    protected internal DataConnection Connection = null;
  }

  /// <summary>
  /// Handles DELETE: picks the endpoint by table name, builds the URL from the WHERE criteria and
  /// returns the affected-row count plus any rows the executor passes back.
  /// </summary>
  internal class DeleteCommand : QueryCommandBase, IRequestHandler, IDefinitionReader {
    public void Run(ActionContext context) {
      Initialize(context);
      RequireOAuth();
      // PrepareRequest must follow Initialize, and Dispatch must run before GetCriteria is read
      // below and before BuildPostData uses the criteria.
      PrepareRequest();

      ((QueryTranslator)(RequestBuilder)).SetAlias(TableName);
      RequestBuilder.Dispatch();

      LookupDictionary<String, FilterEntry> criteria = ((QueryTranslator)(RequestBuilder)).GetCriteria();

      // DELETE is the default verb; the EmailSubscriptions, batch Products and LineItems, and
      // CRMAssociations branches replace it with PUT or POST.
      RequestType = ("DELETE");
      HubSpotEndpoints.EndpointKind endpointKind;

      if ((TextHelper.r(TableName, "Companies"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteCompany;
        // Each path ends in a brace placeholder such as {companyid}; the path and the criteria are
        // later passed together to QueryTranslator.BuildQueryString.
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{companyid}");
      }
      else if ((TextHelper.r(TableName, "Contacts"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteContact;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{vid}");
      }
      else if ((TextHelper.r(TableName, "Tickets"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteTicket;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{id}");
      }
      else if ((TextHelper.r(TableName, "DealAssociations"))) {
        // DealAssociations needs an AssociatedId criterion, passed as a parameter named "id"
        // through the paramnames# and paramvalues# entries; without it a SQL failure error is
        // thrown.
        if (criteria.ContainsKey("associatedid")) {
          String associatedId = criteria.C("associatedid").GetValue();

          endpointKind = HubSpotEndpoints.EndpointKind.DeleteDealAssociation;

          EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind);
          this.Request.KK("paramnames#", "id");
          this.Request.KK("paramvalues#", associatedId);
        }
        else {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "AssociatedId");
        }
      }
      else if ((TextHelper.r(TableName, "Deals"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteDeal;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{dealid}");
      }
      else if ((TextHelper.r(TableName, "CompanyProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteCompanyProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "CompanyPropertyGroups"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteCompanyPropertyGroup;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "ContactProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteContactProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "ContactPropertyGroups"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteContactPropertyGroup;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "TicketProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteTicketProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "TicketPropertyGroups"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteTicketPropertyGroup;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/named/{name}");
      }
      else if ((TextHelper.r(TableName, "DealProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteDealProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "DealPropertyGroups"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteDealPropertyGroup;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((TextHelper.r(TableName, "Engagements"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteEngagement;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{id}");
      }
      else if ((TextHelper.r(TableName, "Forms"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteForm;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{guid}");
      }
      else if ((TextHelper.r(TableName, "Settings"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteSetting;
        // Settings pass the name as a query-string parameter, with a trailing "&" after it.
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("?name={name}") + ("&");
      }
      else if ((TextHelper.r(TableName, "SocialMediaMessages"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteSocialMediaMessage;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{messageguid}");
      }
      else if ((TextHelper.r(TableName, "Workflows"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteWorkflow;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{id}");
      }
      else if ((TextHelper.r(TableName, "EmailSubscriptions"))) {
        // Deleting a subscription is sent as a PUT that sets the given subscription id to
        // subscribed false with optState OPT_OUT; a missing SubscriptionId throws.
        if (criteria.ContainsKey("subscriptionid")) {
          endpointKind = HubSpotEndpoints.EndpointKind.UnsubscribeEmail;
          EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{email}");
          this.Request.KK("postdata", ("{") + ("\r\n") + ("  ") + ("\"") + ("subscriptionStatuses") + ("\"") + (":") + ("[") + ("\r\n") + ("    ") + ("{") + ("\r\n") + ("      ") + ("\"") + ("id") + ("\"") + (": ") + (StringHelper.Qg(criteria.C("subscriptionid").GetValue())) + (",") + ("\r\n") + ("      ") + ("\"") + ("subscribed") + ("\"") + (": ") + ("false") + (",") + ("\r\n") + ("      ") + ("\"") + ("optState") + ("\"") + (": ") + ("\"") + ("OPT_OUT") + ("\"") + ("\r\n") + ("    ") + ("}") + ("\r\n") + ("  ") + ("]") + ("\r\n") + ("}"));
          RequestType = ("PUT");
        }
        else {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "SubscriptionId");
        }
      }
      else if ((TextHelper.r(TableName, "Products"))) {
        if (criteria.ContainsKey("id")) {
          FilterEntry idFilter;
          idFilter = criteria.C("id");
          // An EQUAL id filter targets the single-item endpoint; any other operator uses the batch
          // endpoint with a POST body placing the filter value inside the "ids" array.
          if ((idFilter.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL)) {
            endpointKind = HubSpotEndpoints.EndpointKind.DeleteProduct;
            EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("{id}}");
          }
          else {
            endpointKind = HubSpotEndpoints.EndpointKind.BatchDeleteProducts;
            EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind);
            this.Request.KK("postdata", ("{") + ("\r\n") + ("  ") + ("\"") + ("ids") + ("\"") + (":") + ("[") + ("\r\n") + (" ") + (idFilter.GetValue()) + ("\r\n") + ("]") + ("\r\n") + ("}"));
            RequestType = ("POST");
          }
        }
        else {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "Id");
        }
      }
      else if ((TextHelper.r(TableName, "LineItems"))) {
        if (criteria.ContainsKey("id")) {
          FilterEntry idFilter;
          idFilter = criteria.C("id");
          if ((idFilter.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL)) {
            endpointKind = HubSpotEndpoints.EndpointKind.DeleteLineItem;
            EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("{id}}");
          }
          else {
            endpointKind = HubSpotEndpoints.EndpointKind.BatchDeleteLineItems;
            EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind);
            this.Request.KK("postdata", ("{") + ("\r\n") + ("  ") + ("\"") + ("ids") + ("\"") + (":") + ("[") + ("\r\n") + (" ") + (idFilter.GetValue()) + ("\r\n") + ("]") + ("\r\n") + ("}"));
            RequestType = ("POST");
          }
        }
        else {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "Id");
        }
      }
      else if ((TextHelper.r(TableName, "CRMAssociations"))) {
        // The four criteria are checked in a fixed order, so the error names the first one
        // missing; the PUT body comes from BuildPostData, which for DELETE writes each criterion
        // at its column's relative path.
        if (!criteria.ContainsKey("fromobjectid")) {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "FromObjectId");
        }
        if (!criteria.ContainsKey("toobjectid")) {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "ToObjectId");
        }
        if (!criteria.ContainsKey("category")) {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "Category");
        }
        if (!criteria.ContainsKey("definitionid")) {
          throw ErrorFactory3.CreateSqlFailureError("Please specify a value for {0}.", "DefinitionId");
        }
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteCrmAssociations;
        RequestType = ("PUT");
        this.Request.KK("postdata", BuildPostData());
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind);
      }
      else if ((TextHelper.r(TableName, "MarketingEmails"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteMarketingEmail;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{id}");
      }
      else if ((StringHelper.oE(TableName, "LineItemProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteLineItemProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else if ((StringHelper.oE(TableName, "ProductProperties"))) {
        endpointKind = HubSpotEndpoints.EndpointKind.DeleteProductProperty;
        EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointKind) + ("/{name}");
      }
      else {
        // Any table not listed above aborts with an error naming the operation and the table.
        throw ErrorFactory3.CreateSqlAbortError("{0} operation is not supported for table {1}.", "Delete", TableName);
      }

      // The JSON root path for the endpoint kind becomes the repeatelement entry, alongside the
      // built url and the chosen verb.
      var rootPath = HubSpotEndpoints.GetJsonRootPath(endpointKind);
      this.Request.KK("url", QueryTranslator.BuildQueryString(criteria, new string[] { EndpointPath }, true));
      this.Request.KK("requesttype", RequestType);
      this.Request.KK("repeatelement", rootPath);

      // Passes this command as the handler, whose AddRow appends to Rows for the output loop
      // below.
      context.fZ(new PagedQueryExecutor(), this.Request, this);

      // The affected-row count is always reported as "1", in a row of its own ahead of the
      // collected rows.
      Context.WM().KK("@affectedrows", "1");
      Context.WI();

      // Each collected row is copied out by column name, taking each name's entry at index 0.
      foreach(ResultRow row in Rows) {
        String[] names = row.WS();
        for (int index = 0; index < names.Length; ++index) {
          Context.RJ(names[index], row.KR(names[index], 0));
        }
        Context.WI();
      }
    }
    public String GetTargetName() {
      return "";
    }

    public void AddRow(ResultRow row) {
      Rows.Add(row);
    }
  }

  /// <summary>
  /// Deletes one file by id: it first queries Files for that id, then sends a POST to the
  /// full-delete endpoint with the token parameter as a Bearer credential, and returns one Success,
  /// ErrorCode, ErrorMessage row.
  /// </summary>
  internal class DeleteFileCommand : QueryCommandBase, IRequestHandler {
    public void Run(ActionContext context) {
      Initialize(context);
      RequireOAuth();
      var success = ""; //Success
      var errorCode = ""; //ErrorCode
      var errorMessage = ""; //ErrorMessage
      var fileId = context.Dl("fileId");

      if (StringHelper.Qj(fileId)) {
        throw ErrorFactory3.CreateSqlError("FileId is required to delete a file.");
      }

      // Single quotes in the id are doubled before it goes into the SQL literal.
      ResultRow[] files = QueryExecutor.q("Select * from Files where ID='" + fileId.Replace("'", "''") + "'", Connection);

      if (files.Length > 0) {
        var token = context.Dl("token");
        EndpointPath = ("https://api.hubapi.com/filemanager/api/v2/files/");
        HttpRequestBuilder builder = new HttpRequestBuilder(Request, Connection.GetLogger());
        builder.IJ(EndpointPath + fileId + "/full-delete");
        builder.OF("Bearer " + token);
        builder.Ou("application/json");
        HttpRequestRunner runner = new HttpRequestRunner(builder);

        // Success is set before the call so that only a caught failure with another status turns
        // it to "false".
        success = "true";
        try {
          runner.X("POST");
        }
        catch (Exception ex) {
          int status = runner.m();
          // Statuses 401, 403 and 500 are rethrown through ErrorHelper.Y; any other failure is
          // reported in the row with the status as the error code and the exception's message.
          if (!(status == 401 || status == 403 || status == 500))
          {
            success = "false";
            errorCode = StringHelper.jm(status);
            errorMessage = StringHelper.kP(ex);
          }
          else {
            throw ErrorHelper.Y(ex);
          }
        }
        finally {
          runner.s();
        }
      }
      else {
        // A file absent from the Files query is reported as a 404 row without any HTTP call.
        success = "false";
        errorMessage = "File Not Found.";
        errorCode = "404";
      }

        context.RJ(("Success"), success);
        context.RJ(("ErrorCode"), errorCode);
        context.RJ(("ErrorMessage"), errorMessage);
        context.WI();
    }
    public String GetTargetName() {
      return null;
    }
  }

  /// <summary>
  /// Routes a named operation to its handler through context.RW with the same request row;
  /// InsertEngagement, UpdateWorkflowContacts and DeleteFile are the recognised names, and any
  /// other name does nothing.
  /// </summary>
  internal class OperationDispatchCommand : QueryCommandBase, IRequestHandler
  {
    public String GetTargetName() {
      return null;
    }

    public void Run(ActionContext context) {
      Initialize(context);

      String operationName = context.Dl("operationName");
      // The constraintTypes parameter and operation name are handed to the connection before the
      // handler is chosen.
      Connection.s(context.Dl("constraintTypes"), operationName);

      if ((StringHelper.oE(operationName, "InsertEngagement"))) {
        context.RW(new EngagementInserter(), this.Request);
      }
      else if ((StringHelper.oE(operationName, "UpdateWorkflowContacts"))) {
        context.RW(new WorkflowEnrollmentCommand(), this.Request);
      }
      else if ((StringHelper.oE(operationName, "DeleteFile"))) {
        context.RW(new DeleteFileCommand(), this.Request);
      }
    }
  }
}
