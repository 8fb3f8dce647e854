/*
 * Passes LocationId, together with each of the refunds, payments, bankaccounts and payouts table
 * names, to v.j.
 */
using SquareConnector;
using System.Data.Common;
using System.Security.Cryptography;
using EvdeFen.Sql;

namespace SquareConnector
{
    internal class LocationColumnRules : ColumnRulesBase
    {
        public override void te()
        {
            this.v.j("refunds", new string[1]
      {
        "LocationId"
      });
            this.v.j("payments", new string[1]
            {
        "LocationId"
            });
            this.v.j("bankaccounts", new string[1]
            {
        "LocationId"
            });
            this.v.j("payouts", new string[1] { "LocationId" });
            // H is set to 100 only when n is Orders or OrderItems; for any other n, te returns
            // here and H keeps its inherited value.
            if (!KeywordRegistry.vX(this.n, "Orders") && !KeywordRegistry.vX(this.n, "OrderItems"))
                return;
            this.H = 100;
        }
    }
}
