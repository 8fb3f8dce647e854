/*
 * Takes each batch document's first child as the source of the row's values, then projects it as
 * the base sink does.
 */
namespace MongoSqlBridge
{
	internal sealed class FirstDocumentCursorSink : CursorBatchSink
	{
		public FirstDocumentCursorSink(CommandContext settings) : base(settings)
		{
		}
		public override void ProcessBatch(ResponseElement document, int index, ReadRequest rows, ColumnSelector[] columns)
		{
			document = document.GetChild(0);
			base.ProcessBatch(document, index, rows, columns);
		}
	}
}
