/*
 * Reports the network round-trip time to one host in milliseconds, sending a new ping every time
 * it is read.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class PingMetric : IMetric
	{
		private readonly string _host;
		private readonly Ping _ping = new Ping();

		public PingMetric(string host)
		{
			_host = host;
		}

		public string Name => "Latency";

		public string Description => "Network latency for server connection in milliseconds";
		
		public Task<long> GetValue()
		{
			// Reading Result inside the continuation makes a failed ping fault the returned task
			// instead of producing a value.
			return _ping
				.SendPingAsync(_host)
				.ContinueWith(x => x.Result.RoundtripTime);
		}
	}
}
