/*
 * Tests the entered credentials with a GET to the v3 user email endpoint, using the settings that
 * base.D prepared. An OperationException from context.Bw becomes a single 500 authorization error;
 * other exception types pass through unchanged.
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
	internal class SendGridTestConnectionObject : qpD, ISendGridOperation
	{
		public void jF(OperationContext context)
		{
			base.D(context);
			this.s.nT("requesttype", "GET");
			this.s.nT("url", "https://api.sendgrid.com/v3/user/email");
			try
			{
				context.Bw(new qWi(), this.s);
			}
			catch (OperationException)
			{
				throw ErrorMessages.G("500", "Authorization failed please make sure you have entered the credentials correctly.");
			}
		}

		public string jd()
		{
			string result = null;
			return result;
		}
	}
}
