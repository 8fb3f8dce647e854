/*
 * Immutable host, bucket and SSL flag, all fixed by the constructor.
 */
namespace Couchbase.Provider {
	internal class NodeAddress {
		public readonly string Host;

		public readonly string Bucket;

		public readonly bool UseSsl;

		public NodeAddress(string host, string bucket, bool useSsl)
		{
			Host = host;
			Bucket = bucket;
			UseSsl = useSsl;
		}
	}
}
