using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MelmeTro;

namespace dwo220E {
	/// <summary>The part's text, path and conversion helpers.</summary>
	internal static class Vn {
		/// <summary>True when the text is null or empty.</summary>
		public static bool cm(string value) { return string.IsNullOrEmpty(value); }

		/// <summary>The text as a boolean, or the default when it is empty or not one.</summary>
		public static bool Oc(string value, bool defaultValue) {
			if(cm(value)) return defaultValue;
			string v = value.Trim().ToLowerInvariant();
			if(v == "true" || v == "yes" || v == "1" || v == "on") return true;
			if(v == "false" || v == "no" || v == "0" || v == "off") return false;
			return defaultValue;
		}

		public static bool Ow(string value, bool defaultValue) { return Oc(value, defaultValue); }

		/// <summary>The text, or the default when it is empty.</summary>
		public static string Or(string value, string defaultValue) { return cm(value) ? defaultValue : value; }

		/// <summary>Equal ignoring case (nulls equal only each other).</summary>
		public static bool OQ(string a, string b) { return a == null ? b == null : b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		public static bool OT(string a, string b) { return OQ(a, b); }

		/// <summary>True when the first text contains the second, ignoring case.</summary>
		public static bool Ox(string value, string part) { return value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0; }

		/// <summary>The text as a number, or the default when it is empty or not one.</summary>
		public static int OJ(string value, int defaultValue) {
			int result;
			return !cm(value) && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static int dS(string value) { return int.Parse(value.Trim(), CultureInfo.InvariantCulture); }

		public static string cd(int value) { return value.ToString(CultureInfo.InvariantCulture); }

		public static string cu(bool value) { return value ? "true" : "false"; }

		public static string cc(DateTime value) { return value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture); }

		/// <summary>The message of an error.</summary>
		public static string yI(Exception ex) { return ex == null ? "" : ex.Message; }

		public static string FO(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

		/// <summary>Copies every attribute of one item into another (replacing, or only where the target lacks it).</summary>
		public static void Cn(MIRORELItem source, MIRORELItem target, bool replace) {
			if(source == null) return;
			foreach(string name in source.ListAttrs()) {
				if(replace || target.GetAttr(name) == null) {
					int count = source.GetAttrCount(name);
					if(count > 1) {
						for(int i = 1; i <= count; i++) target.SetAttr(i == 1 ? name : name + "#", source.GetAttr(name + "#" + i));
					} else {
						target.SetAttr(name, source.GetAttr(name));
					}
				}
			}
		}

		/// <summary>Splits by any of the separator's characters; empty parts are dropped when asked, parts trimmed.</summary>
		public static string[] KY(string value, bool dropEmpty, string separator) {
			if(value == null) return new string[0];
			List<string> parts = new List<string>();
			foreach(string part in value.Split(new string[] { separator }, StringSplitOptions.None)) {
				string p = part.Trim();
				if(!dropEmpty || p.Length > 0) parts.Add(p);
			}
			return parts.ToArray();
		}

		public static string[] KS(string value, bool dropEmpty, char separator) { return KY(value, dropEmpty, separator.ToString()); }

		public static string[] Ec(string value, bool dropEmpty) { return KY(value, dropEmpty, ","); }

		public static string[] EI(string value, string separator) { return KY(value, false, separator); }

		/// <summary>True when the list holds the value (ignoring case).</summary>
		public static bool OL(string[] values, string value) {
			foreach(string v in values) if(OQ(v, value)) return true;
			return false;
		}

		public static bool KO(string[] values, string value, bool ignoreCase) {
			foreach(string v in values) if(ignoreCase ? OQ(v, value) : v == value) return true;
			return false;
		}

		public static bool KT(string value, string prefix, bool ignoreCase) { return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }

		public static bool Kb(string value, string suffix, bool ignoreCase) { return value != null && value.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }

		public static string Ki(string value, string pattern, string replacement) { return value == null ? null : Regex.Replace(value, pattern, replacement); }

		/// <summary>Replaces every occurrence of a text.</summary>
		public static string Ku(string value, string oldText, string newText) {
			return value == null || string.IsNullOrEmpty(oldText) ? value : value.Replace(oldText, newText);
		}

		/// <summary>Matches a name against a SQL LIKE pattern (% and _), ignoring case.</summary>
		public static bool FL(string pattern, string value) {
			if(pattern == null || value == null) return pattern == value;
			string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
			return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>Sorts the list with the comparer.</summary>
		public static void FK<TItem>(Ogr<TItem> list, IComparer<TItem> comparer) {
			TItem[] items = list.y();
			Array.Sort(items, comparer);
			for(int i = 0; i < items.Length; i++) list.Set(i, items[i]);
		}

		public static int EJ(string a, string b) { return string.CompareOrdinal(a, b); }

		/// <summary>A list of the values.</summary>
		public static Ogr<string> yq(string[] values) {
			Ogr<string> list = new Ogr<string>();
			if(values != null) foreach(string v in values) list.Add(v);
			return list;
		}

		public static string[] yG(object values) {
			if(values is string[]) return (string[])values;
			List<string> list = new List<string>();
			foreach(object v in (IEnumerable)values) list.Add((string)v);
			return list.ToArray();
		}

		/// <summary>The names of a map.</summary>
		public static string[] dh(EnO map) { return new List<string>(map.Keys).ToArray(); }

		public static Ech hW(EnO map) { return new Ech(dh(map)); }

		// paths and files

		/// <summary>The file's extension with its dot ("" when it has none).</summary>
		public static string G(string path) { return path == null ? "" : Path.GetExtension(path.Split('?')[0]); }

		/// <summary>A new unique name (for temporary files).</summary>
		public static string G() { return Guid.NewGuid().ToString("N"); }

		/// <summary>The name without its extension.</summary>
		public static string dc(string name) {
			string ext = G(name);
			return ext.Length > 0 ? name.Substring(0, name.Length - ext.Length) : name;
		}

		/// <summary>The folder for temporary files.</summary>
		public static string U() { return Path.GetTempPath(); }

		/// <summary>A file: URI or path made a local path; any other URI made the name of its local temporary copy
		/// (its address without scheme and query, kept to name characters, so the extension stays).</summary>
		public static string y(string uri) {
			if(uri == null) return null;
			if(uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return new Uri(uri).LocalPath;
			int scheme = uri.IndexOf("://", StringComparison.Ordinal);
			if(scheme > 1) return Regex.Replace(uri.Split('?')[0].Substring(scheme + 3), "[^A-Za-z0-9._-]", "_");
			return uri;
		}

		/// <summary>Joins a folder and a name with one separator.</summary>
		public static string Q(string folder, string name) {
			if(cm(folder)) return name;
			if(folder.EndsWith("/") || folder.EndsWith("\\")) return folder + name;
			return folder + (folder.Contains("://") || folder.Contains("/") ? "/" : Path.DirectorySeparatorChar.ToString()) + name;
		}

		/// <summary>The folder part of a URI or path.</summary>
		public static string da(string uri) {
			int slash = Math.Max(uri.LastIndexOf('/'), uri.LastIndexOf('\\'));
			return slash < 0 ? "" : uri.Substring(0, slash + 1);
		}

		/// <summary>The size of a local file, or 0 when it does not exist.</summary>
		public static long S(string uri) {
			string path = y(uri);
			try { return File.Exists(path) ? new FileInfo(path).Length : 0L; } catch(Exception) { return 0L; }
		}

		public static bool F(string folder) { return Directory.Exists(y(folder)); }

		public static void b(string folder) { Directory.CreateDirectory(y(folder)); }

		public static bool dl(string uri) { return File.Exists(y(uri)) || Directory.Exists(y(uri)); }

		public static void dK(string path) { if(File.Exists(path)) File.Delete(path); }

		/// <summary>Throws the message when the URI is empty.</summary>
		public static void Fm(string uri, string message) { if(cm(uri)) throw new MIRORELException("", message); }

		/// <summary>Opens a local file (or file: URI) to read.</summary>
		public static object E(MIRORELContext context, string path) { return new Egr(File.OpenRead(y(path))); }

		/// <summary>Escapes a path for a URL, keeping its slashes.</summary>
		public static string cW(string path) { return Uri.EscapeDataString(path ?? "").Replace("%2F", "/"); }

		public static string cK(string value) { return Uri.UnescapeDataString(value.Replace('+', ' ')); }

		/// <summary>Decodes base-64 text; encodes bytes as base-64; the text's UTF-8 bytes.</summary>
		public static byte[] yl(string value) { return Convert.FromBase64String(value); }

		public static string ym(byte[] value) { return Convert.ToBase64String(value); }

		public static byte[] yt(string value) { return Encoding.UTF8.GetBytes(value); }

		/// <summary>Names the charset a byte order mark gives (hasBom and its length set), else UTF-8.</summary>
		public static string Cg(byte[] data, bool[] hasBom, int[] bomLength) {
			hasBom[0] = false;
			bomLength[0] = 0;
			if(data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) { hasBom[0] = true; bomLength[0] = 3; return "UTF-8"; }
			if(data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE) { hasBom[0] = true; bomLength[0] = 2; return "UTF-16LE"; }
			if(data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF) { hasBom[0] = true; bomLength[0] = 2; return "UTF-16BE"; }
			return "UTF-8";
		}

		/// <summary>Copies the text into the buffer, upper-cased.</summary>
		public static void Fx(string value, Ena buffer) { if(value != null) buffer.VY(value.ToUpperInvariant()); }

		/// <summary>Splits "name=value;name=value" into parallel lists.</summary>
		public static void Ka(string properties, TextRow names, TextRow values) {
			foreach(string pair in KY(properties, true, ";")) {
				int eq = pair.IndexOf('=');
				names.Add(eq < 0 ? pair : pair.Substring(0, eq).Trim());
				values.Add(eq < 0 ? "" : pair.Substring(eq + 1).Trim());
			}
		}
	}
}
