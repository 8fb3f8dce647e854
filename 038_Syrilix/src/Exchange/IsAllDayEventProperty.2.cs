/*
 * Treats the boolean IsAllDayEvent field as unsupported: reads pass through the substituted
 * property, while UnsupportedProperty rejects any write and reports the all-day-event reason text.
 */
using System;

namespace Syrilix.Exchange
{
    internal class IsAllDayEventProperty : UnsupportedProperty
    {
        public IsAllDayEventProperty(Microsoft.Exchange.WebServices.Data.ExchangeVersion version)
            : base(version)
        {
        }

        public override string Name
        {
            get { return "IsAllDayEvent"; }
        }

        public override Type DataType
        {
            get { return typeof(bool); }
        }

        protected override string GetReason()
        {
            return Syrilix_Exchange_Texts.AllDayEventIsUnsupportedByExchangeServer;
        }
    }
}
