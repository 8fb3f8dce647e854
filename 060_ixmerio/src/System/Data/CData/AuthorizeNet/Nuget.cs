/*
 * Checks for an installed license through ixmerio.wIr.T and, if that call throws, shows an
 * OK/Cancel dialog with a letter code. On OK, it opens a URL built from the platform, the letter
 * code, ixmerio.rqm.T() and the serial.
 */
namespace System.Data.CData.AuthorizeNet
{
	using System;

	using System.ComponentModel;

	using System.Diagnostics;

	using System.Runtime.InteropServices;

	using System.Windows.Forms;

	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[ComVisible(false)]
	public class Nuget
	{
		/// <summary>
		/// Verifies that a license is installed and, if not, offers to open the page for obtaining trial keys.
		/// </summary>
		/// <param name="plat">Identifies the deployment platform.</param>
		public static void CheckNugetLicense(string plat)
		{
			string caption = "CData ADO.NET Provider for Authorize.Net 2022";
			int code = 0;
			string serial = null;
			try
			{
				// Because code and serial are passed by ref, any values the call writes before it
				// throws are still seen by the catch block.
				ixmerio.wIr.T(0, null, ref code, ref serial, false);
			}
			catch (Exception)
			{
				// Maps the numeric code to a capital letter: 0 gives 'A' and 2 gives 'C'.
				char codeLetter = (char)(65 + code);
				string message = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
				if (MessageBox.Show(string.Format(message, codeLetter, ixmerio.rqm.T()), caption, MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					string url = "http://licensing.example/lic/?prod=CWRHA";
					// A null or empty platform leaves the "&a=" segment out of the URL.
					if (!string.IsNullOrEmpty(plat))
					{
						url = url + "&a=" + plat;
					}

					// string.Concat treats a null serial as an empty string.
					url = string.Concat(new object[] { url, "&code=", codeLetter, "&bld=8257&nodeid=", ixmerio.rqm.T(), "&sno=", serial });
					Process.Start(url);
				}
			}
		}
	}
}
