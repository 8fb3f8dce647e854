/*
 * Carries out an UPDATE against HubSpot. After the statement is parsed, the table name picks the
 * endpoint kind, the key column read from the WHERE criteria, the HTTP verb and the request body.
 * RunUpdate then sends everything through PagedQueryExecutor. Contacts have an extra path: a new
 * value for Additional Email Addresses is compared with the stored list, read back by a SELECT,
 * and turned into one DELETE for each removed address and one PUT for each added one. The fields
 * ids, postData, EndpointPath, RequestType and repeatElement carry state into RunUpdate, so they
 * must be set before each call.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector {
	internal class UpdateRecordCommand : QueryCommandBase, IRequestHandler, IDefinitionReader {
		/// <summary>
		/// Key value taken from the WHERE criteria (name, vid, companyid, id, guid or email,
		/// depending on the table); GetOldEmailAddresses also reads it.
		/// </summary>
		private string ids;

		public void Execute(ActionContext context) {
		Initialize(context);
		RequireOAuth();
		PrepareRequest();
		((QueryTranslator)RequestBuilder).SetAlias(TableName);
		// Dispatch runs before any branch calls GetCriteria(), which is where every key value
		// below is read from.
		RequestBuilder.Dispatch();

		HubSpotEndpoints.EndpointKind endpointProperty = HubSpotEndpoints.EndpointKind.None;
		// POST is only the default; most branches override it, while Forms keeps it.
		RequestType = "POST";

		// Property-definition tables such as ContactProperties are matched case-insensitively
		// against the standard list; GetUpdateEndpoint maps the name to an endpoint, and the
		// property name goes into the path for a PATCH.
		if (StringHelper.ValueEquals(HubSpotBatchConnector.StandardPropertyNames, TableName, true)) {
			endpointProperty = GetUpdateEndpoint(TableName);
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "Name should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PATCH";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Contacts")) {
			// When the statement sets only Additional Email Addresses, this call sends the email
			// requests itself and leaves the flag true, so Execute returns here. When other
			// columns are set too, the flag is cleared and the profile update below also runs.
			SaveEmailAddressRecords();
			if (isAdditionalAddressEndpoint) {
				return;
			}
			RequestType = "POST";
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateContacts;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("vid").GetValue(), "VID should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids) + "/profile";
			// Contacts name each body entry "property", while Companies, Deals and Tickets use
			// "name".
			postData = BuildAssociations(TableName, "property", "value");
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Companies")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateCompanies;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("companyid").GetValue(), "CompanyId should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildAssociations(TableName, "name", "value");
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Deals")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateDeals;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("dealid").GetValue(), "DealId should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildAssociations(TableName, "name", "value");
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Tickets")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateTickets;
			RequestType = "PUT";
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("id").GetValue(), "Id should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildAssociations(TableName, "name", "value");
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "CompanyPropertyGroups")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.CompanyPropertyGroups;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "Name should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "ContactPropertyGroups")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.ContactPropertyGroups;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "Name should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "TicketPropertyGroups")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.TicketPropertyGroups;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "Name should be specified for this operation!");
			// This endpoint alone puts "/named/" between the base URL and the group name.
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/named/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "DealPropertyGroups")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.DealPropertyGroups;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "Name should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Engagements")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateEngagements;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("id").GetValue(), "Id should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Forms")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateForms;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("guid").GetValue(), "Guid should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Products")) {
			RequestType = "PUT";
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateProducts;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("id").GetValue(), "Id should be specified for this operation!");
			// The id is appended straight to the endpoint URL, with no "/" in between, unlike the
			// branches above; LineItems does the same.
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + StringHelper.EscapeDataString(ids);
			postData = BuildProperties(TableName, "name", "value", false);
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "LineItems")) {
			RequestType = "PUT";
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateLineItems;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("id").GetValue(), "Id should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + StringHelper.EscapeDataString(ids);
			postData = BuildProperties(TableName, "name", "value", false);
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "EmailSubscriptions")) {
			string value = "";
			ConnectionProperties columnValues = GetColumnValues(Statement.GetColumns());
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateEmailSubscriptions;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("email").GetValue(), "Email should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			// The body is built by hand. The subscriptionid criterion is inserted without quotes,
			// and each of the four optional fields is added only when its column appears in SET.
			// For example, SET IsSubscribed = 'true' WHERE SubscriptionId = 5 gives an entry with
			// "id": 5 followed by a "subscribed" field.
			postData = "{\r\n  \"subscriptionStatuses\":[\r\n    {\r\n      \"id\": " + ((QueryTranslator)RequestBuilder).GetCriteria().Get("subscriptionid").GetValue();
			if (columnValues.ContainsKey("issubscribed")) {
				value = (string)columnValues.Get("issubscribed");
				// An empty or null column value is sent as an empty JSON string; any other value
				// goes through StringHelper.QuoteJson.
				postData = postData + ",\r\n      \"subscribed\": " + (StringHelper.IsNullOrEmpty(value) ? "\"\"" : StringHelper.QuoteJson(value));
			}
			if (columnValues.ContainsKey("legalbasis")) {
				value = (string)columnValues.Get("legalbasis");
				postData = postData + ",\r\n      \"legalBasis\": " + (StringHelper.IsNullOrEmpty(value) ? "\"\"" : StringHelper.QuoteJson(value));
			}
			if (columnValues.ContainsKey("legalbasisexplanation")) {
				value = (string)columnValues.Get("legalbasisexplanation");
				postData = postData + ",\r\n      \"legalBasisExplanation\": " + (StringHelper.IsNullOrEmpty(value) ? "\"\"" : StringHelper.QuoteJson(value));
			}
			if (columnValues.ContainsKey("optstate")) {
				value = (string)columnValues.Get("optstate");
				postData = postData + ",\r\n      \"optState\": " + (StringHelper.IsNullOrEmpty(value) ? "\"\"" : StringHelper.QuoteJson(value));
			}
			postData += "\r\n    }\r\n  ]\r\n}";
			Request.Add("postdata", postData);
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "MarketingEmails")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateMarketingEmails;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("id").GetValue(), "Id should be specified for this operation!");
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids);
			postData = BuildPostData();
			RequestType = "PUT";
		}
		else if (TextHelper.EqualsIgnoreCase(TableName, "Settings")) {
			endpointProperty = HubSpotEndpoints.EndpointKind.UpdateSettings;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("name").GetValue(), "A Name must be specified in order to update a setting.");
			// Settings passes everything in the query string and sends no body of its own. The
			// value pair is added only when a value was given, so name=x, value=y ends as
			// "?name=x&value=y&".
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "?name=" + ids + "&";
			if (!StringHelper.IsNullOrEmpty(GetColumnValue("value"))) {
				EndpointPath = EndpointPath + "value=" + StringHelper.EscapeDataString(GetColumnValue("value")) + "&";
			}
			RequestType = "PUT";
		}
		else {
			// Any table not listed above is rejected before a request is built.
			throw ErrorFactory3.CreateSqlAbortError("{0} operation is not supported for table {1}.", new object[] {"Update", TableName});
		}

		repeatElement = HubSpotEndpoints.GetJsonRootPath(endpointProperty);
		ColumnInfo[] cols = ColumnLookup.GetColumns(context, TableName);
		// Each column with a relative path is registered in aggregatePaths. Aggregate columns also
		// become request aggregate paths prefixed with the root path and are keyed by column name.
		// Other columns are keyed by their path with "/" turned into "_" and the first character
		// dropped, so "/properties/name" becomes "properties_name".
		for(int i = 0; i < cols.Length; i++) {
			string relativePath = cols[i].GetExtraInfo("other:relativexpath");
			if (!StringHelper.IsNullOrEmpty(relativePath)) {
				if (StringHelper.ToBoolean(cols[i].GetExtraInfo("other:isaggregate"), false)) {
					Request.Add("aggregatexpaths#", repeatElement + cols[i].GetExtraInfo("other:relativexpath"));
					Request.Add("aggregatenames#", cols[i].GetColumnName());
					aggregatePaths.Add(cols[i].GetColumnName(), cols[i]);
				}
				else {
					aggregatePaths.Add(cols[i].GetExtraInfo("other:relativexpath").Replace('/', '_').Substring(1), cols[i]);
				}
			}
		}
		RunUpdate();
		// One affected row is reported whenever RunUpdate returns, whatever the response held.
		Context.Feedback("@affectedrows", "1");
		Context.Done();
		}

		/// <summary>
		/// Copies the current state fields into Request and runs it as an update, with this object
		/// as the row reader. The email path calls it several times, changing EndpointPath and
		/// RequestType between calls.
		/// </summary>
		private void RunUpdate() {
		Request.Add("postdata", postData);
		Request.Add("url", EndpointPath);
		Request.Add("requesttype", RequestType);
		Request.Add("repeatelement", repeatElement);

		Context.RunRequestAsUpdate(new PagedQueryExecutor(), Request, this);
		}

		private void SaveEmailAddressRecords() {
		bool unsubbed = false;
		bool serverResponse = false;

		// Looks for a SET column named exactly "Additional Email Addresses". Its value is read
		// only when the expression can be evaluated, otherwise additionalEmails stays "".
		foreach(EvdeFen.Sql.SqlColumn column in Parser.GetStatement().GetColumns()) {
			if (StringHelper.ValueEquals(column.GetColumnName(), "Additional Email Addresses")) {
				isAdditionalAddressEndpoint = true;
				serverResponse = true;
				if (column.GetValueExpr().IsEvaluatable())
					additionalEmails = column.GetValueExpr().Evaluate().GetValueAsString("");
			}
		}

		// If any other column is also set, the flag is cleared so that Execute goes on to the
		// profile update after the email requests.
		if (Parser.GetStatement().GetColumns().Size() > 1 && isAdditionalAddressEndpoint) {
			isAdditionalAddressEndpoint = false;
		}

		// serverResponse keeps whether the column was present even after the flag was cleared, so
		// the email requests are sent in both cases.
		if (serverResponse) {
			HubSpotEndpoints.EndpointKind endpointProperty = HubSpotEndpoints.EndpointKind.ContactEmailAddresses;
			ids = StringHelper.RequireValue(((QueryTranslator)RequestBuilder).GetCriteria().Get("vid").GetValue(), "VID should be specified for this operation!");
			// For example, stored "a;b" and new "b;c" give a DELETE for a and a PUT for c, and one
			// affected row is reported.
			string[] oldEmails = GetOldEmailAddresses();
			string[] newEmails = StringHelper.Split(additionalEmails, ";");

			if (oldEmails != null) {
				foreach(string oldEmail in oldEmails) {
					if (!StringHelper.ValueEquals(newEmails, oldEmail, true)) {
						EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids) + "/email/" + StringHelper.EscapeDataString(oldEmail);
						RequestType = "DELETE";
						RunUpdate();
						unsubbed = true;
					}
				}
			}
			ItemList<string> toAdd = GetAddEmailAddresses(newEmails, oldEmails);
			// When there is nothing to add, one affected row is reported only if a DELETE was sent
			// above.
			if(toAdd.Size() == 0) {
				Context.Feedback("@affectedrows", unsubbed ? "1" : "0");
				Context.Done();
				return;
			} else if (toAdd.Size() > 0) {
				foreach (string additional in toAdd) {
					// Empty entries are skipped rather than sent as an empty path segment.
					if (!StringHelper.IsNullOrEmpty(additional)) {
						EndpointPath = HubSpotEndpoints.GetEndpointUrl(endpointProperty) + "/" + StringHelper.EscapeDataString(ids) + "/email/" + StringHelper.EscapeDataString(additional);
						RequestType = "PUT";
						RunUpdate();
						unsubbed = true;
					}
				}
			}
			Context.Feedback("@affectedrows", unsubbed ? "1" : "0");
			Context.Done();
			return;
		}
		return;
		}

		/// <summary>
		/// A null new list yields nothing to add, and a null old list makes every new address an
		/// addition; otherwise only addresses not already stored are returned.
		/// </summary>
		private ItemList<string> GetAddEmailAddresses(string[] newEmails, string[] oldEmails) {
		ItemList<string> addresses = new ItemList<string>();

		if(newEmails == null)
			return addresses;
		else if(oldEmails == null) {
			foreach(string email in newEmails)
				addresses.Add(email);
			return addresses;
		}

		foreach(string email in newEmails) {
			if(!StringHelper.ValueEquals(oldEmails, email, true)) {
				addresses.Add(email);
			}
		}

		return addresses;
		}

		private string[] GetOldEmailAddresses() {
		// Reads the stored list back through the connector's own Contacts table, doubling single
		// quotes so the VID stays inside the SQL string literal.
		ResultRow[] data = QueryExecutor.ExecuteQuery("SELECT [Additional email addresses] FROM [Contacts] WHERE [VID] = '" + ids.Replace("'", "''") + "'", Connection);
		if (data.Length == 0) {
			// A VID with no matching contact stops the whole email update with a data-source
			// error.
			throw ErrorFactory3.CreateDataSourceError("No record found for {0}: {1}.", new object[] {"VID", ids});
		}
		string rawadditionals = data[0].GetString("Additional email addresses");
		// A stored empty value becomes null, which callers treat as nothing to delete and
		// everything new to add.
		return !StringHelper.IsNullOrEmpty(rawadditionals) ? StringHelper.Split(rawadditionals, ";") : null;
		}

		public string GetCommandText() {
		string handled = "";
		return handled;
		}

		/// <summary>
		/// Rows returned by the update request are ignored.
		/// </summary>
		public void OnRowRead(ResultRow row) {
		}

		/// <summary>
		/// Only reached for tables in the standard property list. The normalized name is matched
		/// against lowercase names, and anything else yields EndpointKind.None.
		/// </summary>
		private HubSpotEndpoints.EndpointKind GetUpdateEndpoint(string tableName) {
		string endpoint = StringHelper.NormalizeString(tableName);
		switch(endpoint) {
			case "contactproperties":
				return HubSpotEndpoints.EndpointKind.ContactProperties;
			case "companyproperties":
				return HubSpotEndpoints.EndpointKind.CompanyProperties;
			case "dealproperties":
				return HubSpotEndpoints.EndpointKind.DealProperties;
			case "ticketproperties":
				return HubSpotEndpoints.EndpointKind.TicketProperties;
			case "lineitemproperties":
				return HubSpotEndpoints.EndpointKind.LineItemProperties;
			case "productproperties":
				return HubSpotEndpoints.EndpointKind.ProductProperties;
			default:
				return HubSpotEndpoints.EndpointKind.None;
		}
		}

		/// <summary>
		/// Filled in Execute from the column metadata, keyed either by column name or by the
		/// flattened relative path.
		/// </summary>
		private LookupDictionary<string, ColumnInfo> aggregatePaths = new LookupDictionary<string, ColumnInfo>();

		/// <summary>
		/// True only when Additional Email Addresses is the sole SET column; it tells Execute to
		/// stop once the email requests are sent.
		/// </summary>
		private bool isAdditionalAddressEndpoint = false;
		private string additionalEmails = "";
		/// <summary>
		/// Stays empty for Settings, so that update sends no body.
		/// </summary>
		private string postData = ""; //store to pass between the two methods
		private string repeatElement = "";
	}
}
