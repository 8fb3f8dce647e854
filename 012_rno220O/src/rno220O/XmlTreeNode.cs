namespace rno220O {
		internal class XmlTreeNode
		{
			public NodeList<XmlTreeNode> R = new NodeList<XmlTreeNode>();
			public NodeList<XmlTreeNode> B = new NodeList<XmlTreeNode>();
			
			public string T = "";
			public string s = "";
			public string P = "";
			public string A = "";
			public string u = "";
			public string N = "";
			public bool D = false;
			
			public XmlTreeNode()
			{}
			
			public XmlTreeNode(string tns)
			{
				T = tns;
			}

			public XmlTreeNode(string tns, string sf, string ep, string s) {
				T = tns;
				this.s = sf;
				P = ep;
				A = s;
			}
		} // XmlTreeNode
}
