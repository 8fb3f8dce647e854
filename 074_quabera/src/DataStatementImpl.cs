using EvdeFen.Sql;

namespace quabera {
	internal abstract class DataStatementImpl : IStatementHandler {
		public abstract void xF(ContactsConnection connection, SqlParser parser, QZJ statement);

		public void Vc(QFY a, QZJ b) {
	
		}

		/// <summary>
		/// Always false here, so StatementExecutor calls xF directly and not the iterator path.
		/// </summary>
		public bool iE(QZJ a) {
			return false;
		}
	}
}
