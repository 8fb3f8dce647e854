using EvdeFen.Sql;

namespace djo250e
{
	internal sealed class AdlsGen2Client
	{
		private QL request;

		public string x(ynO connection, string url, string method, QzL headers)
		{
			return this.g(connection, url, method, headers, null);
		}

		public string g(ynO connection, string url, string method, QzL headers, byte[] body)
		{
			Qz settings = StorageConnectionFactory.GeneratePartnerCenteredHttpConnection(connection, url, method, headers, (body != null) ? body.Length : -1);
			this.request = new QL(settings);
			bool hasBody = body != null;
			if (hasBody)
			{
				this.request.t(body);
			}
			string result;
			try
			{
				result = new QE().P(this.request, method);
			}
			catch (LO lo)
			{
				throw AdlsGen2Client.y(connection.N(), lo);
			}
			finally
			{
				this.request.g();
			}
			return result;
		}

		public void B(ynO connection, ResponseHandler handler, string url, string method, QzL headers)
		{
			Qz settings = StorageConnectionFactory.GeneratePartnerCenteredHttpConnection(connection, url, method, headers, -1);
			this.request = new QL(settings);
			bool hasHandler = handler != null;
			if (hasHandler)
			{
				handler.S(settings.iV(method));
			}
			this.request.F(handler);
			try
			{
				this.request.N(method);
			}
			catch (LO lo)
			{
				throw AdlsGen2Client.y(connection.N(), lo);
			}
			finally
			{
				this.request.g();
			}
		}

		public static LO y(EvdeFen.Sql.IDataConnection connection, LO error)
		{
			LO result;
			bool unauthorized = TextUtil.au(yw.Md(error), "401");
			if (unauthorized)
			{
				unauthorized = StorageConnectionFactory.IsAzureAccessTokenSet(connection);
				if (unauthorized)
				{
					result = yw.S(ErrorRecord.FromException(error).BuildDefaults(), error);
					return result;
				}
			}
			result = error;
			return result;
		}

		public QzL y()
		{
			QzL result;
			bool hasRequest = this.request != null;
			if (hasRequest)
			{
				result = this.request.t();
			}
			else
			{
				result = null;
			}
			return result;
		}

		public void L()
		{
			bool hasRequest = this.request != null;
			if (hasRequest)
			{
				this.request.g();
			}
		}

		public void x()
		{
			bool hasRequest = this.request != null;
			if (hasRequest)
			{
				this.request.P();
			}
		}
	}
}
