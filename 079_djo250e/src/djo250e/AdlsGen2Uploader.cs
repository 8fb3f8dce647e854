namespace djo250e
{
	internal sealed class AdlsGen2Uploader
	{
		private sealed class CreateFileCall
		{
			public string Url;

			public ynO Connection;

			public void Run()
			{
				AdlsGen2Client client = new AdlsGen2Client();
				client.x(this.Connection, this.Url, "PUT", null);
			}
		}

		private sealed class FlushCall
		{
			public string Url;

			public ynO Connection;

			public void Run()
			{
				AdlsGen2Client client = new AdlsGen2Client();
				client.x(this.Connection, this.Url, "PATCH", null);
			}
		}

		private static object SyncRoot = new object();

		private readonly ynO connection;

		public AdlsGen2Uploader(ynO connection)
		{
			this.connection = connection;
		}

		public void O(string path, QVS content)
		{
			int chunkSizeMb = TextUtil.aS(this.connection.H("ChunkSize"), TextUtil.aS(this.connection.c("ChunkSize"), 16));
			long chunkBytes = (long)(chunkSizeMb * 1024 * 1024);
			string filePath = AdlsGen2Paths.H(this.connection.u("ADLGen2FileSystem"), path, false);
			string url = this.connection.u("ADLGen2Domain") + filePath;
			AdlsGen2Uploader.CreateFile(this.connection, url);
			AdlsGen2UploadTracker tracker = new AdlsGen2UploadTracker();
			jVy pool = new jVy(tracker, this.connection.vC());
			pool.k(true);
			long position = 0L;
			int jobCount = 0;
			try
			{
				while (true)
				{
					byte[] buffer = new byte[chunkBytes];
					int read = TextUtil.q(content, buffer);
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
					pool.d(new AdlsGen2AppendJob(++jobCount, url, buffer, position, jobConnection));
					position += (long)read;
				}
				do
				{
					lock (AdlsGen2Uploader.SyncRoot)
					{
						TextUtil.bT(AdlsGen2Uploader.SyncRoot, 20);
					}
				}
				while (tracker.N() < jobCount);
				bool failed = tracker.g() != null;
				if (failed)
				{
					throw yw.P(tracker.g());
				}
				AdlsGen2Uploader.Flush(this.connection, url, position);
			}
			finally
			{
				pool.k();
			}
		}

		private static void CreateFile(ynO connection, string url)
		{
			AdlsGen2Uploader.CreateFileCall call = new AdlsGen2Uploader.CreateFileCall();
			call.Connection = connection;
			call.Url = url + "?resource=file&timeout=901";
			yFE.H(call.Connection, new yFE.kl(call.Run));
		}

		private static void Flush(ynO connection, string url, long position)
		{
			AdlsGen2Uploader.FlushCall call = new AdlsGen2Uploader.FlushCall();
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
