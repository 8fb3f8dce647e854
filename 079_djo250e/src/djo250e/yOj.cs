namespace djo250e
{
	internal sealed class yOj
	{
		private sealed class CreateFileCall
		{
			public string Url;

			public ynO Connection;

			public void Run()
			{
				yOA client = new yOA();
				client.x(this.Connection, this.Url, "PUT", null);
			}
		}

		private sealed class FlushCall
		{
			public string Url;

			public ynO Connection;

			public void Run()
			{
				yOA client = new yOA();
				client.x(this.Connection, this.Url, "PATCH", null);
			}
		}

		private static object SyncRoot = new object();

		private readonly ynO connection;

		public yOj(ynO connection)
		{
			this.connection = connection;
		}

		public void O(string path, QVS content)
		{
			int chunkSizeMb = wI.aS(this.connection.H("ChunkSize"), wI.aS(this.connection.c("ChunkSize"), 16));
			long chunkBytes = (long)(chunkSizeMb * 1024 * 1024);
			string filePath = yOL.H(this.connection.u("ADLGen2FileSystem"), path, false);
			string url = this.connection.u("ADLGen2Domain") + filePath;
			yOj.CreateFile(this.connection, url);
			yOy tracker = new yOy();
			jVy pool = new jVy(tracker, this.connection.vC());
			pool.k(true);
			long position = 0L;
			int jobCount = 0;
			try
			{
				while (true)
				{
					byte[] buffer = new byte[chunkBytes];
					int read = wI.q(content, buffer);
					bool hasData = read > 0;
					if (!hasData)
					{
						break;
					}
					bool partial = (long)read != chunkBytes;
					if (partial)
					{
						byte[] trimmed = new byte[read];
						QMF.P(buffer, 0, trimmed, 0, read);
						buffer = trimmed;
					}
					ynO jobConnection = new ynO(this.connection);
					pool.d(new yOQ(++jobCount, url, buffer, position, jobConnection));
					position += (long)read;
				}
				do
				{
					lock (yOj.SyncRoot)
					{
						wI.bT(yOj.SyncRoot, 20);
					}
				}
				while (tracker.N() < jobCount);
				bool failed = tracker.g() != null;
				if (failed)
				{
					throw yw.P(tracker.g());
				}
				yOj.Flush(this.connection, url, position);
			}
			finally
			{
				pool.k();
			}
		}

		private static void CreateFile(ynO connection, string url)
		{
			yOj.CreateFileCall call = new yOj.CreateFileCall();
			call.Connection = connection;
			call.Url = url + "?resource=file&timeout=901";
			yFE.H(call.Connection, new yFE.kl(call.Run));
		}

		private static void Flush(ynO connection, string url, long position)
		{
			yOj.FlushCall call = new yOj.FlushCall();
			call.Connection = connection;
			object[] parts = new object[4];
			parts[0] = url;
			parts[1] = "?action=flush&position=";
			parts[2] = position;
			parts[3] = "&retainUncommittedData=false&timeout=901";
			call.Url = string.Concat(parts);
			yFE.H(call.Connection, new yFE.kl(call.Run));
		}
	}
}
