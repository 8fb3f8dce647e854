using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace System.Data.CData.MariaDB.Core {
  /// <summary>One "name=value" of a connection string.</summary>
  internal sealed class ConnectionStringPair {
    public readonly string Name;
    public readonly string Value;

    public ConnectionStringPair(string name, string value) {
      Name = name;
      Value = value;
    }
  }

  /// <summary>
  /// Writes a connection string: Set gives a name its value (a later Set of the same name, in any
  /// case, replaces it in its place; a null value leaves the name out), Build writes the pairs in
  /// order, each value quoted where it has to be (as DbConnectionStringBuilder quotes them).
  /// </summary>
  internal sealed class ConnectionStringWriter {
    private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

    public void Set(string name, string value) {
      for (int i = 0; i < pairs.Count; i++) {
        if (string.Equals(pairs[i].Key, name, StringComparison.OrdinalIgnoreCase)) {
          pairs[i] = new KeyValuePair<string, string>(name, value);
          return;
        }
      }
      pairs.Add(new KeyValuePair<string, string>(name, value));
    }

    public string Build() {
      StringBuilder text = new StringBuilder();
      foreach (KeyValuePair<string, string> pair in pairs) {
        if (pair.Value == null) continue;
        DbConnectionStringBuilder.AppendKeyValuePair(text, pair.Key, pair.Value);
      }
      return text.ToString();
    }
  }

  /// <summary>
  /// Reads a connection string pair by pair (Next; null when none are left): "name=value" pairs
  /// apart by ';', "==" in a name for '=', a value in single or double quotes (the quote doubled
  /// inside it) kept as it is, other values and the names without their outer blanks.
  /// </summary>
  internal sealed class ConnectionStringParser {
    private readonly string text;
    private int at;

    public ConnectionStringParser(string text) {
      this.text = text ?? "";
    }

    public ConnectionStringPair Next() {
      while (at < text.Length && (text[at] == ';' || char.IsWhiteSpace(text[at]))) at++;
      if (at >= text.Length) return null;
      StringBuilder name = new StringBuilder();
      while (at < text.Length) {
        char c = text[at];
        if (c == '=') {
          if (at + 1 < text.Length && text[at + 1] == '=') {
            name.Append('=');
            at += 2;
            continue;
          }
          break;
        }
        if (c == ';') break;
        name.Append(c);
        at++;
      }
      if (at >= text.Length || text[at] == ';') throw new ArgumentException("Format of the initialization string does not conform to specification starting at index " + at.ToString(CultureInfo.InvariantCulture) + ".");
      at++;
      while (at < text.Length && char.IsWhiteSpace(text[at]) && text[at] != ';') at++;
      string value;
      if (at < text.Length && (text[at] == '"' || text[at] == '\'')) {
        char quote = text[at++];
        StringBuilder quoted = new StringBuilder();
        while (true) {
          if (at >= text.Length) throw new ArgumentException("A quoted value of the connection string is not closed.");
          char c = text[at++];
          if (c == quote) {
            if (at < text.Length && text[at] == quote) {
              quoted.Append(quote);
              at++;
              continue;
            }
            break;
          }
          quoted.Append(c);
        }
        value = quoted.ToString();
        while (at < text.Length && text[at] != ';') at++;
      } else {
        int start = at;
        while (at < text.Length && text[at] != ';') at++;
        value = text.Substring(start, at - start).Trim();
      }
      return new ConnectionStringPair(name.ToString().Trim(), value);
    }
  }

  /// <summary>The values the user gave the builder, by lower-case name without spaces (Set records one).</summary>
  internal sealed class UserInputPropertyMap : KeyValueMap<string, object> {
    public UserInputPropertyMap() : base(StringComparer.OrdinalIgnoreCase) {
    }

    public void Set(string key, object value) {
      Put(key, value);
    }
  }

  /// <summary>Text formatting (invariant culture).</summary>
  internal static class StringHelper {
    public static string Format(string format, object[] args) {
      return string.Format(CultureInfo.InvariantCulture, format, args);
    }
  }

  internal static class TextUtil {
    public static bool IsNullOrEmpty(string value) {
      return string.IsNullOrEmpty(value);
    }
  }
}
