namespace rxo240o {
	/// <summary>
	/// One key=value pair of a connection string, as MWU reads it: C the key, P the value (null when the pair has no '=').
	/// </summary>
	internal class MWv {
		public string C;
		public object P;

		public MWv(string key, object value) {
			C = key;
			P = value;
		}
	}
}
