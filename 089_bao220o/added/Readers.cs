using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bao220o {
	/// <summary>
	/// The XML reader QbRequestBuilder reads custom fields and aggregate rows with: NM loads a document, NP moves to a path ("/" is the
	/// document element, "[j]" alone the j-th child), f counts the current element's children, G and Vo are its name and
	/// text, Nh says whether a path exists; NQ("PreserveWhitespace=true") keeps white space.
	/// </summary>
	internal class XmlPathReader {
		private readonly XmlDocument document = new XmlDocument();
		private XmlElement current;

		public void NQ(string setting) {
			if(TextHelpers.dV(setting.Replace(" ", ""), "PreserveWhitespace=true")) {
				document.PreserveWhitespace = true;
			}
		}

		public void NM(string xml) {
			document.LoadXml(xml);
			current = document.DocumentElement;
		}

		public void NP(string path) {
			XmlElement element = Find(path);
			if(element == null) {
				throw QbErrors.n("500", "The XML has no element {0}.", new object[] { path });
			}
			current = element;
		}

		public bool Nh(string path) { return Find(path) != null; }

		public int f() { return current.SelectNodes("*").Count; }
		public string G() { return current.Name; }
		public string Vo() { return current.InnerText; }

		private XmlElement Find(string path) {
			if(path == "/") {
				return document.DocumentElement;
			}
			return document.SelectSingleNode(Regex.Replace(path, "/\\[", "/*[")) as XmlElement;
		}
	}

	/// <summary>
	/// The JSON reader QbRequestBuilder reads custom fields with: d loads the text, s moves to a path ("/json/" is the root, "/json/[i]"
	/// its i-th member), U counts the current value's members, S is the current member's name and j its value as JSON text.
	/// </summary>
	internal class JsonPathReader {
		private JToken root;
		private JToken current;

		public void d(string json) {
			root = JToken.Parse(json);
			current = root;
		}

		public void s(string path) {
			current = root;
			foreach(Match index in Regex.Matches(path, "\\[(\\d+)\\]")) {
				current = new List<JToken>(current.Children())[int.Parse(index.Groups[1].Value) - 1];
			}
		}

		public int U() { return new List<JToken>(current.Children()).Count; }

		public string S() { return current is JProperty ? ((JProperty)current).Name : ""; }

		public string j() {
			JToken value = current is JProperty ? ((JProperty)current).Value : current;
			return value.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
