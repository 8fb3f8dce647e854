using System;
using EvdeFen.Sql;
using evdefen.util;

namespace ehp220I {
	/// <summary>
	/// Select criteria evaluation.
	/// </summary>
	[Serializable]
	internal class SelectCriteriaEvaluator : ON {
		protected internal StatementAnalyzer K;
		protected internal TableColumns f;

		/// <summary> Given the select statement object, prepare for select query evaluation.</summary>
		/// <param name="statment">  The SQL statement.
		/// </param>
		protected internal override IQueryEvaluationResult th(SqlQueryStatement statment) {
			try {
				string tableName = S(statment.GetTableName());
				// Any failure here leaves K null, and every check below then reports that nothing
				// can be pushed to the server.
				f = CatalogLookups.N(bhy, null, statment.GetTable().GetSchema(), tableName);
				K = new StatementAnalyzer(statment, StatementType.SELECT, f);
				// Use the partition path of the _rid column as the partition key.
				ColumnInfo ridColumn = f.J("_rid");
				// The partition path of the _rid column is used as the partition key.
				string partitionKey = OperationBase.N(ridColumn.GetExtraInfo("OTHER:PARTITIONPATH")); 
				K.N(partitionKey);
			} catch (Exception) { }
			return base.th(statment);
		}
		
		public string S(string inp) {
			// A dotted name that is not a known table is cut to its first part, so "t.col" becomes
			// "t".
			if (inp.Contains(".")) {
				TableInfo tableInfo = null;
				try {
					tableInfo =  CatalogLookups.i(bhy, inp, false);
				} catch (Nc) {}
				if (tableInfo == null) {
					return inp.Substring(0, inp.IndexOf("."));
				}
			}
			
			return inp;
		}
		
		/// <summary> Process and analyze the select columns for a given SQL statement. The columns'
		/// access modes are also evaluated here.</summary>
		///  <param name="col"> the expression to be analyzed and evaluated.
		///  </param>
		protected internal override bool tn(SqlColumn col) {
			try {
				return K == null ? false : K.P(col);
			} catch (Exception) {}
			return false;
		}
		
		/// <summary>
		///  Process the search condition that is specified in filter condition.
		///  </summary>
		///  <param name="expr"> the expression to be analyzed and evaluated.
		///  </param>
		protected internal override bool ts(SqlExpression expr) {
			try {
				return K == null ? false : K.T(expr, SqlLogicalOperator.Unknown, SqlLogicalOperator.Unknown);
			} catch (Exception) {
				// A condition that throws during analysis is passed to Y instead of being reported
				// as supported.
				Y(expr);
			}
			return false;
		}

		/// <returns>       <c>true</c>, if unique partition exists, <c>false</c> otherwise.</returns>
		/// <param name="g">The expression.</param>
		protected internal override bool tt(SqlExpression g) {
			try {
				if (K != null && base.tt(g)) {
					return K.bj();
				}
			} catch(Exception) {}
			return false;
		}

		/// <summary>Evaluate form the where clause or the filter expression.</summary>
		protected internal override bool tr(SqlExpression expr) {
			try {
				if (K != null && base.tr(expr)) {
					// A filter sent to the server is marked partial, so the results are still
					// checked on the client.
					Y(ON.H);
					q(ResultInfo.Partial);
					return K.o(expr);
				}
			} catch (Nc) {}
			return false;
		}
	}
}
