/*
 * Runs a statement operation through the handler that ProviderRegistrations supplies. When the
 * handler's iE returns true, execution is driven through an iterator kept in the connection object
 * store under "iterator"; otherwise xF runs directly.
 */
using EvdeFen.Sql;

namespace quabera {
	internal class StatementExecutor : ICommand {
		public string bO() {
			return null;
		}

		public void bt(OperationContext properties) {
            StatementFlags m = new StatementFlags(properties);
			IOperationFactory sf = ProviderRegistrations.C();
			IStatementHandler dsi = sf.xK(m.H(), m.B(), m);
			if(dsi.iE(m)) {
				ExecuteIterator(m, dsi);
			} else {
				dsi.xF(m.H(), m.B(), m);
			}
		}

		private void ExecuteIterator(StatementFlags a, IStatementHandler b) {
			ConnectionObjectStore connection = StatementHelper.Xe(a.j());
			IteratorHolder ic = (IteratorHolder)connection.JM("iterator");
			bool b1 = (ic == null);

            //初回のみの処理
			if (b1) {
				ic = new IteratorHolder();
				ic.W = a.j().rq(new StatementCommand(b), a.j().MM());
				ic.W.gx(5);
				ic.W.gJ(a.H().lc("Timeout", 120));
				StatementHelper.Xe(a.j()).xE("iterator", ic);
			}

			// Later calls forward to the handler only when a.u() is non-empty.
			if (b1 || CT.jF(a.u()) == false) {
				try {
					b.Vc(ic.W, a);
				} catch (Tw) {
					// On Tw the stored iterator is removed, so the next call creates a new one.
					connection.Jg("iterator");
					throw;
				}
			}
		}

		public sealed class StatementCommand : ICommand {
			private IStatementHandler statement;

			public StatementCommand(IStatementHandler a) {
				statement = a;
			}

			public string bO() {
				return null;
			}

			public void bt(OperationContext properties) {
				StatementFlags m = new StatementFlags(properties);
				statement.xF(m.H(), m.B(), m);
			}
		}
	}
}
