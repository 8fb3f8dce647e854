using EvdeFen.Sql;
using dlo220J;

namespace dlo220J {
	/// <summary>
	/// Sends a message. AttachmentPath may name a table whose first column lists file paths; if
	/// that fails or yields no rows, it is treated as a single path.
	/// </summary>
	class GmailSendMailOperation : PZN {
		public void SS(GmailConnection arg_conn, SqlParser arg_parser, PZf arg_query) {
			PBr parameters = arg_query.l();

			string subject = parameters.Ba("Subject");
			string to = parameters.Ba("to");
			string from = parameters.Ba("from");
			string cc = parameters.Ba("cc");
			string bcc = parameters.Ba("bcc");
			string contents = parameters.Ba("content");
			string attachmentsPath = parameters.Ba("AttachmentPath");

			AA dataAccess = arg_conn.Oa();
			AK attachmentRows = null;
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

			PH request = AQ.gy(arg_conn);
			GmailRequestSetup.Authorize(arg_conn, request);
			request.WO(GmailRequestSetup.ErrorPaths());
			request.SF("https://www.googleapis.com/gmail/v1/users/me/messages/send");
			request.cz("application/json; charset=UTF-8");
			request.ch("text/*, image/gif, image/jpeg, *; q=.2, */*; q=.2");

			Tf responseReader = new Tf(arg_query.l());
			responseReader.o("/json");

			PZY executor = new PZY(request, responseReader);
			// The message goes in the JSON "raw" field in the form the send endpoint expects.
			executor.f(GmailQueryAnalyzer.J(OD.jc(message)));
			executor.I(new TYv());
			executor.C();
		}

		public void Uh(PXY data, PZf query) {
		}

		public bool My(PZf query) {
			return false;
		}
	}
}
