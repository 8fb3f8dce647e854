namespace quabera
{
    internal class SqlDataAccessErrorPropertyFactory : xV {
		private xZY<string, string> m_tm = null;

		protected internal SqlDataAccessErrorPropertyFactory() {
			m_tm = new xZY<string, string>();
		}

		public static Tw New(string a, string b) {
            return New(a, b, new object[]{});
        }

        public static Tw New(string c, string a, object[] b) {
        	Tw e = SF.S(Instance, c, a, b);
            return e;
        }

	    /// <summary>
	    /// For the message kind SF.t, swaps in the mapped text for key b when one exists; otherwise
	    /// b is returned unchanged.
	    /// </summary>
	    public string d(string a, string b) {
	        string r = b;
	        bool q = a.Equals(SF.t);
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
