/*
 * Holds one Redis command kind together with a batch of argument sets. It renders the batch as
 * length-prefixed wire bytes and as a bounded text log, and tracks how many replies have been
 * consumed. Argument sets are kept in order in arguments: entryCount says how many are written and
 * awaited, cursor picks the set whose key is current, and completedCount counts consumed replies.
 * A batch starts from a constructor and grows through AddArguments; WriteCommand sends it,
 * MarkComplete reports when every reply is counted, and Reset rewinds the counters. Subclasses
 * supply reply parsing, and CreateCommand picks the subclass for a CommandKind.
 */
using System.Text;

namespace App.ProviderMetadata
{
	internal abstract partial class RedisCommand
	{
		/// <summary>
		/// Number of argument sets that WriteCommand sends and that MarkComplete waits for. The
		/// argument constructor starts it at 1 for its single set, and AddArguments and Reset
		/// change it.
		/// </summary>
		protected internal int entryCount;

		/// <summary>
		/// Index of the set read by GetCurrentKey, GetCurrentArguments and GetSlot. Nothing in this
		/// class moves it forward, and Reset puts it back to 0.
		/// </summary>
		protected internal int cursor;

		/// <summary>
		/// Replies consumed so far. MarkComplete raises it, and IsComplete compares it with
		/// entryCount.
		/// </summary>
		protected internal int completedCount;

		/// <summary>
		/// Argument sets in the order they were added. Element 0 of each set is what GetCurrentKey
		/// returns.
		/// </summary>
		protected internal ItemList<string[]> arguments;

		protected internal CommandKind kind;

		/// <summary>
		/// Encoding for every string written by WriteCommand and WriteBulkString. It is public and
		/// static, so changing it affects all commands at once.
		/// </summary>
		public static Encoding encoding = Encoding.UTF8;

		/// <summary>
		/// Line terminator written after each count header and after each value.
		/// </summary>
		protected internal static readonly byte[] crlf = new byte[2] { 13, 10 };

		protected internal bool isRead;

		protected internal RedisCommand()
		{
			entryCount = 1;
			cursor = 0;
			completedCount = 0;
			arguments = new ItemList<string[]>();
		}

		internal abstract string[] ReadResponse(ReadBuffer reader);

		internal abstract bool TryRead(ReadBuffer reader);

		internal abstract string[] ReadBulk(ReadBuffer reader);

		internal abstract bool TryAdvance(ReadBuffer reader);

		internal abstract int ReadCount(ReadBuffer reader);

		internal abstract string GetKeyFromArgs(string[] args);

		internal abstract string GetFirstArgument(string[] args);

		internal abstract string GetValueTypeFor(string[] args);

		internal abstract KeyIndex BuildResponse(string[] args);

		protected internal RedisCommand(string[] args)
		{
			entryCount = 1;
			cursor = 0;
			completedCount = 0;
			arguments = new ItemList<string[]>();
			arguments.Add(args);
		}

		/// <summary>
		/// Appends the batch in readable form, "NAME arg arg; NAME arg ...", and stops adding sets
		/// once log.J() exceeds 2000. state is null on the first call or the index this method
		/// returned last time, so a caller can keep calling until it gets null. A non-null result
		/// is the index of the first set not yet logged. The "; " separator is left out after the
		/// last set and after the set that crossed the limit. If the limit is already passed on
		/// entry, nothing is added and the starting index is returned.
		/// </summary>
		public virtual object WriteTo(QueryLogger log, object state)
		{
			string name = GetCommandName(kind);
			int index = state == null ? 0 : (int)state;
			bool full = log.J() > 2000;
			while (index < arguments.kC() && !full)
			{
				string[] args = arguments.jj(index);
				log.Oj(name).Oj(" ");
				for (int j = 0; j < args.Length; j++)
				{
					log.Oj(args[j]);
					if (j + 1 < args.Length)
					{
						log.Oj(" ");
					}
				}
				full = log.J() > 2000;
				if (index + 1 < arguments.kC() && !full)
				{
					log.Oj("; ");
				}
				index++;
			}
			if (index < arguments.kC())
			{
				return index;
			}
			return null;
		}

		public virtual bool IsComplete()
		{
			return completedCount == entryCount;
		}

		/// <summary>
		/// Element 0 of the set at cursor, or null once cursor is not below entryCount.
		/// </summary>
		public virtual string GetCurrentKey()
		{
			if (cursor < entryCount)
			{
				return arguments.jj(cursor)[0];
			}
			return null;
		}

		public virtual CommandKind GetKind()
		{
			return kind;
		}

		/// <summary>
		/// Only the five reading kinds get a type name; every other kind gets an empty string.
		/// </summary>
		public virtual string GetValueTypeName()
		{
			switch (kind)
			{
			case CommandKind.Get:
				return "String";
			case CommandKind.HGetAll:
				return "Hash";
			case CommandKind.ZRange:
				return "ZSet";
			case CommandKind.SMembers:
				return "Set";
			case CommandKind.LRange:
				return "List";
			default:
				return "";
			}
		}

		/// <summary>
		/// Groups kinds as 1 for GET, SET, SETNX, DEL and the TTL and expiry commands, 2 for hash,
		/// 3 for list, 4 for set and 5 for sorted-set commands. Any kind not listed, such as Auth,
		/// Scan or Select, gets 6.
		/// </summary>
		public virtual int GetCategory()
		{
			switch (kind)
			{
			case CommandKind.Get:
			case CommandKind.Del:
			case CommandKind.Set:
			case CommandKind.SetNx:
			case CommandKind.Ttl:
			case CommandKind.PTtl:
			case CommandKind.Expire:
			case CommandKind.ExpireAt:
			case CommandKind.Persist:
			case CommandKind.PExpire:
			case CommandKind.PExpireAt:
				return 1;
			case CommandKind.HGetAll:
			case CommandKind.HMGet:
			case CommandKind.HMSet:
			case CommandKind.HDel:
			case CommandKind.HScan:
				return 2;
			case CommandKind.LRange:
			case CommandKind.LIndex:
			case CommandKind.LSet:
			case CommandKind.LPush:
			case CommandKind.LPushX:
			case CommandKind.RPush:
			case CommandKind.RPushX:
			case CommandKind.LRem:
				return 3;
			case CommandKind.SMembers:
			case CommandKind.SAdd:
			case CommandKind.SRem:
				return 4;
			case CommandKind.ZAdd:
			case CommandKind.ZIncrBy:
			case CommandKind.ZRange:
			case CommandKind.ZRangeByScore:
			case CommandKind.ZRank:
			case CommandKind.ZRem:
			case CommandKind.ZRemRangeByRank:
			case CommandKind.ZRemRangeByScore:
				return 5;
			default:
				return 6;
			}
		}

		public virtual string[] GetCurrentArguments()
		{
			return arguments.jj(cursor);
		}

		/// <summary>
		/// Clears the counters and keeps the arguments list; entryCount counts every argument set
		/// again, so the whole batch is written again and AddArguments appends after it.
		/// </summary>
		protected internal virtual void Reset()
		{
			entryCount = arguments.kC();
			cursor = 0;
			completedCount = 0;
		}

		/// <summary>
		/// Appends a set and counts it. The 10000 bound in HasCapacity is not checked here.
		/// </summary>
		protected internal virtual void AddArguments(string[] args)
		{
			entryCount++;
			arguments.Add(args);
		}

		/// <summary>
		/// True below 10000 sets: 9999 gives true, 10000 gives false.
		/// </summary>
		protected internal bool HasCapacity()
		{
			return entryCount < 10000;
		}

		/// <summary>
		/// For each of the first entryCount sets, writes a count header, CRLF, the command name and
		/// then every argument, each as a length-prefixed value. It returns how many sets were
		/// written. settings is not read here. An IOException from the writer is rethrown as
		/// RedisCommandException carrying its message.
		/// </summary>
		protected internal virtual int WriteCommand(PacketWriter writer, ConnectionSettings2 settings)
		{
			int written = 0;
			try
			{
				for (int entry = 0; entry < entryCount; entry++)
				{
					string[] args = arguments.jj(entry);
					writer.Op(42);
					// The +1 counts the command name, which goes out ahead of the arguments. GET
					// with one key gives a count of 2.
					writer.OV(PacketWriter.W(ConnectionStringParser.yo(args.Length + 1), encoding));
					writer.OV(crlf);
					WriteBulkString(GetCommandName(kind), writer);
					for (int i = 0; i < args.Length; i++)
					{
						WriteBulkString(args[i], writer);
					}
					written++;
				}
			}
			catch (System.IO.IOException ex)
			{
				throw new RedisCommandException("CoreException", ex.Message);
			}
			return written;
		}

		/// <summary>
		/// The length prefix is bytes.Length, the size of what is actually written, not
		/// value.Length. It is followed by CRLF, the bytes and a closing CRLF.
		/// </summary>
		protected internal void WriteBulkString(string value, PacketWriter writer)
		{
			writer.Op(36);
			byte[] bytes = PacketWriter.W(value, encoding);
			writer.OV(PacketWriter.W(ConnectionStringParser.yo(bytes.Length), encoding));
			writer.OV(crlf);
			writer.OV(bytes);
			writer.OV(crlf);
		}

		/// <summary>
		/// Counts one reply and returns true exactly when the count reaches entryCount. Calls after
		/// that go past it and return false.
		/// </summary>
		public virtual bool MarkComplete()
		{
			completedCount++;
			return completedCount == entryCount;
		}

		/// <summary>
		/// Uses the key at cursor, which is null when cursor is not below entryCount.
		/// </summary>
		public virtual int GetSlot()
		{
			return KeyHelper.s(GetCurrentKey());
		}

		public virtual bool IsAvailable()
		{
			return true;
		}

		/// <summary>
		/// Null for a null or empty array, otherwise element 0.
		/// </summary>
		public virtual string GetFirstOrNull(string[] args)
		{
			if (args != null && args.Length > 0)
			{
				return args[0];
			}
			return null;
		}

		public ItemList<string[]> GetArgumentList()
		{
			return arguments;
		}

		/// <summary>
		/// Any kind without a case here throws RedisCommandException instead of returning a name.
		/// </summary>
		internal static string GetCommandName(CommandKind kind)
		{
			switch (kind)
			{
			case CommandKind.Auth:
				return "AUTH";
			case CommandKind.Select:
				return "SELECT";
			case CommandKind.Type:
				return "TYPE";
			case CommandKind.Scan:
				return "SCAN";
			case CommandKind.IScan:
				return "ISCAN";
			case CommandKind.Del:
				return "DEL";
			case CommandKind.Ttl:
				return "TTL";
			case CommandKind.PTtl:
				return "PTTL";
			case CommandKind.Expire:
				return "EXPIRE";
			case CommandKind.ExpireAt:
				return "EXPIREAT";
			case CommandKind.Persist:
				return "PERSIST";
			case CommandKind.PExpire:
				return "PEXPIRE";
			case CommandKind.PExpireAt:
				return "PEXPIREAT";
			case CommandKind.Get:
				return "GET";
			case CommandKind.Set:
				return "SET";
			case CommandKind.SetNx:
				return "SETNX";
			case CommandKind.HGetAll:
				return "HGETALL";
			case CommandKind.HMGet:
				return "HMGET";
			case CommandKind.HMSet:
				return "HMSET";
			case CommandKind.HDel:
				return "HDEL";
			case CommandKind.HScan:
				return "HSCAN";
			case CommandKind.LRange:
				return "LRANGE";
			case CommandKind.LIndex:
				return "LINDEX";
			case CommandKind.LSet:
				return "LSET";
			case CommandKind.LPush:
				return "LPUSH";
			case CommandKind.LPushX:
				return "LPUSHX";
			case CommandKind.RPush:
				return "RPUSH";
			case CommandKind.RPushX:
				return "RPUSHX";
			case CommandKind.LRem:
				return "LREM";
			case CommandKind.SMembers:
				return "SMEMBERS";
			case CommandKind.SAdd:
				return "SADD";
			case CommandKind.SRem:
				return "SREM";
			case CommandKind.ZRange:
				return "ZRANGE";
			case CommandKind.ZAdd:
				return "ZADD";
			case CommandKind.ZIncrBy:
				return "ZINCRBY";
			case CommandKind.ZRangeByScore:
				return "ZRANGEBYSCORE";
			case CommandKind.ZRank:
				return "ZRANK";
			case CommandKind.ZRem:
				return "ZREM";
			case CommandKind.ZRemRangeByRank:
				return "ZREMRANGEBYRANK";
			case CommandKind.ZRemRangeByScore:
				return "ZREMRANGEBYSCORE";
			case CommandKind.FlushDb:
				return "FLUSHDB";
			case CommandKind.Cluster:
				return "CLUSTER";
			default:
				throw new RedisCommandException("CoreExcetion", "Unknown Redis command.");
			}
		}

		/// <summary>
		/// Builds the subclass for kind with args as its first set; Type maps to ArgsBuilder. Scan,
		/// IScan and Cluster have names in GetCommandName but no case here, so they return null, as
		/// does any other unlisted kind. Callers must check for null.
		/// </summary>
		public static RedisCommand CreateCommand(CommandKind kind, string[] args)
		{
			RedisCommand command;
			switch (kind)
			{
			case CommandKind.Del:
				command = new DeleteCommand(args);
				break;
			case CommandKind.Ttl:
				command = new TtlCommand(args);
				break;
			case CommandKind.PTtl:
				command = new PttlCommand(args);
				break;
			case CommandKind.Expire:
				command = new ExpireCommand(args);
				break;
			case CommandKind.ExpireAt:
				command = new ExpireAtCommand(args);
				break;
			case CommandKind.Persist:
				command = new PersistCommand(args);
				break;
			case CommandKind.PExpire:
				command = new PExpireCommand(args);
				break;
			case CommandKind.PExpireAt:
				command = new PExpireAtCommand(args);
				break;
			case CommandKind.Type:
				command = new ArgsBuilder(args);
				break;
			case CommandKind.Get:
				command = new GetCommand(args);
				break;
			case CommandKind.Set:
				command = new SetCommand(args);
				break;
			case CommandKind.SetNx:
				command = new SetNxCommand(args);
				break;
			case CommandKind.HGetAll:
				command = new HGetAllCommand(args);
				break;
			case CommandKind.HMGet:
				command = new HMGetCommand(args);
				break;
			case CommandKind.HMSet:
				command = new HMSetCommand(args);
				break;
			case CommandKind.HDel:
				command = new HDelCommand(args);
				break;
			case CommandKind.LRange:
				command = new LRangeCommand(args);
				break;
			case CommandKind.LIndex:
				command = new LIndexCommand(args);
				break;
			case CommandKind.LSet:
				command = new LSetCommand(args);
				break;
			case CommandKind.LPush:
				command = new LPushCommand(args);
				break;
			case CommandKind.LPushX:
				command = new LPushXCommand(args);
				break;
			case CommandKind.RPush:
				command = new RPushCommand(args);
				break;
			case CommandKind.RPushX:
				command = new RPushXCommand(args);
				break;
			case CommandKind.LRem:
				command = new LRemCommand(args);
				break;
			case CommandKind.SMembers:
				command = new SMembersCommand(args);
				break;
			case CommandKind.SAdd:
				command = new SAddCommand(args);
				break;
			case CommandKind.SRem:
				command = new SRemCommand(args);
				break;
			case CommandKind.ZRange:
				command = new ZRangeCommand(args);
				break;
			case CommandKind.ZAdd:
				command = new ZAddCommand(args);
				break;
			case CommandKind.ZIncrBy:
				command = new ZIncrByCommand(args);
				break;
			case CommandKind.ZRangeByScore:
				command = new ZRangeByScoreCommand(args);
				break;
			case CommandKind.ZRank:
				command = new ZRankCommand(args);
				break;
			case CommandKind.ZRem:
				command = new ZRemCommand(args);
				break;
			case CommandKind.ZRemRangeByRank:
				command = new ZRemRangeByRankCommand(args);
				break;
			case CommandKind.ZRemRangeByScore:
				command = new ZRemRangeByScoreCommand(args);
				break;
			case CommandKind.FlushDb:
				command = new FlushDbCommand(args);
				break;
			case CommandKind.Select:
				command = new SelectCommand(args);
				break;
			case CommandKind.Auth:
				command = new AuthCommand(args);
				break;
			default:
				command = null;
				break;
			}
			return command;
		}
	}
}
