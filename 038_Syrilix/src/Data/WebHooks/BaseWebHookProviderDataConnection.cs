/*
 * Reads the webhook target URL, batch size and authentication from the connection string, exposes
 * them as properties, and creates read commands. ConfigureConnection stores these values before it
 * calls ConfigureInternal, so a subclass overriding that hook can already use them.
 */
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Web;

namespace Syrilix.Data.WebHooks
{
	/// <summary>
	/// The connection to webhook web service
	/// </summary>
	internal class BaseWebHookProviderDataConnection : BaseDataConnection
	{
		private IHttpWebRequestAuthentication _webRequestAuthentication;
		protected string _webHookUrl;
		protected int _batchSize;

		protected override void ConfigureConnection(ConnectionStringParser parser)
		{
			_webHookUrl = parser.GetValue("WebHookUrl");
			// BatchSize defaults to 10 when the connection string does not set it.
			_batchSize = parser.GetValue("BatchSize", 10);
			_webRequestAuthentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);

			ConfigureInternal(parser);
		}

		protected override DbCommand CreateCommandInternal()
		{
			// Each command this connection creates is a read command that takes its columns from
			// the parsed command text.
			return new BaseWebHookProviderReadCommand();
		}

		public override string DataSource
		{
			get { return _webHookUrl; }
		}

		public int BatchSize
		{
			get { return _batchSize; }
		}

		public IHttpWebRequestAuthentication WebRequestWebRequestAuthentication
		{
			get { return _webRequestAuthentication; }
		}

		protected virtual void ConfigureInternal(ConnectionStringParser parser)
		{
		}
	}
}
