namespace quabera
{
    internal class SqlDataAccessErrorPropertyFactory : IMessageTable {
		private xZY<string, string> m_tm = null;

		protected internal SqlDataAccessErrorPropertyFactory() {
			m_tm = new xZY<string, string>();
		}

		public static Tw New(string a, string b) {
            return New(a, b, new object[]{});
        }

        public static Tw New(string c, string a, object[] b) {
        	Tw e = ErrorFactory.S(Instance, c, a, b);
            return e;
        }

	    /// <summary>
	    /// For the message kind ErrorFactory.t, swaps in the mapped text for key b when one exists; otherwise
	    /// b is returned unchanged.
	    /// </summary>
	    public string d(string a, string b) {
	        string r = b;
	        bool q = a.Equals(ErrorFactory.t);
	        if(q) {
	            string p;
	            p = m_tm.T(b);
	            if(!CT.jF(p)) {
	                r = p;
	            }
	        }
	        string n;
	        n = r;
	        return n;
	    }

        public static SqlDataAccessErrorPropertyFactory Instance = new SqlDataAccessErrorPropertyFactory();
	}
}
