// Stand-in for the nsoftware DNS component (as the Couchbase provider names it: DnsSrvClient); a lookup refuses.
using System;

namespace Couchbase.Provider {
	/// <summary>
	/// A DNS client: the query type (d), the server asked (F), the time-out in seconds (s), a query (N), the count of
	/// records (o()), a record's field (k selects it, o(i) gives its value). A query refuses: no DNS client here.
	/// </summary>
	public sealed class DnsSrvClient : IDisposable {
		private string queryType;
		private string server;
		private int timeout;

		public void d(string queryType) {
			this.queryType = queryType;
		}

		public void F(string server) {
			this.server = server;
		}

		public void s(int seconds) {
			timeout = seconds;
		}

		public void N(string name) {
			throw new NotSupportedException("DNS " + queryType + " lookups are not available here (stand-in for the nsoftware DNS component): cannot ask " + server + " for " + name + ".");
		}

		public int o() {
			return 0;
		}

		public void k(int record, int field) {
			throw new InvalidOperationException("No DNS record was read.");
		}

		public string o(int record) {
			throw new InvalidOperationException("No DNS record was read.");
		}

		public void Dispose() {
		}
	}
}
