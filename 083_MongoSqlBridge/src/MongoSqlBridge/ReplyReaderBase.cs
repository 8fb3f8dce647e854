/*
 * Shared reply reading: FeedReplyBytes pumps a reply stream into a parser in 4096-byte chunks, and
 * ReadReplyResult checks a reply for server error fields, then rewinds so the stream can be read
 * again.
 */
namespace MongoSqlBridge
{
	using System;

	internal abstract class ReplyReaderBase
	{
		protected internal readonly CommandContext settings;
		/// <summary>
		/// One buffer per reader, reused for every read.
		/// </summary>
		private readonly byte[] buffer = new byte[4096];
		protected internal ReplyReaderBase(CommandContext settings)
		{
			this.settings = settings;
		}
		protected internal void FeedReplyBytes(ReplyStream stream, RowCursor2 parser, ReplyHeader header)
		{
			int count;
			while (true)
			{
				// A count of 0 loops and reads again; only -1 ends the loop.
				count = stream.Read(this.buffer);
				if (count > 0)
				{
					try
					{
						parser.WriteData(this.buffer, 0, count);
					}
					catch (Exception ex)
					{
						// Any parser failure is rethrown as NotFoundException carrying the
						// original message.
						throw new NotFoundException("feedData2Parser", StringHelper.GetMessage(ex));
					}
				}
				if (count == -1)
				{
					break;
				}
			}
			// Reaching the end of the stream is not enough: the reply must also be complete, or an
			// error naming the request it answers is raised.
			if (!stream.IsComplete())
			{
				string format = "Unable to read the documents of reply message response to {0}.";
				object[] args = new object[1];
				args[0] = header.GetMessageHeader().GetResponseTo();
				throw ExceptionFactory.Create((string)null, format, args);
			}
		}
		protected internal void ReadReplyResult(ReplyStream stream, ReplyHeader header)
		{
			ReadRequest rows = new RowBuffer();
			string[] paths = new string[3];
			paths[0] = "code";
			paths[1] = "$err";
			paths[2] = "errmsg";
			string[] aliases = new string[3];
			aliases[0] = "code";
			aliases[1] = "$err";
			aliases[2] = "errmsg";
			ColumnSelector[] selectors = ColumnSelector.CreateMany(paths, aliases);
			FieldCursor cursor = new FieldCursor(settings, rows, selectors);
			// The position is saved so the stream can be rewound for the real parser after this
			// check.
			int position = stream.GetPosition();
			this.FeedReplyBytes(stream, cursor, header);
			if (rows.GetCount() == 0)
			{
				stream.SetPosition(position);
			}
			else
			{
				object[] row = rows.GetRow(0);
				object code = row[0];
				string error = (string)row[1];
				string errorMessage = (string)row[2];
				object[] args;
				// $err is checked before errmsg, and each is reported together with the code; for
				// example, code 2 with errmsg "bad value" gives Error code: [2] - "bad value".
				if (!StringHelper.IsNullOrEmpty(error))
				{
					string source = "ReplyResultSet";
					string format = "Error code: [{0}] - \"{1}\".";
					args = new object[2];
					args[0] = code;
					args[1] = error;
					throw ExceptionFactory.Create(source, format, args);
				}
				if (!StringHelper.IsNullOrEmpty(errorMessage))
				{
					string source = "ReplyResultSet";
					string format = "Error code: [{0}] - \"{1}\".";
					args = new object[2];
					args[0] = code;
					args[1] = errorMessage;
					throw ExceptionFactory.Create(source, format, args);
				}
				stream.SetPosition(position);
			}
		}
	}
}
