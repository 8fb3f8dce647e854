/*
 * Runs the license check for package use. If LicenseValidator.m throws, it shows a dialog with an
 * error code and the node id from KeyEncoder.g. Choosing OK opens the licensing page with those
 * values in the query string.
 */
namespace System.Data.CData.GoogleSearch
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using App.Sorting;
	using global::EvdeFen.Sql;

    [
        ComVisibleAttribute(false),
        EditorBrowsableAttribute(EditorBrowsableState.Never),
        BrowsableAttribute(false)
    ]
    public class Nuget
    {
        
		public static void
		CheckNugetLicense(string plat)
		{
			string nuget_productname = "CData ADO.NET Provider for Google Search 2022";

			Int32 errorCode = 0;
			string serialNumber = null;

			try {
				
				LicenseValidator.m(0, null, ref errorCode, ref serialNumber, false);
			
			} catch (Exception) {
				
				// The letter is 'A' offset by errorCode as the call left it, so 0 gives 'A' and 2
				// gives 'C'.
				var code = (char)('A' + errorCode);
                var licensing_url = "http://licensing.example/lic/?prod=BLRHA";

                var msg = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
				if (MessageBox.Show(String.Format(msg, code, KeyEncoder.g()), nuget_productname, MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
				    // The platform goes in only when non-empty. Code, build number, node id and
				    // serial number are always appended.
				    if (!String.IsNullOrEmpty(plat)) licensing_url += "&a=" + plat;
					licensing_url += "&code=" + code + "&bld=8257&nodeid=" + KeyEncoder.g() + "&sno=" + serialNumber;
					Process.Start(licensing_url);
				}
			}

		}
    }
}
