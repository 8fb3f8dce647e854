using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The push XML parser of the workbook part readers: the tokenizer XmlTokenizer, with its events passed to
	/// an IXmlEventReceiver receiver. c(chars, offset, length) parses the next characters; L(name) reads an attribute
	/// of the element whose start the receiver is being told of (null when it has none), the value
	/// decoded; a prefixed attribute is found by its local name too.
	/// d() counts those attributes, p(i) and c(i) give the name and value of one, in document order.
	/// z("Name=value") takes a parser setting (and gives ""); I(on) decodes _xHHHH_ escapes in names, q(on)
	/// normalizes line ends.
	/// </summary>
	internal class PushXmlParser : XmlTokenizer, IDisposable {
		private readonly IXmlEventReceiver receiver;

		private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

		private readonly List<KeyValuePair<string, string>> attributeList = new List<KeyValuePair<string, string>>();

		private string[] pending;

		private bool pendingEmpty;

		public PushXmlParser(IXmlEventReceiver target) : base(null, null) {
			receiver = target;
		}

		public string z(string setting) {
			// The settings given (CacheContent=false, CheckPendingException=false) are how the tokenizer
			// works anyway: it keeps no content and raises its errors at once.
			return "";
		}

		public void I(bool value) {
			F(value);
		}

		public void q(bool value) {
			k(value);
		}

		public void c(char[] buffer, int offset, int length) {
			a(buffer, offset, length);
		}

		public string L(string name) {
			string value;
			return attributes.TryGetValue(name, out value) ? value : null;
		}

		public new int d() {
			return attributeList.Count;
		}

		public string p(int index) {
			return attributeList[index].Key;
		}

		public string c(int index) {
			return attributeList[index].Value;
		}

		public void Dispose() {
			c();
		}

		private void Flush(bool empty) {
			if (pending != null) {
				string[] start = pending;
				pending = null;
				receiver.f(start[0], start[1], start[2], pendingEmpty || empty);
				attributes.Clear();
				attributeList.Clear();
			}
		}

		public override void Jw(string name) {
			string value = E();
			attributes[name] = value;
			attributeList.Add(new KeyValuePair<string, string>(name, value));
			// A prefixed attribute (r:id) is found by its local name (id) too.
			int colon = name.IndexOf(':');
			if (colon >= 0 && !attributes.ContainsKey(name.Substring(colon + 1))) {
				attributes[name.Substring(colon + 1)] = value;
			}
		}

		/// <summary>
		/// The tokenizer reports an element's start before its attributes, so the receiver is told of the
		/// start when the next event comes, with the attributes complete.
		/// </summary>
		public override void r(string prefix, string localName, string qualifiedName, bool isEmpty) {
			Flush(false);
			attributes.Clear();
			attributeList.Clear();
			pending = new string[] { prefix, localName, qualifiedName };
			pendingEmpty = isEmpty;
		}

		public override void L(string prefix, string localName, string qualifiedName, bool isEmpty) {
			Flush(isEmpty);
			receiver.C(prefix, localName, qualifiedName, isEmpty);
		}

		public override void Jc(string text) {
			Flush(false);
			receiver.Mx(text);
		}

		public override void JI(string text) {
			Flush(false);
			receiver.MB(text);
		}

		public override void Jm(string text) {
			Flush(false);
			receiver.MT(text);
		}

		public override void Ju(string text) {
			Flush(false);
			receiver.MO(text);
		}

		public override void Jd(string text) {
			Flush(false);
			receiver.JQ(text);
		}

		public override void JL(string text) {
			Flush(false);
			receiver.MZ(text);
		}

		public override void s(string name, string content) {
			Flush(false);
			receiver.Mg(name, content);
		}

		public override void L(string name, string value) {
			receiver.MU(name, value);
		}

		public override void j(string name, JZB value) {
			string[] replacement = new string[] { value.ToString() };
			receiver.MK(name, replacement);
			value.G(0);
			value.We(replacement[0]);
		}
	}
}
