/*
 * Builds wire messages for commands, queries and cursor fetches and sends them over one
 * connection. Each one uses either the message body format for servers at or above the OpMsg
 * feature level or the older query-based format. Most methods create a WireMessage from the shared
 * context, write a header and a body, call FinishMessage and hand the message to a new
 * CommandExecutor. Methods returning DocumentListReader read the whole reply and pass it through
 * CheckReply. Those returning ReplyStream or ResultSetEnumerator leave reading to the caller or to
 * a CursorReader.
 */
namespace MongoSqlBridge
{
	using System;

	internal sealed class CommandFactory
	{
		/// <summary>
		/// Captured once in the constructor; its ServerVersion decides the message format for every
		/// later call.
		/// </summary>
		private CommandContext context;
		private Connection connection;
		public CommandFactory(Connection connection)
		{
			context = connection.GetContext();
			this.connection = connection;
		}
		public ReplyStream SendRawBytes(string database, string collection, int skip, int limit, byte[] query)
		{
			// Raw query bytes with an empty field projection and no BsonWriter, so WriteCommand
			// sends the bytes.
			ReplyStream stream = SendCommand(database, collection, skip, limit, query, ExtraFieldWriter.EmptyDocument, null);
			return stream;
		}
		public ReplyStream SendBuilderCommand(string database, string collection, int skip, int limit, BsonWriter writer)
		{
			// The empty arrays are placeholders: with a non-null writer, WriteCommand writes the
			// writer's document and ignores query and fields.
			ReplyStream stream = SendCommand(database, collection, skip, limit, new byte[0], new byte[0], writer);
			return stream;
		}
		public ReplyStream SendRawCommand(string database, string collection, int skip, int limit, byte[] query, byte[] fields)
		{
			ReplyStream stream = SendCommand(database, collection, skip, limit, query, fields, null);
			return stream;
		}
		/// <summary>
		/// Sends a getMore for the cursor and returns the fully read, checked reply;
		/// OpenCursorReader builds the same message but returns the unread stream.
		/// </summary>
		public DocumentListReader SendCursorCommand(string database, string collection, long cursorId)
		{
			WireMessage message = new WireMessage(context);
			// Legacy means the server is below the OpMsg level: legacy messages are addressed to
			// the database, and newer ones start with an empty body section.
			bool legacy = context.ServerVersion.CompareTo(ServerFeature.OpMsg) < 0;
			DocumentListReader reply;
			if (legacy)
			{
				message.WriteAllCollectionsQuery(database);
			}
			else
			{
				message.WriteEmptyMessageBody();
			}
			message.WriteGetMoreCommand(database, collection, cursorId);
			message.FinishMessage();
			reply = CheckReply(new CommandExecutor(connection).ExecuteReadDocuments(message));
			return reply;
		}
		public ReplyStream OpenCursorReader(string database, string collection, long cursorId)
		{
			WireMessage message = new WireMessage(context);
			bool legacy = context.ServerVersion.CompareTo(ServerFeature.OpMsg) < 0;
			ReplyStream stream;
			if (legacy)
			{
				message.WriteAllCollectionsQuery(database);
			}
			else
			{
				message.WriteEmptyMessageBody();
			}
			message.WriteGetMoreCommand(database, collection, cursorId);
			message.FinishMessage();
			stream = new CommandExecutor(connection).SendRequest(message);
			return stream;
		}
		/// <summary>
		/// Runs one of the commands that WriteNamedCommand knows and returns its checked reply.
		/// </summary>
		public DocumentListReader RunCommand(string command, params object[] args)
		{
			WireMessage message = new WireMessage(context);
			WriteNamedCommand(message, command, args);
			DocumentListReader reply = CheckReply(new CommandExecutor(connection).ExecuteReadDocuments(message));
			return reply;
		}
		public ResultSetEnumerator RunCursorCommand(string command, ColumnSelector[] columns, params object[] args)
		{
			WireMessage message = new WireMessage(context);
			WriteNamedCommand(message, command, args);
			// The reply stream is not read here; the CursorReader consumes it when the enumerator
			// first advances.
			ResultSetEnumerator result = new ResultSetEnumerator(new CursorReader(connection, new CommandExecutor(connection).SendRequest(message)), columns);
			return result;
		}
		/// <summary>
		/// Sends the builder's document either as an OpMsg body or, for older servers, as a query
		/// against the database with an empty field projection.
		/// </summary>
		public DocumentListReader RunDocumentCommand(string database, ExtraFieldWriter builder)
		{
			WireMessage message = new WireMessage(context);
			DocumentListReader reply;
			if (context.ServerVersion.CompareTo(ServerFeature.OpMsg) >= 0)
			{
				message.WriteEmptyMessageBody();
				message.WriteRawQuery(builder.BuildCommandBytes());
			}
			else
			{
				message.WriteAllCollectionsQuery(database);
				message.WriteQueryAndFields(builder.BuildCommandBytes(), ExtraFieldWriter.EmptyDocument);
			}
			message.FinishMessage();
			reply = CheckReply(new CommandExecutor(connection).ExecuteReadDocuments(message));
			return reply;
		}
		public ResultSetEnumerator RunCursorResult(string database, ExtraFieldWriter builder, ColumnSelector[] columns)
		{
			WireMessage message = new WireMessage(context);
			ResultSetEnumerator result;
			if (context.ServerVersion.CompareTo(ServerFeature.OpMsg) >= 0)
			{
				message.WriteEmptyMessageBody();
				message.WriteRawQuery(builder.BuildCommandBytes());
			}
			else
			{
				message.WriteAllCollectionsQuery(database);
				message.WriteQueryAndFields(builder.BuildCommandBytes(), ExtraFieldWriter.EmptyDocument);
			}
			message.FinishMessage();
			result = new ResultSetEnumerator(new CursorReader(connection, new CommandExecutor(connection).SendRequest(message)), columns);
			return result;
		}
		/// <summary>
		/// Always uses the query header with skip and limit, whatever the server version.
		/// </summary>
		public DocumentListReader RunCommandWithSchema(string database, string collection, byte[] query, byte[] fields, int skip, int limit)
		{
			WireMessage message = new WireMessage(context);
			message.WriteQueryHeader(database, collection, skip, limit);
			message.WriteQueryAndFields(query, fields);
			message.FinishMessage();
			DocumentListReader reply = CheckReply(new CommandExecutor(connection).ExecuteReadDocuments(message));
			return reply;
		}
		public DocumentStream RunSpooledCommand(string database, string collection, byte[] query, byte[] fields, int skip, int limit)
		{
			WireMessage message = new WireMessage(context);
			message.WriteQueryHeader(database, collection, skip, limit);
			message.WriteQueryAndFields(query, fields);
			message.FinishMessage();
			DocumentStream stream = new CommandExecutor(connection).ExecuteToStream(message);
			return stream;
		}
		/// <summary>
		/// Returns the reply as a DocumentStream, without passing it through CheckReply.
		/// </summary>
		public DocumentStream SendCursorGetMore(string database, string collection, int batchSize, long cursorId)
		{
			WireMessage message = new WireMessage(context);
			message.WriteGetMoreHeader(database, collection, batchSize, cursorId);
			message.FinishMessage();
			DocumentStream stream = new CommandExecutor(connection).ExecuteToStream(message);
			return stream;
		}
		/// <summary>
		/// Both getMore methods use the getMore header with a batch size; this one also sends under
		/// the caller's request id and returns the unread stream.
		/// </summary>
		public ReplyStream OpenCursorGetMore(string database, string collection, int batchSize, long cursorId, int requestId)
		{
			WireMessage message = new WireMessage(context);
			message.WriteGetMoreHeader(database, collection, batchSize, cursorId);
			message.FinishMessage();
			ReplyStream stream = new CommandExecutor(connection).SendRequestWithId(message, requestId);
			return stream;
		}
		private ReplyStream SendCommand(string database, string collection, int skip, int limit, byte[] query, byte[] fields, BsonWriter writer)
		{
			WireMessage message = new WireMessage(context);
			WriteCommand(database, collection, skip, limit, query, fields, writer, message);
			ReplyStream stream = new CommandExecutor(connection).SendRequest(message);
			return stream;
		}
		private void WriteCommand(string database, string collection, int skip, int limit, byte[] query, byte[] fields, BsonWriter writer, WireMessage message)
		{
			// Collection, skip and limit are used only on the legacy path; on the OpMsg path the
			// command document carries everything.
			if (context.ServerVersion.CompareTo(ServerFeature.OpMsg) >= 0)
			{
				message.WriteEmptyMessageBody();
				// On both paths, a writer takes precedence over the raw query bytes.
				if (writer != null)
				{
					message.WriteBsonDocument(writer);
				}
				else
				{
					message.WriteRawQuery(query);
				}
			}
			else
			{
				message.WriteQueryHeader(database, collection, skip, limit);
				if (writer != null)
				{
					message.WriteCommandDocument(writer);
				}
				else
				{
					message.WriteQueryAndFields(query, fields);
				}
			}
			message.FinishMessage();
		}
		private void WriteNamedCommand(WireMessage message, string command, params object[] args)
		{
			// On legacy servers args[0] must be the database name, and for count, listCollections
			// and the SQL schema commands that same args[0] is also the command's first argument.
			bool legacy = context.ServerVersion.CompareTo(ServerFeature.OpMsg) < 0;
			if (legacy)
			{
				ColumnBinder.AssertEqual<bool>(args.Length > 0, true, "args.length>0");
				message.WriteAllCollectionsQuery((string)args[0]);
			}
			else
			{
				message.WriteEmptyMessageBody();
			}
			// Command names match without regard to case; any other name throws
			// UnsupportedException before the message is finished.
			if (StringHelper.EqualsIgnoreCase(command, "hello"))
			{
				message.WriteHelloCommand();
			}
			else if (StringHelper.EqualsIgnoreCase(command, "count"))
			{
				// count requires exactly two string arguments, which are passed in order.
				ColumnBinder.AssertEqual<int>(args.Length, 2, "args.length");
				message.WriteCountCommand((string)args[0], (string)args[1]);
			}
			else if (StringHelper.EqualsIgnoreCase(command, "listCollections"))
			{
				ColumnBinder.AssertEqual<int>(args.Length, 1, "args.length");
				ColumnBinder.AssertNotNull<object>(args[0], "database");
				message.WriteListCollectionsCommand((string)args[0]);
			}
			else if (StringHelper.EqualsIgnoreCase(command, "buildinfo"))
			{
				message.WriteBuildInfoCommand();
			}
			else if (StringHelper.EqualsIgnoreCase(command, "listDatabases"))
			{
				message.WriteListDatabasesCommand();
			}
			else if (StringHelper.EqualsIgnoreCase(command, "sqlgetschema"))
			{
				ColumnBinder.AssertEqual<int>(args.Length, 2, "sqlgetschema.args.length");
				ColumnBinder.AssertNotNull<object>(args[0], "sqlgetschema.database");
				ColumnBinder.AssertNotNull<object>(args[1], "sqlgetschema.collection");
				message.WriteSqlGetSchemaCommand((string)args[0], (string)args[1]);
			}
			else if (StringHelper.EqualsIgnoreCase(command, "SqlGetResultSchema"))
			{
				ColumnBinder.AssertEqual<int>(args.Length, 2, "sqlgetresultschema.args.length");
				ColumnBinder.AssertNotNull<object>(args[0], "sqlgetresultschema.database");
				ColumnBinder.AssertNotNull<object>(args[1], "sqlgetresultschema.query");
				message.WriteSqlGetResultSchemaCommand((string)args[0], (string)args[1]);
			}
			else
			{
				throw new UnsupportedException("The command " + command + " is not supported.");
			}
			message.FinishMessage();
		}
		/// <summary>
		/// Fails if the reply holds no documents, and inspects only the first one. A missing ok
		/// field counts as success, and the reply is returned unchanged.
		/// </summary>
		private DocumentListReader CheckReply(DocumentListReader reply)
		{
			string[] paths = new string[3];
			paths[0] = "ok";
			paths[1] = "code";
			paths[2] = "errmsg";
			string[] aliases = new string[3];
			aliases[0] = "ok";
			aliases[1] = "code";
			aliases[2] = "errmsg";
			ColumnSelector[] selectors = ColumnSelector.CreateMany(paths, aliases);
			int okIndex = 0;
			int codeIndex = 1;
			int messageIndex = 2;
			DocumentListReader result;
			ColumnBinder.AssertEqual<bool>(true, reply.GetDocuments().Size() > 0, "document.size");
			ResponseElement document = reply.GetDocuments().Get(0);
			ResponseElement ok = RowHelpers.Find(document, selectors[okIndex]);
			if (ok == null)
			{
				result = reply;
			}
			else
			{
				object[] args;
				try
				{
					object value = ok.Value;
					string name = "ok";
					args = new object[2];
					args[0] = 1;
					args[1] = 1d;
					// ok must equal int 1 or double 1.0; any other value surfaces as an
					// ArgumentException, which is caught below.
					ColumnBinder.AssertOneOf<object>(value, name, args);
					result = reply;
				}
				catch (ArgumentException)
				{
					// Both errmsg and code must be present. For example, ok 0 with code 2 and
					// errmsg "bad value" gives the message Error code: [2] - "bad value".
					string message = (string)ColumnBinder.AssertNotNull<object>(RowHelpers.Find(document, selectors[messageIndex]).Value, "errmsg");
					object code = ColumnBinder.AssertNotNull<object>(RowHelpers.Find(document, selectors[codeIndex]).Value, "code");
					string format = "Error code: [{0}] - \"{1}\".";
					args = new object[2];
					args[0] = code;
					args[1] = message;
					throw new Exception(ExceptionFactory.FormatMessage(format, args));
				}
			}
			return result;
		}
	}
}
