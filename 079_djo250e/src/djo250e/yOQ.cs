using System.Runtime.CompilerServices;

namespace djo250e
{
	internal sealed class yOQ : yT
	{
		private sealed class AppendCall
		{
			public string Url;

			public yOQ Owner;

			public void Run()
			{
				new yOA().g(this.Owner.connection, this.Url, "PATCH", null, this.Owner.data);
			}
		}

		private readonly int jobNumber;

		private readonly string url;

		private readonly long position;

		private readonly byte[] data;

		private readonly ynO connection;

		public yOQ(int jobNumber, string url, byte[] data, long position, ynO connection)
		{
			this.jobNumber = jobNumber;
			this.url = url;
			this.position = position;
			this.data = data;
			this.connection = connection;
		}

		public void TX(jrM pool)
		{
			yOQ.AppendCall call = new yOQ.AppendCall();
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
