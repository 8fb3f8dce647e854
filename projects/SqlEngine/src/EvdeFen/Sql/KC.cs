namespace EvdeFen.Sql {
	/// <summary>
	/// A connection (IDataConnection) that carries extra TLS settings for its socket: cw gives them as "Name=Value"
	/// texts (trusted CA certificates and the like), which the provider hands to its transport.
	/// </summary>
	public abstract class KC {
		public abstract string[] cw();
	}
}
