namespace rno220O {
		internal class XmlTreeNode
		{
			public uqe<XmlTreeNode> R = new uqe<XmlTreeNode>();
			public uqe<XmlTreeNode> B = new uqe<XmlTreeNode>();
			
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
