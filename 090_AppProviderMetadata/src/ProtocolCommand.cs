/*
 * Carries one raw command line as a self-contained QueryGroup with no children. The text is split
 * into arguments and written as a RESP array of bulk strings, and the reply is parsed by its
 * leading RESP type character. Because there are no children, most QueryGroup queries are
 * overridden to return empty, zero or null results. Completion is a single flag set by Advance and
 * reported by IsComplete. QueryRunner reaches the structured reply through ParseCommands, while
 * ReadBulk returns the same reply flattened to strings.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal sealed class ProtocolCommand : QueryGroup
	{
		/// <summary>
		/// Kept as given and split again on every write, so the split arguments are never stored.
		/// </summary>
		private string commandText;

		/// <summary>
		/// Set only by Advance, and takes the place of the child-based completedIndex of the base
		/// class.
		/// </summary>
		private bool advanced = false;

		public ProtocolCommand(long timeout, string commandText, ConnectionSettings2 settings) : base(timeout, settings)
		{
			this.commandText = commandText;
		}

		/// <summary>
		/// Logs the raw text in one piece and returns null. A parent QueryGroup.WriteTo treats that
		/// null as fully logged and moves on to its next child.
		/// </summary>
		public override object WriteTo(QueryLogger logger, object state)
		{
			logger.Oj(commandText);
			return null;
		}

		public override bool WriteTo(PacketWriter writer)
		{
			string[] arguments = CommandLineSplitter.SplitCommandLine(commandText);
			try
			{
				// The header line is built from the argument count and ends with
				// RedisCommand.crlf; each argument then goes out through WriteBulkString.
				writer.Op(42);
				writer.OV(PacketWriter.W(ConnectionStringParser.yo(arguments.Length), RedisCommand.encoding));
				writer.OV(RedisCommand.crlf);
				for (int i = 0; i < arguments.Length; i++)
				{
					WriteBulkString(arguments[i], writer);
				}
			}
			catch (System.Exception ex)
			{
				// Every exception raised while writing is rethrown as a RedisCommandException with
				// the CoreException key, not only I/O errors.
				throw new RedisCommandException("CoreException", ConnectionStringParser.Rb(ex));
			}
			// The result is false whether or not bytes went out, so it cannot be used to detect a
			// write.
			return false;
		}

		internal override string[] ReadResponse(ReadBuffer buffer)
		{
			return new string[0];
		}

		internal override bool TryRead(ReadBuffer buffer)
		{
			return false;
		}

		/// <summary>
		/// Reads one reply and keeps its structure. Per the RESP prefixes, +, :, $ and * select the
		/// parser. A scalar reply gives a one-element list. An array gives one element per item,
		/// and a nested array is kept as its own ItemList. An array element with any other prefix
		/// adds nothing.
		/// </summary>
		public ItemList<object> ParseCommands(ReadBuffer buffer)
		{
			string line = buffer.ReadLine();
			if (ConnectionStringParser.yt(line))
			{
				throw new RedisCommandException("CoreException", "Invalid Command");
			}
			ReplyParser.ThrowIfError(line);
			ItemList<object> values = new ItemList<object>();
			char type = line[0];
			if (type == '+')
			{
				values.Add(ReplyParser.ParseSimpleString(line));
			}
			else if (type == ':')
			{
				values.Add(ConnectionStringParser.yo(ReplyParser.ParseInteger(line)));
			}
			else if (type == '$')
			{
				values.Add(ReplyParser.ParseBulkString(line, buffer));
			}
			else if (type == '*')
			{
				// With a header such as *3, three element lines are read in turn. ParseBulkString
				// also receives the buffer, so it can read the payload that follows a $ header
				// before the next ReadLine.
				int count = ConnectionStringParser.G(StringHelper.o(line, 1, line.Length), 0);
				for (int i = 0; i < count; i++)
				{
					line = buffer.ReadLine();
					type = line[0];
					if (type == '+')
					{
						values.Add(ReplyParser.ParseSimpleString(line));
					}
					else if (type == ':')
					{
						values.Add(ConnectionStringParser.yo(ReplyParser.ParseInteger(line)));
					}
					else if (type == '$')
					{
						values.Add(ReplyParser.ParseBulkString(line, buffer));
					}
					else if (type == '*')
					{
						ItemList<object> nested = ReplyParser.ParseArray(line, buffer);
						values.Add(nested);
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Does the same walk as ParseCommands, but every element becomes a string. A nested array
		/// is joined with commas, so a nested reply of a, b and c becomes the single value "a,b,c".
		/// </summary>
		internal override string[] ReadBulk(ReadBuffer buffer)
		{
			string line = buffer.ReadLine();
			if (ConnectionStringParser.yt(line))
			{
				throw new RedisCommandException("CoreException", "Invalid Command");
			}
			ReplyParser.ThrowIfError(line);
			ItemList<string> values = new ItemList<string>();
			char type = line[0];
			if (type == '+')
			{
				values.Add(ReplyParser.ParseSimpleString(line));
			}
			else if (type == ':')
			{
				values.Add(ConnectionStringParser.yo(ReplyParser.ParseInteger(line)));
			}
			else if (type == '$')
			{
				values.Add(ReplyParser.ParseBulkString(line, buffer));
			}
			else if (type == '*')
			{
				int count = ConnectionStringParser.G(StringHelper.o(line, 1, line.Length), 0);
				for (int i = 0; i < count; i++)
				{
					line = buffer.ReadLine();
					type = line[0];
					if (type == '+')
					{
						values.Add(ReplyParser.ParseSimpleString(line));
					}
					else if (type == ':')
					{
						values.Add(ConnectionStringParser.yo(ReplyParser.ParseInteger(line)));
					}
					else if (type == '$')
					{
						values.Add(ReplyParser.ParseBulkString(line, buffer));
					}
					else if (type == '*')
					{
						QueryLogger builder = new QueryLogger();
						ItemList<object> nested = ReplyParser.ParseArray(line, buffer);
						for (int j = 0; j < nested.kC(); j++)
						{
							builder.Oj(nested.jj(j));
							// Commas go only between elements, never after the last one.
							if (j + 1 < nested.kC())
							{
								builder.Oj(",");
							}
						}
						values.Add(builder.ToString());
					}
				}
			}
			return values.R();
		}

		/// <summary>
		/// A single call is enough to make IsComplete true.
		/// </summary>
		public override void Advance()
		{
			advanced = true;
		}

		public override bool IsComplete()
		{
			return advanced;
		}

		/// <summary>
		/// Always false, so QueryRunner.MatchesAll reports nothing for a raw command; TryRead
		/// behaves the same way for QueryRunner.Matches.
		/// </summary>
		internal override bool TryAdvance(ReadBuffer buffer)
		{
			return false;
		}

		internal override int ReadCount(ReadBuffer buffer)
		{
			return 0;
		}

		internal override string GetKeyFromArgs(string[] arguments)
		{
			return null;
		}

		internal override string GetFirstArgument(string[] arguments)
		{
			return null;
		}

		internal override string GetValueTypeFor(string[] arguments)
		{
			return null;
		}

		internal override KeyIndex BuildResponse(string[] arguments)
		{
			return null;
		}

		/// <summary>
		/// Writes the same bytes as WriteTo(PacketWriter) but returns 1, so a caller that sums
		/// WriteCommand results counts it as one written command.
		/// </summary>
		protected internal override int WriteCommand(PacketWriter writer, ConnectionSettings2 settings)
		{
			string[] arguments = CommandLineSplitter.SplitCommandLine(commandText);
			try
			{
				writer.Op(42);
				writer.OV(PacketWriter.W(ConnectionStringParser.yo(arguments.Length), RedisCommand.encoding));
				writer.OV(RedisCommand.crlf);
				for (int i = 0; i < arguments.Length; i++)
				{
					WriteBulkString(arguments[i], writer);
				}
			}
			catch (System.Exception ex)
			{
				throw new RedisCommandException("CoreException", ConnectionStringParser.Rb(ex));
			}
			return 1;
		}
	}
}
