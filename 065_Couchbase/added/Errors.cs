namespace Couchbase.Provider {
	using System;
	using System.Data.Common;

	/// <summary>
	/// The provider's error: where it came from (the service, an operation or an HTTP status) and its message. A
	/// DbException, so the public classes pass it on as it is.
	/// </summary>
	internal class CouchbaseException : DbException {
		private readonly string source;

		public CouchbaseException(string source, string message) : base(message) {
			this.source = source;
		}

		public CouchbaseException(string source, string message, Exception inner) : base(message, inner) {
			this.source = source;
		}

		public override string Source {
			get { return source; }
		}
	}

	/// <summary>
	/// Turns an error of the provider's code into the DbException the public classes throw.
	/// </summary>
	internal static class ExceptionMapper {
		public static Exception Wrap(Exception ex) {
			DbException dbException = ex as DbException;
			return dbException ?? new CouchbaseException("Couchbase", ex.Message, ex);
		}
	}
}
