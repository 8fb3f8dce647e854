/*
 * Builds the request settings for a table read and passes them to qWi with this object as the row
 * receiver, so rows arrive through jH. Contacts reads are handed entirely to ContactsExportObject,
 * and continuation pages resume from the rows@next value.
 */
namespace bg220w {
	internal class SendGridSelectObject : qpD, ISendGridOperation, IRowReceiver {
		private bool isSchedules;

		public void jF(OperationContext context) {
			D(context);

			if (TextHelpers.CB(cvp, "nmccontacts")) {
				context.BV((ISendGridOperation) new ContactsExportObject(), s);
				return;
			}

			string url = cvr.Ha();
			string resultsSoFar = "0";
			EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)base.B.GetStatement();
			// A row limit is passed only when FirstRows holds and the offset is not positive.
			// Otherwise -1 means there is no limit.
			int limit = SendGridDataAccess.FirstRows(select, select.GetCriteria()) && select.GetOffset() <= 0 ? select.GetLimit() : -1;

			if (TextHelpers.oW(cvo.Tn("rows@next")) == false) {
				// rows@next is either a full URL (when nextTokenUrl is set) or url|count. For
				// example, U|2000 resumes at U with resultsSoFar set to 2000.
				if (TextHelpers.CA(cvo.Tn("nextTokenUrl"), false)) {
					url = cvo.Tn("rows@next");
				} else {
					string[] parts = TextHelpers.rS(cvo.Tn("rows@next"), "|");
					resultsSoFar = parts[1];
					url = parts[0];
				}
			}

			isSchedules = TextHelpers.CB(cvp, "schedules");
			TV.j(cvq, s, aggregates, "other:outputname", "other:aggregate", "aggregatexpaths#", "aggregatenames#");

			if (TextHelpers.CB(cvp, "messages") || TextHelpers.CB(cvp, "messageevents")) {
				if (TextHelpers.ai(url, "limit", true) == false) {
					// messages and messageevents get a limit in the URL unless the URL already
					// contains one, capped at 1000. No limit or 5000 both become 1000, while 250
					// stays 250. The added ? or & keeps the query string well formed.
					if (limit == -1 || limit >= 1000) {
						limit = 1000;
					}

					if (TextHelpers.ai(url, "?", true) == false) {
						url += "?";
					} else {
						url += "&";
					}

					url += "limit=" + limit;
				}
			}

			// Tables the service pages by limit and offset ask every page with both; the next offset follows in qWi.
			string pageSize = TableSettingsMap.y.ag(TextHelpers.rg(cvp)).ag("PageSize");
			if (!TextHelpers.oW(pageSize) && TextHelpers.oW(cvo.Tn("rows@next"))) {
				url = qWi.b(qWi.b(url, "limit", int.Parse(pageSize), int.Parse(pageSize), false), "offset", 0, 0, false);
			}

			s.nT("pagesize", pageSize);
			s.nT("tablename", cvp);
			s.nT("query:table", cvp);
			s.nT("url", url);
			s.nT("resultsSoFar", resultsSoFar);
			s.nT("limit", TextHelpers.rm(limit));

			qWi provider = new qWi();
			s.nT("repeatElementXpath", v(cvr.HB()));
			s.nT("requesttype", "GET");
			provider.Ho(aggregates);
			context.Mn(provider, s, this);
		}

		public string jd() {
			string result = null;
			return result;
		}

		public void jH(NamedValueItem row) {
			NamedValueItem current = cvo.Tq();

			// The template is built from the first row only and reused for the mirror columns of
			// every later row.
			if (rowTemplate == null) {
				rowTemplate = (WGf) row.Tu();
				TV.N(rowTemplate, cvq, base.B.GetStatement(), mirrorColumns, "other:mirrortooutput");
			}

			TV.KM(rowTemplate, (WGA) row.Tg(), mirrorColumns);

			// Schedules rows whose sendat is 0 are not emitted.
			if (!(isSchedules && TextHelpers.CB(current.Tl("sendat"), "0"))) {
				cvo.Ts();
			}
		}

		private WGf aggregates = new WGf();
		private WGf mirrorColumns = new WGf();
		private WGf rowTemplate = null;
	}
}
