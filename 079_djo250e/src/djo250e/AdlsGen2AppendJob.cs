using System.Runtime.CompilerServices;

namespace djo250e
{
	internal sealed class AdlsGen2AppendJob : yT
	{
		private sealed class AppendCall
		{
			public string Url;

			public AdlsGen2AppendJob Owner;

			public void Run()
			{
				new AdlsGen2Client().g(this.Owner.connection, this.Url, "PATCH", null, this.Owner.data);
			}
		}

		private readonly int jobNumber;

		private readonly string url;

		private readonly long position;

		private readonly byte[] data;

		private readonly ynO connection;

		public AdlsGen2AppendJob(int jobNumber, string url, byte[] data, long position, ynO connection)
		{
			this.jobNumber = jobNumber;
			this.url = url;
			this.position = position;
			this.data = data;
			this.connection = connection;
		}

		public void TX(jrM pool)
		{
			AdlsGen2AppendJob.AppendCall call = new AdlsGen2AppendJob.AppendCall();
			call.Owner = this;
			object[] parts = new object[4];
			parts[0] = this.url;
			parts[1] = "?action=append&position=";
			parts[2] = this.position;
			parts[3] = "&timeout=901";
			call.Url = string.Concat(parts);
			yFE.H(this.connection, new yFE.kl(call.Run));
		}

		public string Q()
		{
			return "AzureDataLakeGen2AppendSessionJob-" + this.jobNumber;
		}
	}
}
