namespace dno220X
{
	using System.Runtime.CompilerServices;
	
	/// <summary>
	/// Encapsulates logic for a session in a session properteis.
	/// </summary>
	internal sealed class SessionInfo
	{
		
		/// <summary>
		/// The session name.
		/// </summary>
		public string Y = null;
		
		/// <summary>
		/// The session's timeout value.
		/// </summary>
		public long F = (long)-1;
		
		/// <summary>
		/// The session's last modified time.
		/// </summary>
		public long U = (long)-1;
		
		/// <summary>
		/// If the session is in use.
		/// </summary>
		public bool J = false;
		
		/// <summary>
		/// The session's index.
		/// </summary>
		public int D = -1;
		
		/// <summary>
		/// Initializes a new instance of <see cref="SessionInfo" /> fields.
		/// </summary>
		/// <param name="sessionName">The session's name.</param>
		/// <param name="time">The session's timeout value.</param>
		/// <param name="lastmodified">The session's last modified time.</param>
		/// <param name="inUse">If the session is in use.</param>
		/// <param name="index">The session's index.</param>
		public SessionInfo(string sessionName, long time, long lastmodified, bool inUse, int index)
		{
			// SessionInfo copies the slot values read from the store. The expiry is stored in F and the
			// last-modified time in U, both in ticks.
			this.D = index;
			this.Y = sessionName;
			this.F = time;
			this.J = inUse;
			this.U = lastmodified;
		}
	}
}
