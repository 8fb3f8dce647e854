namespace rxo240o {
	/// <summary>
	/// One key=value pair of a connection string, as ConnectionStringReader reads it: C the key, P the value (null when the pair has no '=').
	/// </summary>
	internal class ConnectionStringPair {
		public string C;
		public object P;

		public ConnectionStringPair(string key, object value) {
			C = key;
			P = value;
		}
	}
}
