/*
 * Deletes the Exchange item that ExchangeBaseDataCommand.ExecuteNonQuery fetched using the ID
 * parameter's value.
 */
using System.ComponentModel;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class DeleteCommand : ExchangeBaseDataCommand
    {
        protected override void Execute(IExchangeItem item)
        {
            item.Delete();
        }
    }
}
