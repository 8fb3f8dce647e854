using System;
using System.Text;

namespace ft220W {
	/// <summary>Reads a connection string ("name=value;...", values may be quoted with ' or ") one setting at a time.</summary>
	internal class oNh {
		private readonly string text;
		private int at;

		public oNh() : this("") {
		}

		public oNh(string text) {
			this.text = text ?? "";
		}

		/// <summary>The next setting, or null at the end.</summary>
		public virtual oNT k() {
			while (at < text.Length) {
				int equals = text.IndexOf('=', at);
				if (equals < 0) {
					return null;
				}
				string name = text.Substring(at, equals - at).Trim(' ', ';', '\t', '\r', '\n');
				at = equals + 1;
				string value = Value();
				if (name.Length > 0) {
					return new oNT { v = name, Y = name, X = value };
				}
			}
			return null;
		}

		private string Value() {
			while (at < text.Length && char.IsWhiteSpace(text[at])) {
				at++;
			}
			StringBuilder value = new StringBuilder();
			if (at < text.Length && (text[at] == '"' || text[at] == '\'')) {
				char quote = text[at++];
				while (at < text.Length) {
					char c = text[at++];
					if (c == quote) {
						if (at < text.Length && text[at] == quote) {
							value.Append(quote);
							at++;
							continue;
						}
						break;
					}
					value.Append(c);
				}
				int end = text.IndexOf(';', at);
				at = end < 0 ? text.Length : end + 1;
				return value.ToString();
			}
			int semicolon = text.IndexOf(';', at);
			string rc = (semicolon < 0 ? text.Substring(at) : text.Substring(at, semicolon - at)).Trim();
			at = semicolon < 0 ? text.Length : semicolon + 1;
			return rc;
		}
	}

	/// <summary>One setting of a connection string: its name (v, Y) and its value (X).</summary>
	internal class oNT {
		public string v;
		public string X;
		public string Y;
	}

	/// <summary>Writes settings back into a connection string, in the order they were given.</summary>
	internal class oNF {
		private readonly StringBuilder text = new StringBuilder();

		public virtual void i(object name, object value) {
			string s = Convert.ToString(value);
			if (s != null && (s.IndexOf(';') >= 0 || s.IndexOf('"') >= 0 || s.IndexOf('\'') >= 0 || s.Trim() != s)) {
				s = "\"" + s.Replace("\"", "\"\"") + "\"";
			}
			text.Append(name).Append('=').Append(s).Append(';');
		}

		public virtual string H() {
			return text.ToString();
		}
	}
}
