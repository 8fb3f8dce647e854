/*
 * Runs a license check and, only if it throws, shows an OK/Cancel dialog; OK opens a licensing
 * page whose query string carries the platform, code letter, node id and serial number.
 */
namespace System.Data.CData.D365BusinessCentral
{
	/// <exclude/>
	[System.Runtime.InteropServices.ComVisible(false)]
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Nuget
	{
		public static void CheckNugetLicense(string plat)
		{
			string msgtitle = "CData ADO.NET Provider for Microsoft Dynamics 365 Business Central 2022";
			int licenseCode = 0;
			string sn = null;

			try { fbo220A.MfT.M(0, null, ref licenseCode, ref sn, false); }
			catch (Exception)
			{
				// licenseCode, passed by ref, becomes a letter counted from 'A': 0 gives 'A' and 3
				// gives 'D'.
				char chLicenseCode = (char)('A' + licenseCode);
				string msg = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
				if (System.Windows.Forms.MessageBox.Show(string.Format(msg, chLicenseCode, fbo220A.lTO.d()), msgtitle, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
				{
					string licenseURLBase = "http://www.provider-licensing.example/lic/?prod=FBRHA";
					// The platform parameter is added only when plat is non-empty.
					if (!string.IsNullOrEmpty(plat)) {
						licenseURLBase += "&a=" + plat;
					}
					var licURL = licenseURLBase + "&code=" + chLicenseCode + "&bld=8257&nodeid=" + fbo220A.lTO.d() + "&sno=" + sn;
					System.Diagnostics.Process.Start(licURL);
				}
			}
		}
	}
}
