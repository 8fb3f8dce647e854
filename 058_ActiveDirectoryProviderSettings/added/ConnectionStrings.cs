using System;
using System.Collections.Generic;
using System.Text;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>A "key=value" pair of a connection string.</summary>
	internal sealed class ConnectionStringEntry {
		internal readonly string Key;
		internal readonly string Value;

		public ConnectionStringEntry(string key, string value) {
			Key = key;
			Value = value;
		}
	}

	/// <summary>
	/// Reads a connection string pair by pair: pairs end at ';', a key ends at the first '=', and a value in single or
	/// double quotes may hold ';' (a doubled quote stands for one).
	/// </summary>
	internal sealed class ConnectionStringReader {
		private readonly string text;
		private int position;

		public ConnectionStringReader(string text) {
			this.text = text ?? "";
		}

		/// <summary>The next pair, or null after the last one.</summary>
		public ConnectionStringEntry Read() {
			while (position < text.Length) {
				int eq = text.IndexOf('=', position);
				int semicolon = text.IndexOf(';', position);
				if (eq < 0 || (semicolon >= 0 && semicolon < eq)) {
					position = semicolon < 0 ? text.Length : semicolon + 1;
					continue;
				}
				string key = text.Substring(position, eq - position).Trim();
				position = eq + 1;
				while (position < text.Length && text[position] == ' ') {
					position++;
				}
				string value;
				if (position < text.Length && (text[position] == '"' || text[position] == '\'')) {
					char quote = text[position++];
					StringBuilder quoted = new StringBuilder();
					while (position < text.Length) {
						if (text[position] == quote) {
							if (position + 1 < text.Length && text[position + 1] == quote) {
								quoted.Append(quote);
								position += 2;
								continue;
							}
							position++;
							break;
						}
						quoted.Append(text[position++]);
					}
					value = quoted.ToString();
					int end = text.IndexOf(';', position);
					position = end < 0 ? text.Length : end + 1;
				} else {
					int end = text.IndexOf(';', position);
					value = (end < 0 ? text.Substring(position) : text.Substring(position, end - position)).Trim();
					position = end < 0 ? text.Length : end + 1;
				}
				if (key.Length > 0) {
					return new ConnectionStringEntry(key, value);
				}
			}
			return null;
		}

		public ConnectionStringEntry ReadNext() {
			return Read();
		}
	}

	/// <summary>Writes pairs into a connection string; a later value of a key replaces the earlier one, and a value
	/// with ';', '=' or quotes is written in double quotes.</summary>
	internal sealed class ConnectionStringWriter {
		private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

		public void Set(string key, string value) {
			int index = pairs.FindIndex(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
			KeyValuePair<string, string> pair = new KeyValuePair<string, string>(key, value);
			if (index >= 0) {
				pairs[index] = pair;
			} else {
				pairs.Add(pair);
			}
		}

		public string ToConnectionString() {
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in pairs) {
				string value = pair.Value ?? "";
				if (value.IndexOfAny(new char[] { ';', '=', '"', '\'' }) >= 0 || value != value.Trim()) {
					value = "\"" + value.Replace("\"", "\"\"") + "\"";
				}
				text.Append(pair.Key).Append('=').Append(value).Append(';');
			}
			return text.ToString();
		}
	}
}
