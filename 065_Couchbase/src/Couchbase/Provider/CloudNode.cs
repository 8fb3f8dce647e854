/*
 * Plain holder for one cluster node's name, host, cluster and its query and analytics addresses,
 * plain and SSL.
 */
using EvdeFen.Sql;

namespace Couchbase.Provider {
	internal sealed class CloudNode {
		internal string Name;

		internal string Hostname;

		internal string Cluster;

		internal string N1qlAddress;

		internal string N1qlSslAddress;

		internal string AnalyticsAddress;

		internal string AnalyticsSslAddress;
	}
}
