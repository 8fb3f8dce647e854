using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace rqo220f {
	/// <summary>An error of the component library: its message (nothing reads the code).</summary>
	internal class ComponentException : Exception {
		public ComponentException(int code, string message) : base(message) {
		}
	}

	/// <summary>An error of a QuickBooks component (a qbXML version or field rule).</summary>
	internal class QbComponentException : ComponentException {
		public QbComponentException(int code, string message) : base(code, message) {
		}
	}

	/// <summary>A component error as the component's wrapper gives it on (the ComponentException it wraps).</summary>
	internal class ComponentWrapperException : Exception {
		public ComponentWrapperException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>An operation's error: the failure of a step (its message), or a message.</summary>
	internal class OperationException : Exception {
		public OperationException(Exception inner) : base(inner.Message, inner) {
		}

		public OperationException(string message) : base(message) {
		}
	}

	/// <summary>An error a formatter or script raises, with the code (or source) it names.</summary>
	internal class ScriptException : Exception {
		private readonly string code;

		public ScriptException(string code, string message) : base(message) {
			this.code = code;
		}

		public ScriptException(string code, string message, string location) : base(location == null ? message : message + " " + location) {
			this.code = code;
		}

		public string a() {
			return code;
		}

		public string y() {
			return Message;
		}
	}

	/// <summary>The errors an operation raises: k gives one with its code and formatted message.</summary>
	internal static class OperationErrors {
		public static ScriptException k(string code, string message, params object[] args) {
			return new ScriptException(code, args == null || args.Length == 0 ? message : string.Format(message, args));
		}
	}

	/// <summary>The MD5 hash of a text (UTF-8).</summary>
	internal static class Md5Hash {
		public static byte[] IH(string text) {
			using (MD5 md5 = MD5.Create()) return md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
		}
	}

	/// <summary>The string, number and byte helpers the part's files call.</summary>
	internal static class StringUtil {
		/// <summary>Null or empty.</summary>
		public static bool oC(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value, or the default when it is empty.</summary>
		public static string Kl(string value, string defaultValue) {
			return oC(value) ? defaultValue : value;
		}

		/// <summary>Equal, ignoring case.</summary>
		public static bool Kr(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool KV(string a, string b) {
			return Kr(a, b);
		}

		/// <summary>Where the text occurs in the value, ignoring case; -1 if not.</summary>
		public static int KY(string value, string text) {
			return value == null ? -1 : value.IndexOf(text, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value as an integer, or the default when it is not one.</summary>
		public static int KS(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static int oS(string value) {
			return KS(value, 0);
		}

		/// <summary>The value as a boolean, or the default when it is empty.</summary>
		public static bool Ku(string value, bool defaultValue) {
			if (oC(value)) return defaultValue;
			return Kr(value, "true") || value == "1" || Kr(value, "yes");
		}

		public static bool KN(string value, bool defaultValue) {
			return Ku(value, defaultValue);
		}

		/// <summary>The value as a number, or the default when it is not one.</summary>
		public static double b(string value, double defaultValue, IFormatProvider provider) {
			double result;
			return double.TryParse(value, NumberStyles.Float, provider, out result) ? result : defaultValue;
		}

		/// <summary>The value escaped for XML text.</summary>
		public static string x(string value) {
			return value == null ? "" : System.Security.SecurityElement.Escape(value);
		}

		public static string x(string value, bool attribute, bool trim) {
			return x(trim && value != null ? value.Trim() : value);
		}

		public static string EE(string value) {
			return x(value);
		}

		/// <summary>The value escaped for a JSON string.</summary>
		public static string oQ(string value) {
			if (value == null) return "";
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
		}

		/// <summary>The name as an attribute name: lower case.</summary>
		public static string oM(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		/// <summary>The text of a boolean value as the scripts write it.</summary>
		public static string oL(object value) {
			return value == null ? "" : value.ToString().ToLowerInvariant();
		}

		/// <summary>The text, empty for none.</summary>
		public static string RR(string value) {
			return value ?? "";
		}

		public static byte[] gI(string value, string encoding) {
			return Encoding.GetEncoding(encoding).GetBytes(value ?? "");
		}

		public static string Ey(byte[] data) {
			return Convert.ToBase64String(data);
		}

		public static byte[] Eu(string value) {
			return Convert.FromBase64String(value);
		}

		/// <summary>The error's message.</summary>
		public static string RT(Exception error) {
			return error == null ? null : error.Message;
		}

		/// <summary>The name of the object that raises an error.</summary>
		public static string RM(object source) {
			return source == null ? "" : source.GetType().Name;
		}

		/// <summary>The words of a list separated by commas (trimmed when asked).</summary>
		public static string[] gb(string value, bool trim) {
			if (value == null) return new string[0];
			string[] parts = value.Split(',');
			if (trim) for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Trim();
			return parts;
		}

		/// <summary>The parts of a value around a separator (trimmed when asked); none for no value.</summary>
		public static string[] dc(string value, bool trim, string separator) {
			if (value == null) return null;
			string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
			if (trim) for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Trim();
			return parts;
		}

		/// <summary>The keys in their order, without repeats.</summary>
		public static string[] RE(string[] keys) {
			List<string> list = new List<string>();
			foreach (string key in keys) if (!list.Contains(key)) list.Add(key);
			return list.ToArray();
		}

		public static string ER(string value) {
			return value;
		}

		/// <summary>A map from a script keyword's table of names.</summary>
		public static ValueWalker RK<K, V>(object table) {
			return table as ValueWalker ?? new ValueWalker();
		}
	}

	/// <summary>
	/// The item an operation runs on: its input attributes (Ez; a repeated attribute's values by index with qI and
	/// their count with Ey) and the rows it gives back (qR sets an attribute of the row being written, hn pushes it,
	/// hA starts a new one).
	/// </summary>
	internal class OperationItem {
		private readonly Dictionary<string, List<string>> inputs = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

		public OperationItem() {
		}

		/// <summary>Adds a value of an input attribute.</summary>
		public void Set(string name, string value) {
			List<string> values;
			if (!inputs.TryGetValue(name, out values)) inputs[name] = values = new List<string>();
			values.Add(value);
		}

		/// <summary>The names of the input attributes, in the order given.</summary>
		internal IEnumerable<string> Names() {
			return inputs.Keys;
		}

		public string Ez(string name) {
			List<string> values;
			return inputs.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
		}

		public string qI(string name, int index) {
			List<string> values;
			return inputs.TryGetValue(name, out values) && index >= 0 && index < values.Count ? values[index] : null;
		}

		public int Ey(string name) {
			List<string> values;
			return inputs.TryGetValue(name, out values) ? values.Count : 0;
		}

		/// <summary>Sets a value of a repeated attribute of the row being written (its index from 0; name#1 is the first).</summary>
		public void CF(string name, string value, int index) {
			row[name + "#" + (index + 1)] = value;
		}

		public void qR(string name, string value) {
			row[name] = value;
		}

		public void hn() {
			rows.Add(row);
			row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		public void hA(object template) {
			row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>The rows written back.</summary>
		public List<Dictionary<string, string>> Rows {
			get { return rows; }
		}
	}

	/// <summary>
	/// The QuickBooks object of an operation (an object name such as Customer, its type List or Txn, and its fields),
	/// sent as qbXML requests to QuickBooks through the Remote Connector whose URL the connection string gives
	/// (URL, User, Password). Rj sets a configuration setting ("Name=Value") or reads one; Rq and Rw give the last
	/// request and response.
	/// </summary>
	internal class QbObject {
		private string connection = "";
		private readonly Dictionary<string, string> config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> fieldOrder = new List<string>();
		private string objectName = "";
		private string objectType = "";
		private string lastRequest = "";
		private string lastResponse = "";
		private readonly OperationItem request;

		public QbObject(OperationItem request) {
			this.request = request;
			string conn = request.Ez("conn");
			if (!StringUtil.oC(conn)) Rl(conn);
			H(request.Ez("objectname") ?? "");
			Y(request.Ez("objecttype") ?? "");
		}

		public void Rl(string value) {
			connection = value ?? "";
		}

		public string Rj(string setting) {
			int eq = setting.IndexOf('=');
			if (eq >= 0) {
				config[setting.Substring(0, eq).Trim()] = setting.Substring(eq + 1);
				return "";
			}
			string value;
			return config.TryGetValue(setting, out value) ? value : "";
		}

		/// <summary>The connection mode: 0, a connection is opened for each request.</summary>
		public int U() {
			return 0;
		}

		/// <summary>Closes the connection to QuickBooks (none stays open between requests).</summary>
		public void b() {
		}

		public string Q() {
			return objectName;
		}

		public string M() {
			return objectType;
		}

		public void H(string name) {
			objectName = name;
		}

		public void Y(string type) {
			objectType = type;
		}

		public string i(string field) {
			string value;
			return fields.TryGetValue(field, out value) ? value : null;
		}

		public void M(string field, string value) {
			if (!fields.ContainsKey(field)) fieldOrder.Add(field);
			fields[field] = value;
		}

		public void N() {
			fields.Clear();
			fieldOrder.Clear();
		}

		public string Rq() {
			return lastRequest;
		}

		public string Rw() {
			return lastResponse;
		}

		/// <summary>The fields of the object last read, in their order.</summary>
		internal IEnumerable<KeyValuePair<string, string>> Fields() {
			foreach (string name in fieldOrder) yield return new KeyValuePair<string, string>(name, fields[name]);
		}

		/// <summary>Sets the fields the item gives (its inputs but the operation's own: id, conn, objectname, objecttype, includeretelements).</summary>
		internal void Given() {
			foreach (string name in request.Names()) {
				if (Array.IndexOf(new[] { "id", "conn", "objectname", "objecttype", "includeretelements" }, name.ToLowerInvariant()) < 0) M(name, request.Ez(name));
			}
		}

		/// <summary>Reads the object with the given id (a &lt;Name&gt;QueryRq by its ListID or TxnID).</summary>
		internal void Get(string id) {
			StringBuilder body = new StringBuilder();
			body.Append("<").Append(objectName).Append("QueryRq>");
			body.Append("<").Append(objectType).Append("ID>").Append(StringUtil.x(id)).Append("</").Append(objectType).Append("ID>");
			string include = Rj("IncludeRetElements");
			foreach (string element in StringUtil.gb(include, true)) {
				if (element.Length > 0) body.Append("<IncludeRetElement>").Append(StringUtil.x(element)).Append("</IncludeRetElement>");
			}
			body.Append("</").Append(objectName).Append("QueryRq>");
			Send(body.ToString());
		}

		/// <summary>Deletes the object last read (a ListDelRq or TxnDelRq).</summary>
		internal void Delete() {
			string id = i(objectType + "ID");
			StringBuilder body = new StringBuilder();
			body.Append("<").Append(objectType).Append("DelRq>");
			body.Append("<").Append(objectType).Append("DelType>").Append(StringUtil.x(objectName)).Append("</").Append(objectType).Append("DelType>");
			body.Append("<").Append(objectType).Append("ID>").Append(StringUtil.x(id)).Append("</").Append(objectType).Append("ID>");
			body.Append("</").Append(objectType).Append("DelRq>");
			Send(body.ToString());
		}

		/// <summary>Sends the fields set as a &lt;Name&gt;ModRq.</summary>
		internal void Update() {
			StringBuilder body = new StringBuilder();
			body.Append("<").Append(objectName).Append("ModRq><").Append(objectName).Append("Mod>");
			foreach (KeyValuePair<string, string> field in Fields()) {
				body.Append("<").Append(field.Key).Append(">").Append(StringUtil.x(field.Value)).Append("</").Append(field.Key).Append(">");
			}
			body.Append("</").Append(objectName).Append("Mod></").Append(objectName).Append("ModRq>");
			Send(body.ToString());
		}

		/// <summary>Posts a qbXML request to the Remote Connector and reads the fields of its answer.</summary>
		private void Send(string body) {
			lastResponse = "";
			string response;
			lastRequest = QbXml.Send(connection, Rj("QBXMLVersion"), body, out response);
			lastResponse = response;
			XmlElement answer = QbXml.Answer(response);
			N();
			XmlElement record = answer;
			foreach (XmlNode node in answer.ChildNodes) {
				if (node is XmlElement && node.Name.EndsWith("Ret", StringComparison.Ordinal)) { record = (XmlElement)node; break; }
			}
			foreach (XmlNode node in record.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element == null) continue;
				bool nested = false;
				foreach (XmlNode child in element.ChildNodes) {
					if (child is XmlElement) {
						nested = true;
						M(element.Name + "_" + child.Name, child.InnerText);
					}
				}
				if (!nested) M(element.Name, element.InnerText);
			}
		}
	}

	/// <summary>
	/// The base of the operations on one QuickBooks object (QbObject): read it by id (S), write its fields as a row of the
	/// item (ly), delete it (H), send its changes (N); Z and Kh log each request and response step.
	/// </summary>
	internal class ObjectOperationBase {
		protected internal virtual int Rt() {
			return 0;
		}

		/// <summary>Prepares the item for a run (nothing to keep between runs).</summary>
		public void P(OperationItem request) {
		}

		/// <summary>Whether the request was answered otherwise (as a request written to a file); here it never is.</summary>
		public bool b(QbObject item) {
			return false;
		}

		/// <summary>Logs a request step: its name before it is sent, its text after.</summary>
		public void Z(OperationItem request, string step, string requestText) {
			System.Diagnostics.Trace.WriteLine(step != null ? "QuickBooks request: " + step : requestText, "rqo220f");
		}

		/// <summary>Logs a response step.</summary>
		public void Kh(OperationItem request, string step, string responseText) {
			System.Diagnostics.Trace.WriteLine(step + (responseText == null ? "" : ": " + responseText), "rqo220f");
		}

		public void S(OperationItem request, QbObject item, string id) {
			item.Get(id);
		}

		/// <summary>Writes the object's fields as a row of the item.</summary>
		public void ly(OperationItem request, QbObject item, bool all, string step) {
			bool any = false;
			foreach (KeyValuePair<string, string> field in item.Fields()) {
				request.qR(field.Key, field.Value);
				any = true;
			}
			if (any) request.hn();
		}

		public void H(OperationItem request, QbObject item) {
			item.Delete();
		}

		/// <summary>Sets the fields to send: those the item gives.</summary>
		public void f(QbObject item) {
			item.Given();
		}

		public void N(OperationItem request, QbObject item) {
			item.Update();
		}
	}
}
