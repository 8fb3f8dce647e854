using EvdeFen.Sql;
using System;
using System.IO;

namespace djo250e
{
	internal class AzureFilesFileStore : IFileStore, ry
	{
		private yOP client;

		private readonly ynO connection;

		private readonly ResponseHandler handler;

		public AzureFilesFileStore(ynO connection, ResponseHandler handler)
		{
			this.connection = connection;
			this.handler = handler;
			this.Initialize(connection);
		}

		public void VW(StorageEntry entry)
		{
			string path = entry.N();
			string share = yMI.q(path, this.connection.N());
			bool noShare = TextUtil.jY(share);
			if (noShare)
			{
				throw StorageErrors.F("Could not find Azure file share!", new object[0]);
			}
			string resourcePath = TextUtil.bb(QzS.i(path, share.Length), '/');
			bool noResourcePath = TextUtil.jY(resourcePath);
			if (noResourcePath)
			{
				throw StorageErrors.F("Could not find resource path!", new object[0]);
			}
			this.client.NY(share);
			this.client.P(this.handler);
			try
			{
				this.client.RR(resourcePath);
			}
			catch (Lny ex)
			{
				TextUtil.rt(ex);
			}
		}

		public yFF VV(StorageEntry entry)
		{
			string path = entry.N();
			string share = yMI.q(path, this.connection.N());
			bool noShare = TextUtil.jY(share);
			if (noShare)
			{
				throw StorageErrors.F("Could not find Azure file share!", new object[0]);
			}
			string directory = TextUtil.bb(QzS.i(path, share.Length), '/');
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
						bool hasName = !TextUtil.jY(name);
						if (hasName)
						{
							long modified = TextUtil.jY(this.client.NR(i)) ? -1L : Ln.R(this.client.NR(i)).jU();
							entries.Add(new StorageEntry(this.connection.O(), basePath + name, name, this.client.Nw(i) == 0, modified));
						}
					}
					marker = this.client.eS();
				}
				while (!TextUtil.jY(marker));
			}
			catch (Exception ex)
			{
				TextUtil.rp(ex);
				ynF.M(this.connection.vp(), ex);
				bool notFound = TextUtil.rY(ex).Contains("ResourceNotFound");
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
				TextUtil.rt(ex);
			}
		}

		public bool Vj(StorageEntry entry)
		{
			return false;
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
			throw StorageErrors.g();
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
				TextUtil.rt(ex);
			}
		}

		private void Initialize(ynO connection)
		{
			this.client = new yOP(connection);
			this.client.jW("FollowRedirects=1");
			this.client.NC(TextUtil.aS(this.connection.c("Timeout"), 60));
			this.client.jW("KeepAlive=" + TextUtil.jr(TextUtil.aW(connection.c("UseHTTPKeepAlive"), true)));
			this.client.jW("TransferredDataLimit=10000000");
			string authScheme = this.connection.c("");
			string account = this.connection.c("AzureStorageAccount");
			string accessKey = this.connection.c("AzureAccessKey");
			string signature = this.connection.c("AzureSharedAccessSignature");
			bool knownScheme = TextUtil.Eu(new string[]
			{
				"AzureStorageSAS",
				"AccessKey"
			}, authScheme, true);
			bool noAccount = TextUtil.jY(account);
			if (noAccount)
			{
				throw StorageErrors.M("AzureStorageAccount is required to connect to Azure File Storage.", new object[0]);
			}
			this.client.R(account);
			bool useAccessKey = yBA.k(knownScheme, "AccessKey", authScheme, accessKey);
			if (useAccessKey)
			{
				yBA.H(accessKey, "AzureAccessKey");
				try
				{
					TextUtil.hY(accessKey);
				}
				catch (Exception ex)
				{
					throw yw.cj(ex, StorageErrors.L("The provided AzureAccessKey is not a valid Base-64 string. {0}", new object[]
					{
						TextUtil.rY(ex)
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
					throw StorageErrors.M("One of the following properties is required to authenticate with Azure Blob Storage: \r\nAzureAccessKey\r\nAzureSharedAccessSignature", new object[0]);
				}
			}
			AzureFilesFileStore.SetEndpoint(this.client, connection);
			yVr.i(this.client, connection);
			yVr.u(this.client, connection);
			yVr.y(this.client, connection);
			yVr.P(this.client, connection);
		}

		private static void SetEndpoint(yOP client, ynO connection)
		{
			string environment = TextUtil.aT(connection.H("AzureEnvironment"), "GLOBAL");
			string endpoint = ".core.windows.net";
			bool isUsGovernment = TextUtil.au(environment, "USGOVT") || TextUtil.au(environment, "USGOVTDOD");
			if (isUsGovernment)
			{
				endpoint = ".core.usgovcloudapi.net";
			}
			else
			{
				bool isGermany = TextUtil.au(environment, "GERMANY");
				if (isGermany)
				{
					endpoint = ".core.cloudapi.de";
				}
				else
				{
					bool isChina = TextUtil.au(environment, "CHINA");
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
