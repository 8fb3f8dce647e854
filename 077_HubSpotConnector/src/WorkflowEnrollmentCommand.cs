/*
 * Enrolls a contact in a workflow or removes it. The URL is built from the workflowid and email
 * connection properties. The verb is POST when process equals "enroll" and DELETE for any other
 * value. The outcome is reported as Success, ErrorCode and ErrorMessage feedback instead of an
 * exception.
 */
namespace HubSpotConnector {
	internal class WorkflowEnrollmentCommand : QueryCommandBase, IRequestHandler {
		public void Execute(ActionContext context) {
			Initialize(context);
			RequireOAuth();

			EndpointPath = "https://api.hubapi.com/automation/v2/workflows/" + context.GetConnectionProperty("workflowid") + "/enrollments/contacts/" + context.GetConnectionProperty("email");
			string requestType;
			if (StringHelper.ValueEquals(context.GetConnectionProperty("process"), "enroll"))
				requestType = "POST";
			else
				requestType = "DELETE";

			Request.Add("requestType", requestType);
			Request.Add("url", EndpointPath);
			string successResult = "true";
			string errorCode = "";
			string errorMessage = "";
			PagedQueryExecutor response = new PagedQueryExecutor();
			// Status codes 401, 403 and 500 are rethrown. Any other API error is reported as a
			// failed result; a 404, for example, gives Success "false", ErrorCode "404" and the
			// exception's message.
			try {
				context.RunResponse(response, Request);
			} catch(ApiException ex) {
				int statusCode = response.GetStatusCode();
				switch(statusCode) {
					case 401:
					case 403:
					case 500:
						throw;
				}
				successResult = "false";
				errorCode = StringHelper.ToString(statusCode);
				errorMessage = StringHelper.GetMessage(ex);
			}
			context.Feedback("Success", successResult);
			context.Feedback("ErrorCode", errorCode);
			context.Feedback("ErrorMessage", errorMessage);
			context.Done();
		}

		/// <summary>
		/// Returns null, while the other commands return an empty string.
		/// </summary>
		public string GetCommandText() {
			string handled = null;
			return handled;
		}
	}
}
