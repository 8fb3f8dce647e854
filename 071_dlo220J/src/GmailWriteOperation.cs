/*
 * Runs a write statement on a Gmail table. The analyzer builds the path from the statement,
 * GmailQueryAnalyzer.D builds the body, and cL reports the response back as an affected-row count
 * and the returned id.
 */
using EvdeFen.Sql;

namespace dlo220J {
	class GmailWriteOperation : IGmailApiOperation, IResponseRowHandler {

		public void SS(GmailConnection connection, SqlParser parser, ApiOperationQuery query) {
			TableInfo tableInfo = OperationHelpers.A(connection, parser.GetStatement().GetTableName(), true);
			TableColumns schema = OperationHelpers.C(connection, parser.GetStatement().GetTableName());
			// A table counts as a mail table when other:hasEmails holds any non-empty value.
			bool hasEmails = !TextHelpers.jB(tableInfo.GetExtraInfo("other:hasEmails"));

			GmailQueryAnalyzer queryAnalyzer = new GmailQueryAnalyzer(parser.GetStatement(), schema);
			queryAnalyzer.e(parser.GetStatementType());
			queryAnalyzer.f(tableInfo);
			queryAnalyzer.N();
			RequestSettings request = OperationHelpers.gy(connection);
			GmailRequestSetup.Authorize(connection, request);
			request.WO(GmailRequestSetup.ErrorPaths());
			request.SF("https://www.googleapis.com/gmail/v1/" + queryAnalyzer.w());
			request.cz("application/json; charset=UTF-8");
			request.ch("text/*, image/gif, image/jpeg, *; q=.2, */*; q=.2");
			JsonResponseReader responseReader = new JsonResponseReader(query.l());
			responseReader.I(this);
			responseReader.o("/json");
			HttpRequestSender executor = new HttpRequestSender(request, responseReader);
			// Tables that hold emails send a raw MIME message; other tables send a JSON body; a DELETE an empty one.
			executor.f(parser.GetStatementType() == StatementType.DELETE ? "" : queryAnalyzer.D(hasEmails));
			executor.I(new TYv());
			executor.C();
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}


		public void cL(OperationContext result) {
			string id = result.Ba().hv("Id");
			result.FS("@affectedrows", "1");
			result.BX();
			result.FS("id", id);
			result.BX();
		}
	}
}
