/*
 * Decides whether a read of payments, payouts, orders, order items, order discounts or order taxes
 * is joined to Locations. tX keeps the WHERE criteria of a SELECT before the base handling runs,
 * and tS later checks that criteria to leave the join out.
 */
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;

namespace SquareConnector
{
    internal class LocationJoinResolver : QueryBuilderBase
    {
        /// <summary>
        /// Null for statements other than SELECT and for a SELECT with no WHERE; in both cases tS
        /// adds the join for a listed table.
        /// </summary>
        private SqlExpression criteria;

        public LocationJoinResolver(IDataConnection connection, IDataAccess dataAccess)
          : base(connection, dataAccess)
        {
        }

        public override void tX(SQLQuery query)
        {
            if (query.GetQuery().GetStatementType() == StatementType.SELECT)
                this.criteria = query.GetQuery().GetStatement().GetCriteria();
            base.tX(query);
        }

        public override ResultList<QueryBuilderBase.JoinDefinition> tS(string tableName)
        {
            ResultList<QueryBuilderBase.JoinDefinition> omegOrderedHashSet = new ResultList<QueryBuilderBase.JoinDefinition>();
            // An empty list means no join. That happens when the connection names a locationid, or
            // when the table isn't one of the six listed.
            if (!KeywordRegistry.mK(this.g.GetConnectionProperty("locationid")) || !KeywordRegistry.vX(tableName, "Payments") && !KeywordRegistry.vX(tableName, "Payouts") && !KeywordRegistry.vX(tableName, "Orders") && (!KeywordRegistry.vX(tableName, "OrderItems") && !KeywordRegistry.vX(tableName, "OrderDiscounts")) && !KeywordRegistry.vX(tableName, "OrderTaxes"))
                return omegOrderedHashSet;
            // rows read by their key (an equality, or a list the service takes, that every row must meet) are read once, not once per location
            string key = KeywordRegistry.vX(tableName, "Orders") || KeywordRegistry.vX(tableName, "Payments") || KeywordRegistry.vX(tableName, "Payouts") ? "Id" : "OrderId";
            SqlConditionNode where = this.criteria as SqlConditionNode;
            // A node other than where coming back from Without means a key test was found. WHERE
            // Id = 'x' on Orders therefore skips the join, while WHERE Status = 'OPEN' keeps it.
            // IN counts as a key test only outside Payments and Payouts.
            if (where != null && RowFilter.Without(where, test => (test.GetOperator() == ComparisonType.EQUAL || test.GetOperator() == ComparisonType.IN && !KeywordRegistry.vX(tableName, "Payments") && !KeywordRegistry.vX(tableName, "Payouts")) && KeywordRegistry.vX(test.GetResolvedLeftName(), key)) != where)
                return omegOrderedHashSet;
            // The join pairs this table's LocationId with Locations.Id.
            omegOrderedHashSet.Add(new QueryBuilderBase.JoinDefinition("LocationId", "Locations", "Id"));
            return omegOrderedHashSet;
        }
    }
}
