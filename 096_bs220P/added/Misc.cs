// The part's helpers of its stored procedures and row transforms: value lists, request addresses from templates,
// the files a procedure reads and writes, and the column mappings of its transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace bs220P {
	internal partial class WK {
		/// <summary>The parts of a text between separators (empty parts left out when removeEmpty is set).</summary>
		public static string[] yt(string value, bool removeEmpty, string separator) {
			return hq(value) ? new string[0] : value.Split(new string[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>The bytes of base64 text.</summary>
		public static byte[] sh(string value) { return Convert.FromBase64String(value); }

		/// <summary>A value without the spaces around it.</summary>
		public static string Fs(string value) { return value == null ? null : value.Trim(); }

		/// <summary>A value as a message shows it.</summary>
		public static string sn(string value) { return value; }
	}

	internal partial class IM {
		/// <summary>A table's column definitions, through the context's connection.</summary>
		public static ColumnDefinitions p(OperationContext context, string table) { return B((IDataConnection)context.PJ("connection"), table); }

		/// <summary>Gives each column that names an internal field (the extra info named) that field's value.</summary>
		public static void p(CxL names, ColumnDefinitions table, string info) {
			foreach (ColumnInfo column in table.k()) {
				string field = column.GetExtraInfo(info);
				if (!WK.hq(field) && names.B(field) != null) {
					names.B(column.GetColumnName(), names.B(field));
				}
			}
		}

		/// <summary>Maps each column that mirrors a field of the row (the extra info named) to that field's index.</summary>
		public static void w(CxL names, ColumnDefinitions table, SqlStatement statement, CxL columns, string info) {
			foreach (ColumnInfo column in table.k()) {
				string field = column.GetExtraInfo(info);
				if (!WK.hq(field) && names.B(field) != null) {
					columns.B(column.GetColumnName(), field);
				}
			}
		}

		/// <summary>Gives the mapped columns (w) the values of their fields in this row.</summary>
		public static void j(CxL names, CgM values, CxL columns) {
			foreach (DictionaryEntry column in columns) {
				object index = names.B(column.Value);
				if (index != null) {
					names.B(column.Key, index);
				}
			}
		}

		/// <summary>The address with the parameters' values in its {name} places; the parameters used are taken out.</summary>
		public static string qq(RtV<RequestParameter> parameters, string template) {
			string url = template;
			foreach (RequestParameter parameter in new List<RequestParameter>(parameters)) {
				if (url.IndexOf("{" + parameter.B + "}", StringComparison.OrdinalIgnoreCase) >= 0) {
					url = url.Replace("{" + parameter.B + "}", WK.hV(parameter.P));
					parameters.Remove(parameter);
				}
			}
			return url;
		}

		/// <summary>The query string of the parameters left.</summary>
		public static string qq(RtV<RequestParameter> parameters) { return qo(parameters, false); }

		/// <summary>The first address whose every {name} place a parameter fills (qq), else the last.</summary>
		public static string qu(RtV<RequestParameter> parameters, params string[] templates) {
			for (int i = 0; i < templates.Length; i++) {
				RtV<RequestParameter> left = new RtV<RequestParameter>();
				foreach (RequestParameter parameter in parameters) {
					left.Add(parameter);
				}
				string url = qq(left, templates[i]);
				if (url.IndexOf('{') < 0 || i == templates.Length - 1) {
					qq(parameters, templates[i]);
					return url;
				}
			}
			return null;
		}
	}

	/// <summary>The files a procedure reads and writes (the mode and flag are the script's file options).</summary>
	internal partial class Mh {
		public static byte[] C(OperationContext context, string path, int mode) { return File.ReadAllBytes(path); }
		public static string f(OperationContext context, string path, int mode) { return File.ReadAllText(path); }
		public static void V(OperationContext context, byte[] data, string path, int mode, bool overwrite) { File.WriteAllBytes(path, data); }
	}

	/// <summary>Reads an exchange's answer: l sends it as a GET and gives the text, N the bytes of its last answer.</summary>
	internal partial class Cs {
		private HttpExchange exchange;

		public string l(HttpExchange exchange) {
			this.exchange = exchange;
			return exchange.Send("GET");
		}

		public byte[] N() { return exchange.Answer; }
	}
}

namespace bs220P {
	internal partial class WK {
		/// <summary>The names as an array of their own.</summary>
		public static string[] si(string[] names) { return (string[])names.Clone(); }

		/// <summary>A list of date formats separated by ";" (each trimmed when trim is set).</summary>
		public static string[] jM(string formats, bool trim) {
			string[] list = yt(formats, true, ";");
			for (int i = 0; trim && i < list.Length; i++) {
				list[i] = list[i].Trim();
			}
			return list;
		}

		/// <summary>Text as base64 (of its UTF-8 bytes).</summary>
		public static string Fd(string text) { return Fa(System.Text.Encoding.UTF8.GetBytes(text ?? "")); }

		/// <summary>A header cell's text without the spaces around it.</summary>
		public static string sr(string text) { return text.Trim(); }

		/// <summary>A header cell's text on one line.</summary>
		public static string ss(string text) { return text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '); }

		/// <summary>A currency amount as a plain number ("$1,234.50" gives "1234.50"); other text as it stands.</summary>
		public static string hi(string value) {
			System.Text.StringBuilder number = new System.Text.StringBuilder();
			foreach (char c in value) {
				if (char.IsDigit(c) || c == '.' || c == '-') {
					number.Append(c);
				}
			}
			decimal result;
			return decimal.TryParse(number.ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result) ? number.ToString() : value;
		}

		/// <summary>Whether two texts are the same, ignoring case.</summary>
		public static bool hR(string a, string b) { return hf(a, b); }
	}

	internal partial class IM {
		/// <summary>A table's columns, through the context's connection.</summary>
		public static ColumnInfo[] V(OperationContext context, string table) { return p(context, table).k(); }
	}

	/// <summary>The script cache's names: n the prefix of its keys, NN a cache file's full path, Nx a list's entries.</summary>
	internal partial class CBP {
		public static string n() { return "cache"; }
		public static string NN(ScriptRun context, string file) { return Path.GetFullPath(file); }
		public static CgM Nx(string list, string separator) {
			CgM items = new CgM();
			foreach (string item in WK.yt(list, true, separator)) {
				items.Add(item.Trim());
			}
			return items;
		}
	}

	/// <summary>The clock: q is now, in milliseconds since 1970 (UTC).</summary>
	internal partial class CgD {
		public static long q() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
	}
}

namespace bs220P {
	/// <summary>Rows: Y makes an empty one.</summary>
	internal partial class RWP {
		public static Record Y() { return new Record(); }
	}

	/// <summary>A type name's data type code (System.Data.DbType; text for a name it does not know).</summary>
	internal partial class RCe {
		public static int W(string typeName) {
			System.Data.DbType type;
			return (int)(Enum.TryParse(typeName, true, out type) ? type : System.Data.DbType.String);
		}
	}

	/// <summary>Random bytes (gY: that many).</summary>
	internal partial class KLI {
		public static byte[] gY(int count) {
			byte[] bytes = new byte[count];
			using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>The query slicer's settings (SmartsheetQuerySlicer): Y names, per table, the columns a query is sliced by.</summary>
	internal class CzL {
		public readonly Rzh<string, string[]> Y = new Rzh<string, string[]>();
		public virtual void uL() { }
	}

	/// <summary>The transform sink of a request (KYU.dak): Default passes the rows on as they come.</summary>
	internal class KYQ {
		public static readonly KYQ Default = new KYQ();
	}

	/// <summary>The next-page address of a paged result (Fv sets it).</summary>
	internal partial class zQ {
		public string Next;
		public void Fv(string url) { Next = url; }
	}

	/// <summary>
	/// Signs data with the private key of a certificate store (a PKCS#12 file with its password): n(2) selects
	/// RSA-SHA256, g loads the store, E adds the data, n() ends, W gives the signature.
	/// </summary>
	internal partial class CertificateSigner {
		private readonly MemoryStream data = new MemoryStream();
		private System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;
		private byte[] signature;

		public CertificateSigner(LLI unused, object owner) { }

		public void n(int algorithm) { }

		public void g(int storeType, string storePath, string storeSubject, string storePassword) {
			certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(storePath, storePassword);
		}

		public void E(byte[] bytes) { data.Write(bytes, 0, bytes.Length); }

		public void n() {
			using (System.Security.Cryptography.RSA rsa = System.Security.Cryptography.X509Certificates.RSACertificateExtensions.GetRSAPrivateKey(certificate)) {
				signature = rsa.SignData(data.ToArray(), System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
			}
		}

		public byte[] W() { return signature; }
	}

	/// <summary>The signer's owner (none).</summary>
	internal partial class LLI {
	}
}
