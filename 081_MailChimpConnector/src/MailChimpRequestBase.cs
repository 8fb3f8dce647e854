/*
 * Holds the state shared by the request executors and the setup they must run first. Initialize
 * has to come before any use of context, request or connection. It takes the request from the
 * context, runs StringUtil.tw and StringUtil.ta on it with two sets of JSON paths, and then fills
 * in the connection properties through ConnectionParameterBuilder. SetListsDefaults is a static
 * helper that presets a paged GET of the lists resource.
 */
namespace MailChimpConnector {
	using System;
	
	/// <summary>
	/// Base class for MailChimp API requests.
	/// </summary>
	internal class MailChimpRequestBase {
		protected internal MailChimpConnection connection;
		protected internal RequestList<RequestParameters> pendingRequests = new RequestList<RequestParameters>();
		protected internal ExecutionContext context = null;
		protected internal RequestParameters request = null;
		
		protected internal void Initialize(ExecutionContext executionContext) {
			this.context = executionContext;
			request = executionContext.gM();
			StringUtil.tw(executionContext.gg(), request, false);
			
			RequestParameters target = request;
			string[] paths = new String[]{"/json/detail", "/json/error_message/",
				"/json/errors/*/message"};
			string[] errorPaths = paths;
			paths = new String[]{"/json/status", "/json/error/"};
			StringUtil.ta(target, errorPaths, paths);
			
			// Process Connection Properties
			ConnectionParameterBuilder.ApplyConnectionProperties(executionContext, request);
			
			// connection is read only after ApplyConnectionProperties, which may already have
			// written _persist_datacenter to that same object.
			connection = (MailChimpConnection)executionContext.gK("connection");
		}
		
		protected internal static void SetListsDefaults(RequestParameters parameters) {
			parameters.og("resource", "lists");
			parameters.og("method", "GET");
			parameters.og("fields", "lists.id,lists.name");
			parameters.og("columns", "id,name");
			parameters.og("columnxpaths", "id,name");
			parameters.og("aggregates", "");
			parameters.og("aggregatexpaths", "");
			parameters.og("xpath", "lists");
			parameters.og("multiitemresponse", "true");
			parameters.og("offset", "0");
			parameters.og("count", "1000");
		}
	}
}
