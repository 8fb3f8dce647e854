/*
 * Sends a single read request that checks whether the HubSpot connection works. It resolves the
 * service named by the TestConnectionService property to an endpoint and a JSON root path, then
 * asks PagedQueryExecutor to run a GET against it.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector {
	internal class TestConnectionCommand : QueryCommandBase, IRequestHandler {
		public void Execute(ActionContext context) {
		Initialize(context);
		RequireOAuth();

		// Contacts is the default when the property is empty; the property value is lowercased, so
		// "Events" matches "events".
		string testEndpoint = "contacts";
		if (!StringHelper.IsNullOrEmpty(Connection.GetConnectionProperty("TestConnectionService"))) {
			testEndpoint = Connection.GetConnectionProperty("TestConnectionService").ToLower();
		}

		if (testEndpoint.Equals("contacts")) {
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(HubSpotEndpoints.EndpointKind.TestConnectionContacts) + "?";
			Request.Add("repeatelement", HubSpotEndpoints.GetJsonRootPath(HubSpotEndpoints.EndpointKind.TestConnectionContacts));
			// Paired name/value entries that add one query parameter asking for a single record;
			// Settings gets no such parameter.
			Request.Add("paramnames#", "count");
			Request.Add("paramvalues#", "1");
		}
		else if (testEndpoint.Equals("events")) {
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(HubSpotEndpoints.EndpointKind.TestConnectionEvents) + "?";
			Request.Add("repeatelement", HubSpotEndpoints.GetJsonRootPath(HubSpotEndpoints.EndpointKind.TestConnectionEvents));
			Request.Add("paramnames#", "limit");
			Request.Add("paramvalues#", "1");
		}
		else if (testEndpoint.Equals("settings")) {
			EndpointPath = HubSpotEndpoints.GetEndpointUrl(HubSpotEndpoints.EndpointKind.TestConnectionSettings) + "?";
			Request.Add("repeatelement", HubSpotEndpoints.GetJsonRootPath(HubSpotEndpoints.EndpointKind.TestConnectionSettings));
		}

		// A service name matching none of the three branches leaves EndpointPath unset by this
		// method, and this check turns that into a data-source error.
		if (StringHelper.IsNullOrEmpty(EndpointPath)) {
			throw ErrorHelper.ToException(ErrorFactory3.CreateErrorBuilder("The service specified in the Test Connection Service property is not supported. You can select Contacts, Events, or Settings.", new object[0])
				.WithCode(327683).WithSource(ErrorSource.DATA_SOURCE).Build());
		}

		Request.Add("requesttype", "GET");
		Request.Add("url", EndpointPath);
		context.RunRequest(new PagedQueryExecutor(), Request);
		}

		public string GetCommandText() {
		string handled = "";
		return handled;
		}
	}
}
