/*
 * Webhook connection that reads the SkipDetails option from the connection string and hands out
 * cards built from its webhook URL. It uses ReadCommand for its commands.
 */
using System.Collections.Generic;
using System.Data.Common;
using Syrilix.CloudConnector.Common;
using Syrilix.Data;
using Syrilix.Data.WebHooks;

namespace Syrilix.MicrosoftTeams
{
	public sealed class DataConnection : BaseWebHookProviderDataConnection, IProvidesMandatoryColumns
	{
		private bool _skipDetails;

		public Card Card
		{
			get
			{
				// Each read returns a new, empty card, so callers must hold on to the reference
				// they get.
				return new Card(_webHookUrl, _skipDetails);
			}
		}

		public List<string> MandatoryColumns { get; }

		protected override void ConfigureInternal(ConnectionStringParser parser)
		{
			// A missing SkipDetails value defaults to false, so row details are included.
			_skipDetails = parser.GetValue<bool>("SkipDetails", false);
		}

		protected override DbCommand CreateCommandInternal()
		{
			return new ReadCommand();
		}
	}
}
