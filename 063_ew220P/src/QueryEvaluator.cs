/*
 * Tells the query engine which parts of a query the server can take. uB and uc apply the same test
 * to the table's CloudantHelpers.R extra info. uB reports true only when that test passes and the
 * whole condition translates, and uc reports false only when the test fails. Any exception makes
 * uB answer false and uc answer true.
 */
using EvdeFen.Sql;
using System;

namespace ew220P
{
	internal class QueryEvaluator : QueryEvaluatorBase
	{
		protected internal override bool uB(SqlConditionNode expression) {
			bool supported = false;
			try {
				TableInfo table = MetadataLookups.Y(bdd, Q.GetQuery().GetStatement().GetTableName(), true);
				
				if (vm.ec(table.GetExtraInfo(CloudantHelpers.R)))
				{
					StatementParser parser = new StatementParser();
					parser.w(MetadataLookups.l(bdd, Q.GetQuery().GetStatement().GetTableName()));
					parser.Q(bdd.GetConnectionProperty("SeparatorCharacter")[0]);
					// A throwaway parser with its own empty map is used, so this check leaves the
					// operation's parser state untouched.
					supported = parser.g(expression, new ObjectMap(), null, false);
				}
				
			} catch (Exception) {
			}

			return supported;
		}

		protected internal override bool uc(SqlOrderSpec orderSpec) {
			try {
				TableInfo table = MetadataLookups.Y(bdd, Q.GetQuery().GetStatement().GetTableName(), true);
				if (!vm.ec(table.GetExtraInfo(CloudantHelpers.R))) {
					return false;
				}
			} catch (Exception) {
			}

			return true;
		}
	}}
