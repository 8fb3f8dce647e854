/*
 * Shows a license-required dialog when the license check throws and, if the user clicks OK, opens
 * a web page whose query carries the platform, an error letter, the node id and the check string.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using App.Cryptography;

namespace System.Data.CData.AzureTables
{
  [System.ComponentModel.Browsable(false)]
  [System.Runtime.InteropServices.ComVisible(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
 public class Nuget {
    public static void CheckNugetLicense(string plat) {
      String caption = "CData ADO.NET Provider for Azure Table Storage 2022";
      int code = 0;
      string checkStr = null;

      try {
        // code and checkStr are passed by reference, so values set before the throw reach the
        // catch block.
        LicenseValidator.x(0, null, ref code, ref checkStr, false);
      } catch (Exception) {
        // Maps the numeric code to a letter: 0 gives A, 2 gives C.
        char errorCode = (char)('A' + code);

        String errMsg = "A valid license must be installed before using this" +
                        " product. Click OK below to visit our site and obtain" +
                        " trial keys. [Code {0}: NodeId: {1}]";
        if (MessageBox.Show(String.Format(errMsg, errorCode, LicenseEncoder.jj()), caption, MessageBoxButtons.OKCancel) == DialogResult.OK) {
          String url = "http://www.cdata.example/lic/?prod=CARHA";

          if (!string.IsNullOrEmpty(plat)) {
            url += "&a=" + Uri.EscapeDataString(plat);
          }

          url += "&code=" + errorCode + "&bld=8398&nodeid=" + LicenseEncoder.jj() + "&sno=" + checkStr;

          Process.Start(url);
        }
      }
    }
  }


}
