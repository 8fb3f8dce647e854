/*
 * Writes an edited row's changed values onto the Exchange item found by its ID and saves it.
 */
using System.ComponentModel;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class UpdateCommand : ExchangeBaseDataCommand
    {
        protected override void Execute(IExchangeItem item)
        {
            Update(item, GetFieldNames());
        }
    }
}
