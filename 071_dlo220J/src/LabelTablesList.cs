/*
 * Lists the Gmail labels as tables. cL rewrites each label row returned by users/me/labels into a
 * table entry, and paging follows /json/nextPageToken. After all labels, one more entry named
 * Messages is added with no label id. T sets the shared table metadata, including other:hasEmails
 * and other:labelId.
 */
using EvdeFen.Sql;
using dlo220J;
namespace dlo220J {
	class LabelTablesList : IGmailApiOperation, IResponseRowHandler {
		private GmailConnection connection;

		public void SS(GmailConnection arg_conn, SqlParser parser, ApiOperationQuery query) {
			connection = arg_conn;
			RequestSettings request = OperationHelpers.gy(arg_conn);
			GmailRequestSetup.Authorize(arg_conn, request);
			request.WO(GmailRequestSetup.ErrorPaths());
			TA responseReader = new TA(query.l());
			responseReader.e(JsonResponseReader.ahu);
			responseReader.I(this);
			NameValueMap addParameters = new NameValueMap();
			addParameters.Y("/json/nextPageToken", "rows@next");
			responseReader.ch(addParameters);
			responseReader.o("/json/labels");

			string url = "https://www.googleapis.com/gmail/v1/users/me/labels";
			request.SF(url);

			HttpRequestSender executor = new HttpRequestSender(request, responseReader);
			executor.I(new TYv());
			executor.J();

			// Added only after the whole request has finished, so Messages is always the last
			// entry.
			T(query.l().Ba(), "Messages", null);
			query.l().BX();
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}

		public void cL(OperationContext result) {
			NamedValueItem row = result.Ba();
			T(row, row.hv("name"), row.hv("id"));
			result.BX();
		}

		private void T(NamedValueItem arg_pgr, string arg_name, string arg_labelId) {
			string tableType = "VIEW";
			// Only Messages and SENT count as tables; every other label, such as INBOX, is
			// reported as a view.
			if (TextHelpers.Lr(arg_name, "Messages") || TextHelpers.Lr(arg_name, "SENT")) {
				tableType = "TABLE";
			}
			arg_pgr.Uc("TableType", tableType);
			arg_pgr.Uc("BaseSchemaName", connection.GetSchemaName());
			arg_pgr.Uc("BaseCatalogName", connection.GetCatalogName());
			arg_pgr.Uc("TableName", arg_name);
			arg_pgr.Uc("other:hasEmails", "true");
			arg_pgr.Uc("other:labelId", arg_labelId);
		}
	}
}
