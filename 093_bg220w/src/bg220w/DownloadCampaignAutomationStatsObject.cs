/*
 * Saves an automation stats export for the given CampaignID to a local folder. jF builds the
 * export URL from CampaignID and Timezone, with UTC as the fallback. When the content-disposition
 * header mentions an attachment, it takes the file name from that header. It then joins the name
 * to DownloadTo and passes the bytes from response.V() to LocalFiles.FH. LastSegment reduces the
 * header name to a bare file name, so the saved path stays inside DownloadTo.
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
	internal class DownloadCampaignAutomationStatsObject : ISendGridOperation, IResponseRowReceiver
	{
		public void jF(OperationContext context)
		{
			// Stays empty unless the header yields a name. In that case filePath is just the
			// folder with its trailing separator.
			string fileName = "";
			JsonResponseReader errorHandler = new JsonResponseReader(context);
			errorHandler.m(this);
			string campaignId = context.Tn("CampaignID");
			string timezone = TextHelpers.oW(context.Tn("Timezone")) ? "UTC" : context.Tn("Timezone");
			RequestSettings request = new RequestSettings(context.TT());
			qWi.y(context, request);
			request.GH(string.Concat(new string[]
			{
				"https://api.sendgrid.com/v3/marketing/stats/automations/export?timezone=",
				timezone,
				"&ids=",
				campaignId
			}));
			HttpRequestClient client = new HttpRequestClient(request);
			pm response = new pm();
			client.G(response);
			client.J();
			string disposition = TextHelpers.rV(client.Y().qT("content-disposition"));
			if (!TextHelpers.oW(disposition) && TextHelpers.ai(disposition, "attachment", true))
			{
				string[] parts = TextHelpers.rS(disposition, "=");
				// Only a header that splits into more than one piece gives a name. The piece at
				// index 1 feeds LastSegment, cut at its first ';'.
				if (parts.Length > 1)
				{
					string[] nameParts = TextHelpers.rS(TextHelpers.ac(parts[1], "\"", ""), ";");
					fileName = DownloadCampaignAutomationStatsObject.LastSegment(nameParts[0]);
				}
			}
			string downloadTo = context.Tn("DownloadTo");
			// DownloadTo must hold at least one character, because its last character is read
			// directly.
			char lastChar = downloadTo[downloadTo.Length - 1];
			// Adds a backslash only when none is present. "C:\out" with "stats.csv" gives
			// "C:\out\stats.csv"; "C:\out/" keeps its slash and gives "C:\out/stats.csv".
			string filePath = (lastChar == '\\' || lastChar == '/' ? downloadTo : (downloadTo + "\\")) + fileName;
			byte[] data = response.V();
			LocalFiles.FH(context, data, filePath, 2);
			context.BH("Success", this.failed ? "False" : "True");
			context.Ts();
		}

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
			string result = "";
			return result;
		}

		/// <summary>
		/// Keeps the text after the last '\', '/' or ':'. "..\x\stats.csv" gives "stats.csv",
		/// "a/b/" gives "", and "c:.." gives "", because a trimmed "." or ".." is dropped.
		/// Otherwise the untrimmed segment is returned.
		/// </summary>
		private static string LastSegment(string name)
		{
			int index = name.LastIndexOfAny(new char[] { '\\', '/', ':' });
			string segment = index >= 0 ? name.Substring(index + 1) : name;
			string trimmed = segment.Trim();
			return (trimmed == "." || trimmed == "..") ? "" : segment;
		}

		private bool failed = false;
	}
}
