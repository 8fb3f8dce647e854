/*
 * Exposes a public parameterless constructor and one shared, static instance of this class.
 */
using System.Data.Common;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Transactions;

namespace djo250e
{
    internal sealed partial class xyj : jhV
    {
		public xyj()
		{
		}

		/// <summary>
		/// Built during type initialization; not readonly, so it can be replaced.
		/// </summary>
		public static xyj K = new xyj();
	}
}
