/*
 * Checks for a license when the provider is used and, on failure, offers to open the vendor's
 * trial-key page in a browser.
 */
using System.ComponentModel;
using System.Data.Common;
using System.Runtime.InteropServices;
using System;
using System.Windows.Forms;
using System.Diagnostics;

using SquareConnector;
namespace System.Data.CData.Square
{
  [ComVisible(false)]
  [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
  public class Nuget
  {
    public static void CheckNugetLicense(string plat) {
      string title = "CData ADO.NET Provider for Square 2023";
	  int code = 0;
	  string sno = null;
      try {
        // code and sno are passed by ref so the validator can set them before throwing; any
        // exception counts as no valid license and is not rethrown.
        LicenseKeyValidator.f(0, null, ref code, ref sno, false);
      }
      catch (System.Exception) {
		// Turns the numeric code into a letter, so code 2 becomes 'C'; if the validator threw
		// before setting it, the letter is 'A'.
		char letter = (char)('A'+code);
        string message = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";

        if (MessageBox.Show(String.Format(message, letter, LicenseUtil.M()), title, MessageBoxButtons.OKCancel) == DialogResult.OK) {
		  string site = "http://www.licensing.example/lic/?prod=CRRJA";
		  if (!String.IsNullOrEmpty(plat)) {
		    site += "&a=" + Uri.EscapeDataString(plat);
		  }
          site += "&code=" + letter + "&bld=8771&nodeid=" + LicenseUtil.M() + "&sno=" + sno;
          Process.Start(site);
        }

      }
    }
  }
}
