/*
 * Walks a server-side cursor batch by batch. The first TryAdvance parses the reply stream passed
 * to the constructor, and each later call sends a getMore for the current cursor id until that id
 * is 0. Each batch is parsed into a fresh sink made by the overridable CreateCursor, and
 * ProjectRows or ProjectRowsWithArray turn the current batch into rows.
 */
namespace MongoSqlBridge
{
	using System;

	internal class CursorReader : ReplyReaderBase
	{
		private Connection connection;
		private CursorBatchSink sink;
		private ReplyStream initialStream;
		public CursorReader(Connection connection, ReplyStream stream) : base(connection.GetContext())
		{
			this.connection = connection;
			initialStream = stream;
		}
		public bool TryAdvance()
		{
			bool advanced;
			if (sink == null)
			{
				this.ReadFirstReply();
				advanced = true;
			}
			else
			{
				// An id of 0 means the cursor is exhausted, so no request is sent.
				if (sink.GetCursorId() == 0L)
				{
					advanced = false;
				}
				else
				{
					FetchMore(sink.GetCursorId());
					advanced = true;
				}
			}
			return advanced;
		}
		public void ProjectRows(ReadRequest rows, ColumnSelector[] columns)
		{
			if (sink != null)
			{
				sink.ProcessBatches(columns, rows);
			}
		}
		public void ProjectRowsWithArray(ReadRequest rows, ColumnSelector[] parentColumns, ColumnSelector arrayPath, ColumnSelector[] columns)
		{
			if (sink != null)
			{
				sink.ProcessDocuments(parentColumns, arrayPath, columns, rows);
			}
		}
		private void FetchMore(long cursorId)
		{
			string collection = sink.GetNamespace();
			string database = settings.Database;
			// A namespace of "cursors.X" keeps the connection's database; any other is split at
			// the first dot, so "sales.orders" gives database "sales" and collection "orders".
			if (StringHelper.StartsWith(collection, "cursors.", false))
			{
				collection = StringSlicer.Substring(collection, "cursors.".Length);
			}
			else
			{
				int dot = collection.IndexOf('.');
				database = StringSlicer.Substring(collection, 0, dot);
				collection = StringSlicer.Substring(collection, dot + 1);
			}
			ReplyStream stream = new CommandFactory(connection).OpenCursorReader(database, collection, cursorId);
			// The counters move into the new sink so that index columns keep counting across
			// batches.
			ResponseElement cursorState = sink.GetCursorState();
			ResponseElement postBatch = sink.GetPostBatch();
			sink = CreateCursor(true);
			sink.SetCursorState(cursorState);
			sink.SetPostBatch(postBatch);
			ReplyHeader header = ReplyHeader.Read(stream);
			this.FeedReplyBytes(stream, sink, header);
			// Removes the entry keyed by the reply's responseTo id from the connection's pending
			// replies.
			connection.GetPendingReplies().Remove(header.GetMessageHeader().GetResponseTo());
		}
		private void ReadFirstReply()
		{
			// Fails unless the server supports command cursors.
			ColumnBinder.RequireFeature(ServerFeature.CommandCursors, settings);
			ReplyHeader header = ReplyHeader.Read(initialStream);
			connection.GetPendingReplies().Remove(header.GetMessageHeader().GetResponseTo());
			sink = CreateCursor(true);
			this.FeedReplyBytes(initialStream, sink, header);
		}
		protected internal virtual CursorBatchSink CreateCursor(bool initial)
		{
			CursorBatchSink cursorSink = new CursorBatchSink(settings);
			return cursorSink;
		}
	}
}
