using System;
using System.Threading;

namespace djo250e
{
	internal class yOG : yVh, ry
	{
		private readonly ynO connection;

		private readonly ynr handler;

		private readonly yOA client;

		private readonly string rootPath;

		public yOG(ynO connection, ynr handler)
		{
			this.connection = connection;
			bool hasConnection = this.connection != null;
			if (hasConnection)
			{
				QnF errorSettings = this.connection.vY();
				string[] messagePaths = new string[]
				{
					"/json/error/message"
				};
				string[] codePaths = new string[]
				{
					"/json/error/code"
				};
				wI.EO(errorSettings, messagePaths, codePaths);
			}
			this.handler = handler;
			this.client = new yOA();
			this.rootPath = this.GetRootPath(connection);
		}

		public void VW(ynD entry)
		{
			string path = yMI.a(this.rootPath, entry.N());
			string filePath = yOL.H(this.connection.u("ADLGen2FileSystem"), path, false);
			string url = this.connection.u("ADLGen2Domain") + filePath;
			this.client.B(this.connection, this.handler, url, "GET", null);
		}

		public yFF VV(ynD entry)
		{
			string path = yMI.a(this.rootPath, entry.N());
			yOK lister = new yOK(this.client, this.connection, this.rootPath);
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

		public bool Vj(ynD entry)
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
				string continuation;
				do
				{
					continuation = null;
					string filePath = yOL.H(this.connection.u("ADLGen2FileSystem"), path, false);
					string url = this.connection.u("ADLGen2Domain") + filePath + "?recursive=true";
					bool hasTimeout = !wI.jY(this.connection.H("Timeout"));
					if (hasTimeout)
					{
						url = url + "&timeout=" + this.connection.H("Timeout");
					}
					QzL headers = this.client.y();
					bool hasContinuation = headers != null && headers.ContainsKey("x-ms-continuation");
					if (hasContinuation)
					{
						continuation = (string)headers.x("x-ms-continuation");
						url = url + "&continuation=" + continuation;
					}
					this.client.x(this.connection, url, "DELETE", null);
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

		public void oT(ynD source, ynD target)
		{
			throw ynV.M();
		}

		public void oY(ynD source, ynD target)
		{
			throw ynV.a();
		}

		public void on(ynD entry, QVS content)
		{
			string path = yMI.a(this.rootPath, entry.N());
			new yOj(this.connection).O(path, content);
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
			bool isDataLake = connection != null && connection.O() == yMC.A;
			string result;
			if (isDataLake)
			{
				string uri = connection.i();
				string location = yMI.c(uri, null, 2);
				string[] segments = wI.O(location, true, "/", true);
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
