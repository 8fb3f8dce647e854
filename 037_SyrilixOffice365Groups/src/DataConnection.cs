/*
 * Reads SkipDetails and CardTitle from the connection string and builds the single Card that the
 * adapter fills and sends. CardTitle is reported as a mandatory column.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Data;
using Syrilix.Data.WebHooks;
using System.Collections.Generic;
using System.Data.Common;

namespace Syrilix.Office365Groups
{
  public sealed class DataConnection : BaseWebHookProviderDataConnection, IProvidesMandatoryColumns
  {
    private Card _card;
    private bool _skipDetails;

    protected override void ConfigureInternal(ConnectionStringParser parser)
    {
      // SkipDetails defaults to false when it is absent.
      _skipDetails = parser.GetValue<bool>("SkipDetails", false);
      var cardTitle = parser.GetValue("CardTitle");
      // The card title becomes the fixed prefix of every summary.
      _card = new Card(_webHookUrl, _skipDetails, cardTitle);
    }

    protected override DbCommand CreateCommandInternal()
    {
      return new ReadCommand();
    }

    public Card Card { get { return _card; } }
    /// <summary>
    /// Returns a new list on each read.
    /// </summary>
    public List<string> MandatoryColumns { get { return new List<string> { "CardTitle" }; } }
  }
}
