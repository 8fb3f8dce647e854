using EvdeFen.Sql;
using System;
using System.IO;

namespace djo250e
{
	internal class yOx : yVh, ry
	{
		private yOP client;

		private readonly ynO connection;

		private readonly ynr handler;

		public yOx(ynO connection, ynr handler)
		{
			this.connection = connection;
			this.handler = handler;
			this.Initialize(connection);
		}

		public void VW(ynD entry)
		{
			string path = entry.N();
			string share = yMI.q(path, this.connection.N());
			bool noShare = wI.jY(share);
			if (noShare)
			{
				throw ynV.F("Could not find Azure file share!", new object[0]);
			}
			string resourcePath = wI.bb(QzS.i(path, share.Length), '/');
			bool noResourcePath = wI.jY(resourcePath);
			if (noResourcePath)
			{
				throw ynV.F("Could not find resource path!", new object[0]);
			}
			this.client.NY(share);
			this.client.P(this.handler);
			try
			{
				this.client.RR(resourcePath);
			}
			catch (Lny ex)
			{
				wI.rt(ex);
			}
		}

		public yFF VV(ynD entry)
		{
			string path = entry.N();
			string share = yMI.q(path, this.connection.N());
			bool noShare = wI.jY(share);
			if (noShare)
			{
				throw ynV.F("Could not find Azure file share!", new object[0]);
			}
			string directory = wI.bb(QzS.i(path, share.Length), '/');
			this.client.NY(share);
			string basePath = path;
			bool needsSlash = !basePath.EndsWith("/");
			if (needsSlash)
			{
				basePath += "/";
			}
			yFF entries = ynF.i(this.connection);
			yFF result;
			try
			{
				string marker;
				do
				{
					this.client.RS(directory);
					for (int i = 0; i < this.client.eD(); i++)
					{
						string name = this.client.Nv(i);
						bool hasName = !wI.jY(name);
						if (hasName)
						{
							long modified = wI.jY(this.client.NR(i)) ? -1L : Ln.R(this.client.NR(i)).jU();
							entries.Add(new ynD(this.connection.O(), basePath + name, name, this.client.Nw(i) == 0, modified));
						}
					}
					marker = this.client.eS();
				}
				while (!wI.jY(marker));
			}
			catch (Exception ex)
			{
				wI.rp(ex);
				ynF.M(this.connection.vp(), ex);
				bool notFound = wI.rY(ex).Contains("ResourceNotFound");
				if (!notFound)
				{
					throw yw.P(ex);
				}
			}
			result = entries;
			return result;
		}

		public void ro()
		{
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.B();
			}
			try
			{
				this.client.PT();
			}
			catch (Lny ex)
			{
				wI.rt(ex);
			}
		}

		public bool Vj(ynD entry)
		{
			return false;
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
			throw ynV.g();
		}

		public void IK()
		{
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.P();
			}
			try
			{
				this.client.Dispose();
			}
			catch (Lny ex)
			{
				wI.rt(ex);
			}
		}

		private void Initialize(ynO connection)
		{
			this.client = new yOP(connection);
			this.client.jW("FollowRedirects=1");
			this.client.NC(wI.aS(this.connection.c("Timeout"), 60));
			this.client.jW("KeepAlive=" + wI.jr(wI.aW(connection.c("UseHTTPKeepAlive"), true)));
			this.client.jW("TransferredDataLimit=10000000");
			string authScheme = this.connection.c("");
			string account = this.connection.c("AzureStorageAccount");
			string accessKey = this.connection.c("AzureAccessKey");
			string signature = this.connection.c("AzureSharedAccessSignature");
			bool knownScheme = wI.Eu(new string[]
			{
				"AzureStorageSAS",
				"AccessKey"
			}, authScheme, true);
			bool noAccount = wI.jY(account);
			if (noAccount)
			{
				throw ynV.M("AzureStorageAccount is required to connect to Azure File Storage.", new object[0]);
			}
			this.client.R(account);
			bool useAccessKey = yBA.k(knownScheme, "AccessKey", authScheme, accessKey);
			if (useAccessKey)
			{
				yBA.H(accessKey, "AzureAccessKey");
				try
				{
					wI.hY(accessKey);
				}
				catch (Exception ex)
				{
					throw yw.cj(ex, ynV.L("The provided AzureAccessKey is not a valid Base-64 string. {0}", new object[]
					{
						wI.rY(ex)
					}));
				}
				this.client.N(accessKey);
			}
			else
			{
				bool useSignature = yBA.k(knownScheme, "AzureStorageSAS", authScheme, signature);
				if (useSignature)
				{
					yBA.H(signature, "AzureSharedAccessSignature");
					this.client.jW("SharedAccessSignature=" + signature);
				}
				else
				{
					throw ynV.M("One of the following properties is required to authenticate with Azure Blob Storage: \r\nAzureAccessKey\r\nAzureSharedAccessSignature", new object[0]);
				}
			}
			yOx.SetEndpoint(this.client, connection);
			yVr.i(this.client, connection);
			yVr.u(this.client, connection);
			yVr.y(this.client, connection);
			yVr.P(this.client, connection);
		}

		private static void SetEndpoint(yOP client, ynO connection)
		{
			string environment = wI.aT(connection.H("AzureEnvironment"), "GLOBAL");
			string endpoint = ".core.windows.net";
			bool isUsGovernment = wI.au(environment, "USGOVT") || wI.au(environment, "USGOVTDOD");
			if (isUsGovernment)
			{
				endpoint = ".core.usgovcloudapi.net";
			}
			else
			{
				bool isGermany = wI.au(environment, "GERMANY");
				if (isGermany)
				{
					endpoint = ".core.cloudapi.de";
				}
				else
				{
					bool isChina = wI.au(environment, "CHINA");
					if (isChina)
					{
						endpoint = ".core.chinacloudapi.cn";
					}
				}
			}
			client.jW("Endpoint=" + endpoint);
		}
	}
}
