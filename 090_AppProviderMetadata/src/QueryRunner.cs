/*
 * Pairs a QueryGroup with a RedisConnection so callers can fill the group, run it and read
 * results. CreateQueryContext passes the group to connection.Execute and returns the ReadBuffer.
 * Matches, MatchesAll, GetValues and GetNames then step through that buffer using the group's
 * readIndex. When built from a ProtocolCommand, ParseCommands returns that command's structured
 * reply; for any other group it returns an empty list.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal sealed class QueryRunner
	{
		private QueryGroup group;
		private RedisConnection connection;

		public QueryRunner(long timeout, RedisConnection connection)
		{
			this.connection = connection;
			this.group = new QueryGroup(timeout, connection.GetSettings());
		}

		public QueryRunner(ProtocolCommand command, RedisConnection connection)
		{
			this.group = command;
			this.connection = connection;
		}

		public void Clear()
		{
			this.group.Clear();
		}

		public void AddChild(RedisCommand command)
		{
			this.group.AddChild(command);
		}

		public void AddCommand(RedisCommand.CommandKind kind, string[] arguments)
		{
			this.group.AddCommand(kind, arguments);
		}

		/// <summary>
		/// Reports the connection's retry count, not anything held by the group.
		/// </summary>
		public int GetTotal()
		{
			return this.connection.GetRetryCount();
		}

		public ReadBuffer CreateQueryContext()
		{
			return this.connection.Execute(this.group);
		}

		public QueryGroup GetGroup()
		{
			return this.group;
		}

		public bool MatchesAll(ReadBuffer buffer)
		{
			return this.group.TryAdvance(buffer);
		}

		public bool Matches(ReadBuffer buffer)
		{
			return this.group.TryRead(buffer);
		}

		public string[] GetValues(ReadBuffer buffer)
		{
			return this.group.ReadBulk(buffer);
		}

		public string[] GetNames(ReadBuffer buffer)
		{
			return this.group.ReadResponse(buffer);
		}

		public ItemList<object> ParseCommands(ReadBuffer buffer)
		{
			ItemList<object> values;
			if (this.group is ProtocolCommand)
			{
				values = ((ProtocolCommand)this.group).ParseCommands(buffer);
			}
			else
			{
				values = new ItemList<object>();
			}
			return values;
		}
	}
}
