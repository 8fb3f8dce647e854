/*
 * A cursor reader that parses each reply through FirstDocumentCursorSink, so rows are read from
 * the first child of every batch document.
 */
namespace MongoSqlBridge
{
	internal sealed class CommandCursorReader : CursorReader
	{
		public CommandCursorReader(Connection connection, ReplyStream stream) : base(connection, stream)
		{
		}
		protected internal override CursorBatchSink CreateCursor(bool initial)
		{
			CursorBatchSink sink = new FirstDocumentCursorSink(settings);
			return sink;
		}
	}
}
