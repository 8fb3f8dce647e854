using System.ComponentModel;
using System.Data.Common;

namespace Syrilix.Exchange
{
    using static Constants;

    /// <summary>
    /// The delete command for the exchange provider.
    /// </summary>
    [DesignerCategory(CodeCategory)]
    internal class DeleteCommand : ExchangeBaseDataCommand
    {
        /// <summary>
        /// Includes the execute logic.
        /// </summary>
        /// <param name="item">Item to execute the command on.</param>
        protected override void Execute(IExchangeItem item) => item.Delete();
    }
}
