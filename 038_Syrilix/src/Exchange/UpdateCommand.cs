using System.ComponentModel;
using System.Data.Common;

namespace Syrilix.Exchange
{
    using static Constants;

    /// <summary>
    /// The update command for the exchange provider.
    /// </summary>
    [DesignerCategory(CodeCategory)]
    internal class UpdateCommand : ExchangeBaseDataCommand
    {
        /// <summary>
        /// Executes the update logic.
        /// </summary>
        /// <param name="item">Item to execute the update on.</param>
        protected override void Execute(IExchangeItem item) => Update(item);
    }
}
