using System;
using System.Collections.Generic;
using System.IO;

namespace sr240k {
  /// <summary>
  /// An INI file read whole (t reads one): n() its sections in order, M a section's keys in order,
  /// n(section, key) a value. "[name]" starts a section, "key = value" sets a key, lines starting
  /// with '#' or ';' are comments.
  /// </summary>
  internal sealed class WE {
    private readonly List<string> sections = new List<string>();
    private readonly Dictionary<string, List<KeyValuePair<string, string>>> entries = new Dictionary<string, List<KeyValuePair<string, string>>>();

    public static WE t(string path) {
      WE file = new WE();
      string section = "";
      file.Section(section);
      foreach (string raw in File.ReadAllLines(path)) {
        string line = raw.Trim();
        if (line.Length == 0 || line[0] == '#' || line[0] == ';') continue;
        if (line[0] == '[' && line[line.Length - 1] == ']') {
          section = line.Substring(1, line.Length - 2).Trim();
          file.Section(section);
          continue;
        }
        int equals = line.IndexOf('=');
        if (equals < 0) continue;
        file.entries[section].Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
      }
      return file;
    }

    public IEnumerable<string> n() {
      return sections;
    }

    public IEnumerable<string> M(string section) {
      List<KeyValuePair<string, string>> list;
      if (!entries.TryGetValue(section, out list)) yield break;
      foreach (KeyValuePair<string, string> pair in list) yield return pair.Key;
    }

    /// <summary>The value of a key in a section (the last one given); null when it is not there.</summary>
    public string n(string section, string key) {
      List<KeyValuePair<string, string>> list;
      if (!entries.TryGetValue(section, out list)) return null;
      string value = null;
      foreach (KeyValuePair<string, string> pair in list) {
        if (pair.Key == key) value = pair.Value;
      }
      return value;
    }

    private void Section(string name) {
      if (entries.ContainsKey(name)) return;
      sections.Add(name);
      entries[name] = new List<KeyValuePair<string, string>>();
    }
  }
}
