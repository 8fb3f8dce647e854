/*
 * Looks up DNS SRV records for a Couchbase host and returns each record as a target:port string.
 */
namespace Couchbase.Provider
{
	// Collection of methods for manual nameserver lookups (internal use only)
	internal class SrvResolver
	{
		public static ItemList<string> LookupServers(string host, bool secure, string dnsServer)
		{
			ItemList<string> servers = new ItemList<string>();
			// Secure lookups use the _couchbases._tcp prefix, the others _couchbase._tcp.
			string recordName = secure ? "_couchbases._tcp." + host : "_couchbase._tcp." + host;
			DnsSrvClient client = new DnsSrvClient();
			
			try
			{
				client.d("SRV");
				client.F(dnsServer);
				client.s(5);
				client.N(recordName);
				int count = client.o();
				for(int i = 0; i < count; i++)
				{
					client.k(i, 3);
					string target = client.o(i);
					client.k(i, 2);
					string port = client.o(i);
					servers.Add(target + ":" + port);
				}
			}
			finally
			{
				// The client is disposed even when the lookup throws.
				client.Dispose();
			}
			
			ItemList<string> result = servers;
			return result;
		}
	}

}
