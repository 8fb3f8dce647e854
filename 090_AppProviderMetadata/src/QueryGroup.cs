/*
 * Groups Redis commands into one unit that is sent, read and completed child by child. Three
 * cursors track progress separately: writeIndex for sending, readIndex for reading replies, and
 * completedIndex for marking children done. Reset and Clear rewind all three. Most reply-side
 * accessors hand off to the child at readIndex, so TryRead or TryAdvance must have positioned it
 * first. Reads check an optional deadline first, and log output can be produced across several
 * calls.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal class QueryGroup : RedisCommand
	{
		private int completedIndex;
		private int writeIndex;
		private int readIndex;

		/// <summary>
		/// Compared with Clock.l() by CheckTimeout; a value of zero or less turns the check off.
		/// </summary>
		protected internal long Timeout;

		private ItemList<RedisCommand> children;

		private ConnectionSettings2 settings;

		public QueryGroup(long timeout, ConnectionSettings2 settings)
		{
			completedIndex = 0;
			writeIndex = 0;
			this.readIndex = 0;
			this.settings = settings;
			Timeout = timeout;
			children = new ItemList<RedisCommand>();
		}

		/// <summary>
		/// Unlike Reset, this drops the children themselves as well as rewinding the cursors, so
		/// the group can be refilled.
		/// </summary>
		public void Clear()
		{
			completedIndex = 0;
			writeIndex = 0;
			this.readIndex = 0;
			children.Clear();
		}

		public long GetTimeout()
		{
			return Timeout;
		}

		public bool AddChild(RedisCommand command)
		{
			children.Add(command);
			return true;
		}

		/// <summary>
		/// Appends to the last child when it has the same kind and HasCapacity still allows more;
		/// otherwise it starts a new child. For example, two calls of the same kind on an empty
		/// group yield one child holding both argument sets, as long as capacity holds.
		/// </summary>
		public void AddCommand(RedisCommand.CommandKind kind, params string[] arguments)
		{
			bool createNew = children.kC() <= 0;
			if (!createNew)
			{
				RedisCommand last = children.jj(children.kC() - 1);
				createNew = kind != last.GetKind() || !last.HasCapacity();
				if (!createNew)
				{
					last.AddArguments(arguments);
				}
			}
			if (createNew)
			{
				children.Add(RedisCommand.CreateCommand(kind, arguments));
			}
		}

		public RedisCommand GetCurrent()
		{
			return children.jj(this.readIndex);
		}

		/// <summary>
		/// Resumes from writeIndex, so a later call continues where an earlier one stopped. Nested
		/// groups are written through their own WriteTo, and their result is not added to written,
		/// so a group holding only nested groups returns false.
		/// </summary>
		public virtual bool WriteTo(PacketWriter writer)
		{
			int written = 0;
			try
			{
				while (writeIndex < children.kC())
				{
					RedisCommand command = children.jj(writeIndex);
					if (command is QueryGroup)
					{
						((QueryGroup)command).WriteTo(writer);
						writeIndex++;
					}
					else
					{
						written += command.WriteCommand(writer, settings);
						writeIndex++;
						// Stops once writer.Xi() passes 2097152. writeIndex already points at the
						// next child, so the next call picks up there.
						if (writer.Xi() > 2097152)
						{
							break;
						}
					}
				}
			}
			catch (System.IO.IOException ex)
			{
				throw new RedisCommandException("CoreException", ConnectionStringParser.Rb(ex));
			}
			return written > 0;
		}

		/// <summary>
		/// Moves past the child at completedIndex only when it was not yet complete and
		/// MarkComplete returns true. A child that is already complete leaves the cursor where it
		/// is.
		/// </summary>
		public virtual void Advance()
		{
			RedisCommand current = children.jj(completedIndex);
			if (!current.IsComplete() && current.MarkComplete())
			{
				completedIndex++;
			}
		}

		public override bool IsComplete()
		{
			return completedIndex == children.kC();
		}

		/// <summary>
		/// Resumable: state is null on the first call, then the GroupLogPosition returned earlier.
		/// position.y is the child being logged and position.v is that child's own resume state;
		/// the loop leaves a child only when it returns null. Returns null once every child is
		/// logged, or the position to continue from when logger.J() passes 2000.
		/// </summary>
		public override object WriteTo(QueryLogger logger, object state)
		{
			GroupLogPosition position = state == null ? new GroupLogPosition(0, null) : (GroupLogPosition)state;
			bool full = logger.J() > 2000;
			while (position.y < children.kC() && !full)
			{
				position.v = children.jj(position.y).WriteTo(logger, position.v);
				full = logger.J() > 2000;
				if (position.y + 1 < children.kC() && !full)
				{
					logger.Oj("; ");
				}
				if (position.v == null)
				{
					position.y++;
				}
			}
			if (position.y < children.kC())
			{
				return position;
			}
			return null;
		}

		/// <summary>
		/// Keeps the children but resets each one and rewinds all three cursors, so the same group
		/// can be sent again.
		/// </summary>
		protected internal override void Reset()
		{
			for (int i = 0; i < children.kC(); i++)
			{
				children.jj(i).Reset();
			}
			completedIndex = 0;
			writeIndex = 0;
			this.readIndex = 0;
		}

		/// <summary>
		/// Skips children whose TryRead returns false and stops on the first that returns true.
		/// readIndex stays on that child, so the accessors below read from it. If none succeeds,
		/// readIndex ends at children.kC() and false is returned.
		/// </summary>
		internal override bool TryRead(ReadBuffer buffer)
		{
			CheckTimeout();
			bool found = false;
			while (this.readIndex < children.kC())
			{
				found = children.jj(this.readIndex).TryRead(buffer);
				if (found)
				{
					break;
				}
				this.readIndex++;
			}
			return found;
		}

		/// <summary>
		/// Same walk as TryRead, but through each child's TryAdvance, sharing the same readIndex.
		/// </summary>
		internal override bool TryAdvance(ReadBuffer buffer)
		{
			CheckTimeout();
			bool found = false;
			while (this.readIndex < children.kC())
			{
				found = children.jj(this.readIndex).TryAdvance(buffer);
				if (found)
				{
					break;
				}
				this.readIndex++;
			}
			return found;
		}

		internal override string[] ReadBulk(ReadBuffer buffer)
		{
			return children.jj(this.readIndex).ReadBulk(buffer);
		}

		internal override string[] ReadResponse(ReadBuffer buffer)
		{
			return children.jj(this.readIndex).ReadResponse(buffer);
		}

		internal override int ReadCount(ReadBuffer buffer)
		{
			// This adds each child's own count.
			int count = 0;
			for (int i = 0; i < children.kC(); i++)
			{
				count += children.jj(i).ReadCount(buffer);
			}
			return count;
		}

		internal override string GetKeyFromArgs(string[] arguments)
		{
			return children.jj(this.readIndex).GetKeyFromArgs(arguments);
		}

		internal override string GetFirstArgument(string[] arguments)
		{
			return children.jj(this.readIndex).GetFirstArgument(arguments);
		}

		internal override string GetValueTypeFor(string[] arguments)
		{
			return children.jj(this.readIndex).GetValueTypeFor(arguments);
		}

		public override string GetCurrentKey()
		{
			return children.jj(this.readIndex).GetCurrentKey();
		}

		public override string GetValueTypeName()
		{
			return children.jj(this.readIndex).GetValueTypeName();
		}

		public override int GetCategory()
		{
			return children.jj(this.readIndex).GetCategory();
		}

		internal override KeyIndex BuildResponse(string[] arguments)
		{
			return null;
		}

		public override string[] GetCurrentArguments()
		{
			RedisCommand current = children.jj(this.readIndex);
			return current.GetCurrentArguments();
		}

		public override RedisCommand.CommandKind GetKind()
		{
			return children.jj(this.readIndex).GetKind();
		}

		public ItemList<RedisCommand> GetChildren()
		{
			return children;
		}

		/// <summary>
		/// Runs at the start of each TryRead and TryAdvance. It throws once Clock.l() exceeds a
		/// positive Timeout.
		/// </summary>
		private void CheckTimeout()
		{
			if (Timeout > 0L && Clock.l() > Timeout)
			{
				throw new RedisTimeoutException("The Query timeout has been reached. Please specify a larger value for QueryTimeout and try again.");
			}
		}
	}
}
