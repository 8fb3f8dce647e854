/*
 * Base for handlers that only run directly: iE always returns false and Vc does nothing, so
 * subclasses supply xF.
 */
using EvdeFen.Sql;

namespace quabera {
	internal abstract class DataStatementImpl : IStatementHandler {
		public abstract void xF(ContactsConnection connection, SqlParser parser, StatementFlags statement);

		public void Vc(CommandIterator a, StatementFlags b) {
	
		}

		public bool iE(StatementFlags a) {
			return false;
		}
	}
}
