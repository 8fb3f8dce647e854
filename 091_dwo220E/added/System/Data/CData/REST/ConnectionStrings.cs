using System;
using System.Text;

namespace System.Data.CData.REST {
	/// <summary>
	/// Writes key=value pairs as a connection string: "key=value;" each, a value holding ';', '=', quotes or outer
	/// spaces in double quotes (inner double quotes doubled); a null value is written empty.
	/// </summary>
	internal class CStringBuilder {
		internal sealed class KeyValue {
			public string key;
			public string val;

			public KeyValue(string key, string val) {
				this.key = key;
				this.val = val;
			}
		}

		private readonly StringBuilder text = new StringBuilder();

		public void Append(string key, string val) {
			val = val ?? "";
			if(val.IndexOfAny(new char[] { ';', '=', '"', '\'' }) >= 0 || val.Trim().Length != val.Length) {
				val = "\"" + val.Replace("\"", "\"\"") + "\"";
			}
			text.Append(key).Append('=').Append(val).Append(';');
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// Reads the key=value pairs of a connection string one at a time (DrainToken; null at the end). Pairs are
	/// separated by ';'; a value in single or double quotes runs to the closing quote (a doubled quote stands for
	/// one); keys and unquoted values are trimmed; empty pairs are skipped.
	/// </summary>
	internal class CDbParameter {
		private readonly string text;
		private int position;

		public CDbParameter(string text) {
			this.text = text ?? "";
		}

		public CStringBuilder.KeyValue DrainToken() {
			while(position < text.Length) {
				int equals = text.IndexOf('=', position);
				int semicolon = text.IndexOf(';', position);
				if(equals < 0 || (semicolon >= 0 && semicolon < equals)) {
					// a pair without '=' (or an empty one) is skipped
					position = semicolon < 0 ? text.Length : semicolon + 1;
					continue;
				}
				string key = text.Substring(position, equals - position).Trim();
				position = equals + 1;
				string value = ReadValue();
				if(key.Length > 0) {
					return new CStringBuilder.KeyValue(key, value);
				}
			}
			return null;
		}

		private string ReadValue() {
			while(position < text.Length && char.IsWhiteSpace(text[position])) {
				position++;
			}
			if(position < text.Length && (text[position] == '"' || text[position] == '\'')) {
				char quote = text[position++];
				StringBuilder value = new StringBuilder();
				while(position < text.Length) {
					char c = text[position++];
					if(c == quote) {
						if(position < text.Length && text[position] == quote) {
							value.Append(quote);
							position++;
							continue;
						}
						break;
					}
					value.Append(c);
				}
				int end = text.IndexOf(';', position);
				position = end < 0 ? text.Length : end + 1;
				return value.ToString();
			}
			int semicolon = text.IndexOf(';', position);
			string plain = semicolon < 0 ? text.Substring(position) : text.Substring(position, semicolon - position);
			position = semicolon < 0 ? text.Length : semicolon + 1;
			return plain.Trim();
		}
	}
}
