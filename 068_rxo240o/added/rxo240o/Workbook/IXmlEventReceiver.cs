namespace rxo240o {
	/// <summary>
	/// The receiver of the XML parser's events: f/C start and end of an element (namespace, local name,
	/// qualified name, empty), Mx text, MB whitespace, MO comment, MT CDATA,
	/// MK(entity, replacement) an unknown entity, MZ and JQ declarations, Mg(target, data) a processing
	/// instruction, MU(name, value) a pseudo attribute.
	/// </summary>
	internal interface IXmlEventReceiver {
		void f(string namespaceUri, string localName, string qualifiedName, bool isEmpty);
		void C(string namespaceUri, string localName, string qualifiedName, bool isEmpty);
		void Mx(string text);
		void MB(string text);
		void MO(string text);
		void MT(string text);
		void MK(string name, string[] replacement);
		void MZ(string text);
		void JQ(string text);
		void Mg(string name, string content);
		void MU(string name, string value);
	}
}
