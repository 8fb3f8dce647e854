/*
 * Writes and reads connection strings made of "key=value" pairs split by semicolons. The writer
 * wraps awkward values in double quotes and doubles any double quote inside them, and the reader
 * undoes this, also accepting single quotes.
 */
using System;
using System.Text;

namespace ShopifyConnector {
	/// <summary>Writes "key=value;" pairs (Add, Build), quoting values with ; = or quotes.</summary>
	internal sealed class ConnectionStringWriter {
		private readonly StringBuilder text = new StringBuilder();

		public void Add(string key, string value) {
			// A null value writes no pair at all, not even its key.
			if (value == null) {
				return;
			}
			if (text.Length > 0) {
				text.Append(';');
			}
			// Values with edge spaces are quoted too, because the reader trims unquoted values: "
			// a" would come back as "a".
			bool quote = value.IndexOfAny(new[] { ';', '=', '"', '\'' }) >= 0 || value.Trim() != value;
			text.Append(key).Append('=').Append(quote ? "\"" + value.Replace("\"", "\"\"") + "\"" : value);
		}

		public string Build() {
			return text.ToString();
		}
	}

	internal sealed class ConnectionStringPair {
		public string Key;
		public string Value;
	}

	/// <summary>Reads "key=value;" pairs (Next); values may be quoted with " or ' (a doubled quote inside stands for one).</summary>
	internal sealed class ConnectionStringReader {
		private readonly string text;
		private int position;

		public ConnectionStringReader(string text) {
			this.text = text ?? "";
		}

		public ConnectionStringPair Next() {
			// This skips stray semicolons and whitespace between pairs; at the end of the text
			// Next returns null.
			while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position]))) {
				position++;
			}
			if (position >= text.Length) {
				return null;
			}
			// The key ends at the first '=', so a key cannot hold '=', though an unquoted value
			// can.
			int equals = text.IndexOf('=', position);
			if (equals < 0) {
				throw new ArgumentException("Invalid connection string near '" + text.Substring(position) + "'.");
			}
			ConnectionStringPair pair = new ConnectionStringPair();
			pair.Key = text.Substring(position, equals - position).Trim();
			position = equals + 1;
			while (position < text.Length && text[position] == ' ') {
				position++;
			}
			StringBuilder value = new StringBuilder();
			if (position < text.Length && (text[position] == '"' || text[position] == '\'')) {
				char quote = text[position++];
				while (position < text.Length) {
					if (text[position] == quote) {
						// A doubled quote stands for one: "a""b" reads as a"b.
						if (position + 1 < text.Length && text[position + 1] == quote) {
							value.Append(quote);
							position += 2;
							continue;
						}
						position++;
						break;
					}
					value.Append(text[position++]);
				}
				// Anything between the closing quote and the next ';' is dropped.
				while (position < text.Length && text[position] != ';') {
					position++;
				}
			} else {
				int end = text.IndexOf(';', position);
				if (end < 0) {
					end = text.Length;
				}
				value.Append(text.Substring(position, end - position).Trim());
				position = end;
			}
			pair.Value = value.ToString();
			return pair;
		}
	}
}
