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
			// A failed send or a ping without reply gives -1 rather than a zero latency, and does not
			// fault the counter update.
			return _ping
				.SendPingAsync(_host)
				.ContinueWith(x => x.Status == TaskStatus.RanToCompletion && x.Result.Status == IPStatus.Success ? x.Result.RoundtripTime : -1L);
		}
	}
}
