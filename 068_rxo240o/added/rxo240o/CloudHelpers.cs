using System;
using System.Text.RegularExpressions;

namespace rxo240o {
	/// <summary>
	/// The credential checks of the Azure clients (FileShareStorageClient): I(known, scheme, chosen, value) tells whether a credential is the
	/// one to use (the chosen scheme when it is known, else whichever credential is present); I(value, name) requires it.
	/// </summary>
	internal static class iDA {
		public static bool I(bool knownScheme, string scheme, string authScheme, string value) {
			return knownScheme ? string.Equals(scheme, authScheme, StringComparison.OrdinalIgnoreCase) : !PY.FM(value);
		}

		public static void I(string value, string name) {
			if(PY.FM(value)) {
				throw new fl(name + " is required.");
			}
		}
	}

	/// <summary>
	/// Passes a cloud configuration's proxy (k), firewall (a), TLS (I) and log (b) settings to its client. The stand-in
	/// clients of this part reach no network, so there is nothing for them to take.
	/// </summary>
	internal static class iRJ {
		public static void k(iRR client, RemoteSourceSettings config) { }

		public static void a(iRR client, RemoteSourceSettings config) { }

		public static void I(iRR client, RemoteSourceSettings config) { }

		public static void b(iRR client, RemoteSourceSettings config) { }
	}

	/// <summary>
	/// The request options of a data-lake request (iRP): B(...) takes the connection, the table's settings, the address,
	/// the account, the method, the headers and the body length (-1 without a body).
	/// </summary>
	internal static class NMQ {
		public static iN B(EvdeFen.Sql.IDataConnection connection, OperationRecord schema, string url, string account, string method, SettingsMap headers, int length) {
			iN options = new iN();
			options.Connection = connection;
			options.Schema = schema;
			options.Url = url;
			options.Account = account;
			options.Method = method;
			options.Headers = headers;
			options.Length = length;
			return options;
		}
	}

	/// <summary>The options NMQ.B gives a data-lake request (JQ).</summary>
	internal partial class iN {
		public EvdeFen.Sql.IDataConnection Connection;
		public OperationRecord Schema;
		public string Url;
		public string Account;
		public string Method;
		public SettingsMap Headers;
		public int Length;
	}

	/// <summary>The TLS validators: y is the one that checks a server certificate the usual way.</summary>
	internal static class il {
		public static readonly iD y = new iD();
	}

	/// <summary>Wildcard names: r(name, mask, ignoreCase) tells whether name matches mask ('*' any run, '?' one character).</summary>
	internal static class hZN {
		public static bool r(string name, string mask, bool ignoreCase) {
			string pattern = "^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return Regex.IsMatch(name, pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
	}

	/// <summary>
	/// The S/MIME step of the mail encoder (MimePart): F(encoder, utilities, output) would sign or encrypt the encoded
	/// stream. The part holds no S/MIME engine; the stream stays as it is.
	/// </summary>
	internal static class hNv {
		public static void F(MimePart encoder, SvC utilities, TextBuffer output) { }
	}

	/// <summary>
	/// The OpenPGP key writer (PgpPublicKeyPacket): L(key, output) writes a key's material. The part holds no PGP engine, so nothing is written.
	/// </summary>
	internal static class hlM {
		public static void L(object key, TextBuffer output) { }
	}

	/// <summary>A cloud client typed by its entry, folder and listing types (Nxe casts its providers to it).</summary>
	internal class NUl<TEntry, TFolder, TList> : NUe {
		public void c(object settings) { }
	}

	/// <summary>The archive's time conversions (hRN): a(time) and c(time) give an entry's time as the archive keeps it.</summary>
	internal static class hZf {
		public static long a(long time) {
			return time;
		}

		public static long c(long time) {
			return time;
		}
	}

	/// <summary>The storage-listing entries read as their names (Nxe reads p(), the entry's key).</summary>
	internal static class SgREntries {
		public static string p(this SgR entry) {
			return entry.Name();
		}
	}
}
