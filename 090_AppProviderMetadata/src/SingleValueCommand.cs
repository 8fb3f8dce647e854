/*
 * Base for commands whose reply is a single bulk string. TryAdvance lets the first read go ahead,
 * then moves cursor through the later entries. ReadBulk checks the header line for an error,
 * passes the parsed length to ReadString, and returns null for a negative length. Reset clears
 * isRead, so a reused command starts again from its first entry.
 */
namespace App.ProviderMetadata
{
	internal abstract class SingleValueCommand : RedisCommand
	{
		protected internal SingleValueCommand(string[] args)
			: base(args)
		{
		}

		internal override bool TryRead(ReadBuffer reader)
		{
			return TryAdvance(reader);
		}

		internal override string[] ReadResponse(ReadBuffer reader)
		{
			return ReadBulk(reader);
		}

		internal override bool TryAdvance(ReadBuffer reader)
		{
			if (!isRead)
			{
				return true;
			}
			if (cursor + 1 < entryCount)
			{
				cursor++;
				return true;
			}
			return false;
		}

		internal override string[] ReadBulk(ReadBuffer reader)
		{
			isRead = true;
			string line = reader.ReadLine();
			ReplyParser.ThrowIfError(line);
			int length = ConnectionStringParser.G(StringHelper.o(line, 1, line.Length), 0);
			// A negative length, as in the RESP null bulk reply, gives null rather than an array.
			if (length < 0)
			{
				return null;
			}
			return new string[]
			{
				reader.ReadString(length)
			};
		}

		internal override string GetKeyFromArgs(string[] args)
		{
			return "Value";
		}

		internal override string GetFirstArgument(string[] args)
		{
			return args[0];
		}

		internal override string GetValueTypeFor(string[] args)
		{
			return null;
		}

		internal override KeyIndex BuildResponse(string[] args)
		{
			KeyIndex columns = new KeyIndex();
			columns.x("1", 0);
			return columns;
		}

		protected internal override void Reset()
		{
			base.Reset();
			isRead = false;
		}

		internal override int ReadCount(ReadBuffer reader)
		{
			return 0;
		}
	}
}
