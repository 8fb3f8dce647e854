/*
 * Command whose execution request is a CopyFromMessage built from the query text, the context and
 * the CommandSource supplied when the command is constructed.
 */
namespace PostgresDriver
{
	internal sealed class ResultSetCommand : StoredProcResultSet
	{
		private CommandSource source;

		protected internal ResultSetCommand(string query, CommandSource rw, PostgresConnection connection, ISessionContext context) : base(query, connection, context)
		{
			source = rw;
		}

		protected internal override ExecutionBase CreateCommand(StatementKind type, bool isForwardOnly, bool isCloseEOF)
		{
			ExecutionBase a = new CopyFromMessage(isForwardOnly, isCloseEOF, GetCommandText(), source, GetContext(), this);
			return a;
		}
	}
}
