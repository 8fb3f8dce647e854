using System;
using System.Threading;

namespace djo250e
{
	internal class AdlsGen2FileStore : IFileStore, ry
	{
		private readonly ynO connection;

		private readonly ResponseHandler handler;

		private readonly AdlsGen2Client client;

		private readonly string rootPath;

		public AdlsGen2FileStore(ynO connection, ResponseHandler handler)
		{
			this.connection = connection;
			bool hasConnection = this.connection != null;
			if (hasConnection)
			{
				NamedValues errorSettings = this.connection.vY();
				string[] messagePaths = new string[]
				{
					"/json/error/message"
				};
				string[] codePaths = new string[]
				{
					"/json/error/code"
				};
				TextUtil.EO(errorSettings, messagePaths, codePaths);
			}
			this.handler = handler;
			this.client = new AdlsGen2Client();
			this.rootPath = this.GetRootPath(connection);
		}

		public void VW(StorageEntry entry)
		{
			string path = yMI.a(this.rootPath, entry.N());
			string filePath = AdlsGen2Paths.H(this.connection.u("ADLGen2FileSystem"), path, false);
			string url = this.connection.u("ADLGen2Domain") + filePath;
			this.client.B(this.connection, this.handler, url, "GET", null);
		}

		public yFF VV(StorageEntry entry)
		{
			string path = yMI.a(this.rootPath, entry.N());
			AdlsGen2PathLister lister = new AdlsGen2PathLister(this.client, this.connection, this.rootPath);
			return lister.O(path);
		}

		public void ro()
		{
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.B();
			}
			this.client.x();
		}

		public bool Vj(StorageEntry entry)
		{
			bool result;
			try
			{
				string path = yMI.a(this.rootPath, entry.N());
				bool endsWithSlash = path.EndsWith("/");
				if (endsWithSlash)
				{
					path = QzS.v(path, 0, path.Length - 1);
				}
				string continuation = null;
				do
				{
					string filePath = AdlsGen2Paths.H(this.connection.u("ADLGen2FileSystem"), path, false);
					string url = this.connection.u("ADLGen2Domain") + filePath + "?recursive=true";
					bool hasTimeout = !TextUtil.jY(this.connection.H("Timeout"));
					if (hasTimeout)
					{
						url = url + "&timeout=" + this.connection.H("Timeout");
					}
					if (continuation != null)
					{
						url = url + "&continuation=" + continuation;
					}
					this.client.x(this.connection, url, "DELETE", null);
					continuation = null;
					QzL headers = this.client.y();
					bool hasContinuation = headers != null && headers.ContainsKey("x-ms-continuation");
					if (hasContinuation)
					{
						continuation = (string)headers.x("x-ms-continuation");
					}
				}
				while (continuation != null);
				result = true;
			}
			catch (Exception ex)
			{
				ynF.M(this.connection.vp(), ex);
				result = false;
			}
			return result;
		}

		public void oT(StorageEntry source, StorageEntry target)
		{
			throw StorageErrors.M();
		}

		public void oY(StorageEntry source, StorageEntry target)
		{
			throw StorageErrors.a();
		}

		public void on(StorageEntry entry, QVS content)
		{
			string path = yMI.a(this.rootPath, entry.N());
			new AdlsGen2Uploader(this.connection).O(path, content);
		}

		public void IK()
		{
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.P();
			}
			this.client.L();
		}

		private string GetRootPath(ynO connection)
		{
			bool isDataLake = connection != null && connection.O() == StorageSourceRegistry.A;
			string result;
			if (isDataLake)
			{
				string uri = connection.i();
				string location = yMI.c(uri, null, 2);
				string[] segments = TextUtil.O(location, true, "/", true);
				result = ((segments.Length == 0) ? "" : segments[segments.Length - 1]);
			}
			else
			{
				result = "";
			}
			return result;
		}
	}
}
