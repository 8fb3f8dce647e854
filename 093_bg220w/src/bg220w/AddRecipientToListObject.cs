/*
 * Builds a request for one recipient inside one contactdb list and reports the outcome as a single
 * Success row. jF reads listId and recipientId from context.Tq() and places both in the URL path.
 * Any exception from response.d only sets the failed flag. A later call to u turns that flag into
 * an OperationException.
 */
using System;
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
	internal class AddRecipientToListObject : ISendGridOperation, IResponseRowReceiver
	{
		public void jF(OperationContext context)
		{
			NamedValueItem properties = context.TH();
			TextHelpers.aZ(context.TT(), properties, false);
			string listId = context.Tq().Tl("listId");
			string recipientId = context.Tq().Tl("recipientId");
			pm response = new pm();
			RequestSettings request = new RequestSettings(properties);
			HttpRequestClient client = new HttpRequestClient(request);
			JsonResponseReader errorHandler = new JsonResponseReader(context);
			// Hands this object to errorHandler.m as its IResponseRowReceiver; g is that
			// receiver's row method and is empty here.
			errorHandler.m(this);
			qWi.y(context, request);
			request.GH(string.Concat(new string[]
			{
				"https://api.sendgrid.com/v3/contactdb/lists/",
				listId,
				"/recipients/",
				recipientId
			}));
			// Every exception type is caught. failed is set before errorHandler.Z runs, so the
			// flag holds even if Z itself throws.
			try
			{
				response.d(client);
			}
			catch (System.Exception)
			{
				this.failed = true;
				errorHandler.Z(response.Q(), "/json/errors/");
			}
			// Success is "False" only when the catch block above ran.
			context.BH("Success", this.failed ? "False" : "True");
			context.Ts();
		}

		/// <summary>
		/// Must run after jF. failed starts false and is set only in jF's catch, so calling u first
		/// never throws. The error text is the "message" value of context.Tq().
		/// </summary>
		public void u(OperationContext context)
		{
			bool flag = this.failed;
			if (flag)
			{
				throw new OperationException("500", context.Tq().Tl("message"));
			}
		}

		public void g(pKY<NamedValueItem> rows)
		{
		}

		public string jd()
		{
			string result = null;
			return result;
		}

		private bool failed = false;
	}
}
