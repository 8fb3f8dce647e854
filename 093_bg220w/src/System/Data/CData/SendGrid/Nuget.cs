/*
 * Runs a license check and, when it throws, shows an OK/Cancel dialog; choosing OK opens a web
 * page whose query carries the platform, failure code, node id and serial. Because code and sno
 * are passed by reference, any values the checker set before throwing reach the message and link.
 */
using System;
using System.Data.CData.SendGrid;
using System.ComponentModel;
using System.Runtime.InteropServices;



using System.Runtime.CompilerServices;
using ProviderCore;

namespace System.Data.CData.SendGrid
{
  [Browsable(false)]
  [ComVisible(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class Nuget
  {

    public static void CheckNugetLicense(string plat)
    {
      string caption = "CData ADO.NET Provider for SendGrid 2022";
      int code = 0;
      string sno = null;
      try {
        LicenseChecker.Check(0, null, ref code, ref sno, false);
      } catch (Exception) {
        // Turns the numeric code into a letter, so 0 gives A and 2 gives C.
        char licCode = (char)('A' + code);
        string message = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
        if (System.Windows.Forms.MessageBox.Show(string.Format(message, licCode, KeyUtil.GetNodeId()), caption, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
          string link = "http://www.licensing.example/lic/?prod=BGRHA";
          if (!string.IsNullOrEmpty(plat)) { link += "&a=" + plat; }
          link = link + "&code=" + licCode + "&bld=8257&nodeid=" + KeyUtil.GetNodeId() + "&sno=" + sno;
          System.Diagnostics.Process.Start(link);
        }
      }
    }
  }
}
