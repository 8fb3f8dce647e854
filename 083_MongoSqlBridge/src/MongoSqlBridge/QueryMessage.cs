using System;
using System.Data.Common;

namespace MongoSqlBridge {
	/// <summary>
	/// This class contains the metadata of a query request.
	/// </summary>
	internal sealed class QueryMessage {
		/// <summary>
		/// This is the name of the database being accessed.
		/// </summary>
		public readonly string DatabaseName;

		/// <summary>
		/// This is the name of the collection being queried.
		/// </summary>
		public readonly string CollectionName;

		/// <summary>
		/// Set once at construction and copied into the message as given; nothing here checks it
		/// against the server's role.
		/// </summary>
		public readonly bool IsSecondaryOk;

		public readonly bool IsExhaust;

		/// <summary>
		/// Skip and Limit start at zero and stay writable so callers can adjust them after
		/// construction; a limit of -1 is set by the batch sender.
		/// </summary>
		public int Skip;
		public int Limit;
		public BsonWriter Writer;

		public readonly int Version;

		/// <summary>
		/// Both arrays start empty rather than null, so a reader can take their length without a
		/// null check.
		/// </summary>
		public byte[] Buffer = new byte[0];
		public byte[] Body = new byte[0];

		protected internal QueryMessage(string databaseName, string collectionName, bool secondaryOk) {
			this.DatabaseName = databaseName;
			this.CollectionName = collectionName;
			this.Version = 0x01;
			this.IsSecondaryOk = secondaryOk;
			this.IsExhaust = false;
			this.Skip = 0;
			this.Limit = 0;
		}

		/// <summary>
		/// Same as the three-argument form, except that the exhaust flag comes from the caller
		/// instead of being false.
		/// </summary>
		protected internal QueryMessage(string databaseName, string collectionName, bool secondaryOk, bool exhaust) {
			this.DatabaseName = databaseName;
			this.CollectionName = collectionName;
			this.Version = 0x01;
			this.IsSecondaryOk = secondaryOk;
			this.IsExhaust = exhaust;
			this.Skip = 0;
			this.Limit = 0;
		}
	}
}
