using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// The base of the request builder QbRequestBuilder.
	/// </summary>
	internal class QbRequestBuilderBase {
		/// <summary>
		/// The columns an UPDATE sets to NULL, comma-separated (their values are cleared in the request).
		/// </summary>
		public string K(SqlStatement statement) {
			List<string> names = new List<string>();
			foreach(SqlColumn column in statement.GetColumns()) {
				SqlValue value = null;
				try {
					value = column.EvaluateValue();
				} catch(Exception) {
				}
				if(value != null && value.GetValueType() == SqlValueType.NULL) {
					names.Add(column.GetColumnName());
				}
			}
			return string.Join(",", names.ToArray());
		}
	}

	internal partial class QbRequestBuilder {
		internal enum Xr { F, J, JB }

		/// <summary>
		/// The conditions of the WHERE that the request does not take (joined by AND), which the bottom layer (DesktopOperationAccess)
		/// applies to the rows that come back.
		/// </summary>
		internal SqlConditionNode CriteriaNotTaken;

		private void NotTaken(SqlExpression condition) {
			CriteriaNotTaken = CriteriaNotTaken == null ? (SqlConditionNode)condition : new SqlCondition(CriteriaNotTaken, SqlLogicalOperator.And, (SqlConditionNode)condition);
		}
	}

	internal partial class EHX {
		/// <summary>
		/// A stack of up to 100 entries (k: the top; slot 0 stays empty).
		/// </summary>
		internal class aq {
			public int k;
			public ag[] t = new ag[100];
		}

		internal class ag {
			public int d;
			public int m;
			public zx g;
		}

		internal class zx {
		}

		/// <summary>
		/// A push past the 100th entry.
		/// </summary>
		internal static void kb(aq stack, zx owner) {
			throw QbErrors.n("500", "The nesting is deeper than 100 levels.", new object[0]);
		}
	}
}
