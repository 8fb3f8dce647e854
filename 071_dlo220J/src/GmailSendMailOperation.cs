/*
 * Sends one email through the Gmail send endpoint, built from the Subject, to, from, cc, bcc,
 * content and AttachmentPath inputs. AttachmentPath is first read as a table through the
 * connection's reader. If that yields rows, the first column of each row is an attachment path;
 * otherwise AttachmentPath itself is the one path. The MIME text from GmailQueryAnalyzer.D is
 * encoded, posted as the raw JSON field, and the response object at /json becomes the result.
 */
using EvdeFen.Sql;
using dlo220J;

namespace dlo220J {
	class GmailSendMailOperation : IGmailApiOperation {
		public void SS(GmailConnection arg_conn, SqlParser arg_parser, ApiOperationQuery arg_query) {
			OperationContext parameters = arg_query.l();

			string subject = parameters.Ba("Subject");
			string to = parameters.Ba("to");
			string from = parameters.Ba("from");
			string cc = parameters.Ba("cc");
			string bcc = parameters.Ba("bcc");
			string contents = parameters.Ba("content");
			string attachmentsPath = parameters.Ba("AttachmentPath");

			TableReader dataAccess = arg_conn.Oa();
			TableRows attachmentRows = null;
			// A failed table read is ignored, so the value falls back to being a single path.
			try {
				attachmentRows = dataAccess.J(new SqlTable(attachmentsPath));
			}
			catch (System.Exception) { }
			QDH<string> attachmentsList = new QDH<string>();
			if (attachmentRows != null && attachmentRows.St() != 0) {
				while (attachmentRows.Sd()) {
					attachmentsList.Add(attachmentRows.SS(0));
				}
			}
			else {
				attachmentsList.Add(attachmentsPath);
			}

			string message = GmailQueryAnalyzer.D(to, from, subject, contents, attachmentsList, cc, bcc);

			RequestSettings request = OperationHelpers.gy(arg_conn);
			GmailRequestSetup.Authorize(arg_conn, request);
			request.WO(GmailRequestSetup.ErrorPaths());
			request.SF("https://www.googleapis.com/gmail/v1/users/me/messages/send");
			request.cz("application/json; charset=UTF-8");
			request.ch("text/*, image/gif, image/jpeg, *; q=.2, */*; q=.2");

			JsonResponseReader responseReader = new JsonResponseReader(arg_query.l());
			responseReader.o("/json");

			HttpRequestSender executor = new HttpRequestSender(request, responseReader);
			executor.f(GmailQueryAnalyzer.J(TextHelpers.jc(message)));
			executor.I(new TYv());
			executor.C();
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}
	}
}
