/*
 * Reads the web hook settings from a connection string and exposes them to commands and adapters.
 * Read commands created from this connection are BaseWebHookProviderReadCommand instances.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Web;

namespace Syrilix.Data.WebHooks
{
	public class BaseWebHookProviderDataConnection : BaseDataConnection
	{
		protected override void ConfigureConnection(ConnectionStringParser parser)
		{
			this._webHookUrl = parser.GetValue("WebHookUrl");
			// If the connection string has no BatchSize entry, the batch size is 10.
			this._batchSize = parser.GetValue<int>("BatchSize", 10);
			this._webRequestAuthentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);
			// Called last, so an override of ConfigureInternal already sees the URL, batch size
			// and authentication.
			this.ConfigureInternal(parser);
		}

		protected override DbCommand CreateCommandInternal()
		{
			return new BaseWebHookProviderReadCommand();
		}

		protected virtual void ConfigureInternal(ConnectionStringParser parser)
		{
		}

		/// <summary>
		/// The web hook URL stands in as the data source.
		/// </summary>
		public override string DataSource
		{
			get
			{
				return this._webHookUrl;
			}
		}

		public int BatchSize
		{
			get
			{
				return this._batchSize;
			}
		}

		public IHttpWebRequestAuthentication WebRequestWebRequestAuthentication
		{
			get
			{
				return this._webRequestAuthentication;
			}
		}

		private IHttpWebRequestAuthentication _webRequestAuthentication;

		protected string _webHookUrl;

		protected int _batchSize;
	}
}
