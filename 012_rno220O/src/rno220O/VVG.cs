namespace rno220O {
		internal class VVG
		{
			public uqe<VVG> R = new uqe<VVG>();
			public uqe<VVG> B = new uqe<VVG>();
			
			public string T = "";
			public string s = "";
			public string P = "";
			public string A = "";
			public string u = "";
			public string N = "";
			public bool D = false;
			
			public VVG()
			{}
			
			public VVG(string tns)
			{
				T = tns;
			}

			public VVG(string tns, string sf, string ep, string s) {
				T = tns;
				this.s = sf;
				P = ep;
				A = s;
			}
		} // VVG
}
