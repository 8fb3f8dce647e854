using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace System.Data.CData.Components {
	/// <summary>One "name=value" of a connection string (Attribute, Value).</summary>
	internal sealed class ConnectionStringProperty {
		public readonly string Attribute;
		public readonly string Value;

		public ConnectionStringProperty(string attribute, string value) {
			Attribute = attribute;
			Value = value;
		}
	}

	/// <summary>Writes a connection string: Add adds a pair (a null value leaves it out), Build writes them in order.</summary>
	internal sealed class ConnectionStringBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public void Add(string key, string value) {
			if (value != null) {
				DbConnectionStringBuilder.AppendKeyValuePair(text, key, value);
			}
		}

		public string Build() {
			return text.ToString();
		}
	}

	/// <summary>
	/// Reads a connection string pair by pair (Next; null when none are left): "name=value" pairs apart by ';', a value
	/// in single or double quotes (the quote doubled inside it), other values and the names without their outer blanks.
	/// </summary>
	internal sealed class ConnectionStringParser {
		private readonly string text;
		private int at;

		public ConnectionStringParser(string text) {
			this.text = text ?? "";
		}

		public ConnectionStringProperty Next() {
			while (at < text.Length && (text[at] == ';' || char.IsWhiteSpace(text[at]))) at++;
			if (at >= text.Length) return null;
			int equals = text.IndexOf('=', at);
			if (equals < 0) {
				throw new ArgumentException("Format of the initialization string does not conform to specification starting at index " + at.ToString(CultureInfo.InvariantCulture) + ".");
			}
			string key = text.Substring(at, equals - at).Trim();
			at = equals + 1;
			while (at < text.Length && text[at] == ' ') at++;
			StringBuilder value = new StringBuilder();
			if (at < text.Length && (text[at] == '"' || text[at] == '\'')) {
				char quote = text[at++];
				while (at < text.Length) {
					if (text[at] == quote) {
						if (at + 1 < text.Length && text[at + 1] == quote) {
							value.Append(quote);
							at += 2;
							continue;
						}
						at++;
						break;
					}
					value.Append(text[at++]);
				}
				while (at < text.Length && text[at] != ';') at++;
			} else {
				int end = text.IndexOf(';', at);
				if (end < 0) end = text.Length;
				value.Append(text.Substring(at, end - at).Trim());
				at = end;
			}
			return new ConnectionStringProperty(key, value.ToString());
		}
	}
}
