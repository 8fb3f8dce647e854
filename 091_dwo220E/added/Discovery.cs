using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EvdeFen.Sql;
using MelmeTro;
using Newtonsoft.Json.Linq;

namespace dwo220E {
	/// <summary>
	/// The base of the discovery operations: D takes the context (s), its input item (cyr) and connection (cys);
	/// e and m take the URIs the input names and their errors. p separates XPaths, T/K name the document and
	/// relational data models, U gives a table's default name (the URI's file name), E orders XPaths so that
	/// parents come before their children.
	/// </summary>
	internal class FrL {
		public const string p = ";";
		public const string T = "DOCUMENT";
		public const string K = "RELATIONAL";

		protected internal MIRORELContext s;
		protected internal MIRORELItem cyr;
		protected internal rg cys;
		protected internal Ogr<string> e = new Ogr<string>();
		protected internal Ogr<string> m = new Ogr<string>();

		protected internal void D(MIRORELContext context) {
			s = context;
			cyr = context.GetInputItem();
			cys = (rg)context.GetObject("connection");
		}

		public static string U(MIRORELItem item, string defaultName) {
			string uri = item.GetAttr("uri", 0) ?? item.GetAttr("uri");
			if(Vn.cm(uri)) return Vn.Or(defaultName, "Data");
			string name = Path.GetFileName(uri.Split('?')[0].TrimEnd('/'));
			name = Vn.dc(name);
			return Vn.cm(name) ? Vn.Or(defaultName, "Data") : name;
		}

		public static void E(Ogr<string> xpaths, string dataModel) {
			string[] sorted = xpaths.y();
			Array.Sort(sorted, (a, b) => a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b));
			xpaths.Clear();
			foreach(string xpath in sorted) xpaths.Add(xpath);
		}
	}

	/// <summary>XPaths: anq is the step that repeats any element; F makes a path absolute without a trailing '/'.</summary>
	internal static class Fr {
		public const string anq = "*";

		public static string F(string xpath, bool absolute) {
			string path = (xpath ?? "").Trim();
			if(absolute && !path.StartsWith("/")) path = "/" + path;
			while(path.Length > 1 && path.EndsWith("/")) path = path.Substring(0, path.Length - 1);
			return path;
		}
	}

	/// <summary>
	/// Finds the repeated elements of the document at the input's URI: JSON arrays of objects (as /json/...)
	/// or XML elements that repeat under one parent; pushes one item per path with repeatelement.
	/// </summary>
	internal sealed class RepeatedElementFinder : MIRORELOperation {
		public void Exec(MIRORELContext context) {
			MIRORELItem input = context.GetInputItem();
			FileSystemRequest request = new FileSystemRequest(context, input, input.GetAttr("uri", 0) ?? input.GetAttr("uri"));
			FileStore store = FileStoreFactory.o().a(request);
			string text;
			try {
				using(Stream stream = store.Open(new FileEntry(request.W(), request.C())))
				using(StreamReader reader = new StreamReader(stream, Encoding.UTF8, true)) {
					text = reader.ReadToEnd();
				}
			} finally {
				store.cx();
			}
			List<string> paths = new List<string>();
			string trimmed = text.TrimStart();
			if(trimmed.StartsWith("{") || trimmed.StartsWith("[")) {
				Json(JToken.Parse(text), "/json", paths);
			} else {
				XmlDocument document = new XmlDocument();
				document.LoadXml(text);
				Xml(document.DocumentElement, "/" + document.DocumentElement.Name, paths);
			}
			foreach(string path in paths) {
				context.SetOutput("repeatelement", path);
				context.PushItem();
			}
		}

		private static void Json(JToken token, string path, List<string> paths) {
			if(token is JArray) {
				bool objects = false;
				foreach(JToken child in (JArray)token) {
					if(child is JObject) { objects = true; Json(child, path, paths); }
				}
				if(objects && !paths.Contains(path)) paths.Add(path);
			} else if(token is JObject) {
				foreach(JProperty property in ((JObject)token).Properties()) {
					Json(property.Value, path + "/" + property.Name, paths);
				}
			}
		}

		private static void Xml(XmlElement element, string path, List<string> paths) {
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach(XmlNode node in element.ChildNodes) {
				if(node is XmlElement) {
					int count;
					counts.TryGetValue(node.Name, out count);
					counts[node.Name] = count + 1;
				}
			}
			foreach(XmlNode node in element.ChildNodes) {
				XmlElement child = node as XmlElement;
				if(child == null) continue;
				string childPath = path + "/" + child.Name;
				if(counts[child.Name] > 1 && !paths.Contains(childPath)) paths.Add(childPath);
				Xml(child, childPath, paths);
			}
		}

		public string Info() { return null; }
	}
}
