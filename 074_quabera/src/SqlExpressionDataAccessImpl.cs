/*
 * Lets a per-table capability object decide which WHERE expressions, ORDER BY specs and columns
 * are accepted during query evaluation. CanExecute clears the shared fields under a lock and runs
 * the base evaluation, which calls bZ, Jl, JN and Jt. bZ builds the capability object from table
 * metadata when the table is not a subquery. When no object exists, every decision falls back to
 * the base class.
 */
using System;
using EvdeFen.Sql;

namespace quabera { 
	internal abstract class SqlExpressionDataAccessImpl : QueryEvaluationBase {
		protected internal IRequestCapabilities expression;
		protected internal TableColumns metaData;
		protected internal Exception error;

		public override IQueryEvaluationResult CanExecute(SQLQuery b) {
			IQueryEvaluationResult c;
			lock(this) {
				error = null;
				expression = null;
				metaData = null;
				c = base.CanExecute(b);
				if(error != null) {
					throw error;
				}
				return c;
			}
		}

		protected internal virtual IRequestCapabilities CreateExpression(TableColumns b, SqlStatement c) {
			return null;
		}

		protected internal override IQueryEvaluationResult bZ(SqlQueryStatement b) {
			try {
				if (b.GetTable().GetQuery() == null) {
					metaData = StatementHelper.H(G, b.GetTable());
					expression = CreateExpression(metaData, b);
				}
			} catch (Exception) {}
			return base.bZ(b);
		}

		protected internal override bool Jl(SqlExpression b) {
			if(expression == null) {
				return base.Jl(b);
			} else {
				bool b1;
				try {
					b1 = expression.iJ(b);
				} catch (Exception) {
					b1 = false;
				}
				if(!b1) {
					// A rejected WHERE expression causes the capability object's Where-rank
					// unsupported operations to be registered.
					RegisterOperations(OperationRank.Where);
				}
				return b1;
			}
		}

		protected internal override bool JN(SqlOrderSpec b) {
			if(expression == null) {
				return base.JN(b);
			} else {
				try {
					// Both the base check and the capability object must accept; an exception
					// counts as rejection.
					if(base.JN(b)) {
						return expression.ir(b);
					}
				} catch (Exception) {
					return false;
				}
				return false;
			}
		}

		protected internal override bool Jt(SqlColumn b) {
			if(expression == null) {
				return base.Jt(b);
			} else {
				try {
					if(base.Jt(b)) {
						return expression.iV(b);
					}
				} catch (Exception) {
					return false;
				}
				return false;
			}
		}

		private void RegisterOperations(OperationRank b) {
			ListEnumerator<UnsupportedOperation> iter = expression.ir().m();
			try {
				while(iter.MoveNext()) {
					UnsupportedOperation o = iter.Current;
					if(o.u == b) {
						if(T() != null && T().ContainsKey(o.C)) {
							// When the expression is already registered, the criteria's right side
							// is registered instead. This relies on the registered node being a
							// SqlCriteria.
							o.C = ((SqlCriteria)o.C).GetRight();
						}
						T(o.C, b);
					}
				}
			} finally {
				((IDisposable)iter).Dispose();
			}
		}
	}
}
