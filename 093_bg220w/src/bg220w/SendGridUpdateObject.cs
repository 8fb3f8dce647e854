/*
 * Builds and sends an UPDATE for the table named by cvp. jF gets the body from A, then rewrites
 * the body and URL for schedules and Recipients and picks the HTTP method. It passes itself to
 * cvo.Mn, so jH, when called, can store the returned id. Which result rows are written depends on
 * whether recordId ended up set.
 */
using System.Data.Common;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace bg220w
{
	/// <summary>
	/// Update command. It sends a PATCH (PUT for apikeys, POST for a schedule's "now") and returns one row of affected-row
	/// count, plus the id when the response gave one.
	/// </summary>
	internal class SendGridUpdateObject : qpD, ISendGridOperation, IRowReceiver
	{
		public void jF(OperationContext context)
		{
			base.D(context);
			pKY<string> list = new pKY<string>();
			list.Add("list_id");
			string postData = this.A(this.cvp, list);
			string url = this.cvr.Ha();
			if (TextHelpers.CB("schedules", this.cvp))
			{
				// For schedules the body comes only from the SendAt value among the statement's
				// columns, looked up as "sendat". It replaces whatever A produced.
				string sendAt = TV.JT(this.B.GetStatement().GetColumns(), "sendat");
				if (TextHelpers.oW(sendAt))
				{
					throw ErrorMessages.G("500", "Column {0} is required", "SendAt");
				}
				// Example: with sendAt "now", a URL ending in "/schedules" becomes
				// ".../schedules/now" with an empty body. The method choice below then picks POST
				// for it.
				if (TextHelpers.CB(sendAt, "now"))
				{
					url += "/now";
					postData = "";
				}
				else
				{
					postData = "{ \"send_at\": " + DateTimeValue.J(sendAt, false, true).rb() + " }";
				}
			}
			if (TextHelpers.CB("Recipients", this.cvp))
			{
				// The recipient to change comes from the WHERE criteria, not the SET list.
				// recipientid, recipientupdate and setupurl go on the shared settings in s, while
				// url keeps cvr's path.
				string id = TV.CriteriaValue(this.B.GetStatement().GetCriteria(), "Id");
				if (TextHelpers.oW(id))
				{
					throw ErrorMessages.G("500", "An UPDATE of Recipients takes its Id from the WHERE.");
				}
				this.s.nT("recipientid", id);
				this.s.nT("recipientupdate", "true");
				this.s.nT("setupurl", "https://api.sendgrid.com/v3/contactdb/recipients");
			}
			this.s.nT("url", url);
			this.s.nT("postdata", postData);
			this.s.nT("requesttype", url.EndsWith("/schedules/now") ? "POST" : "PATCH");
			// Runs after the POST/PATCH choice, so PUT replaces that choice for apikeys.
			if (TextHelpers.CB(this.cvp, "apikeys"))
			{
				this.s.nT("requesttype", "PUT");
			}
			this.cvo.Mn(new qWi(), this.s, this);
			// With no id, one row reports 0 affected rows and nothing else. Otherwise a row with 1
			// affected row is followed by a separate id row.
			if (TextHelpers.oW(this.recordId))
			{
				this.cvo.BH("@affectedrows", "0");
				this.cvo.Ts();
				return;
			}
			this.cvo.BH("@affectedrows", "1");
			this.cvo.Ts();
			this.cvo.BH("id", this.recordId);
			this.cvo.Ts();
		}

		public string jd()
		{
			string result = null;
			return result;
		}

		/// <summary>
		/// Each call overwrites recordId, so only the id from the last row received is kept.
		/// </summary>
		public void jH(NamedValueItem value)
		{
			this.recordId = value.Tl("id");
		}

		private string recordId;
	}
}
