using System.Threading;

namespace MongoSqlBridge {
	/// <summary>
	/// This class encloses the data of each response.
	/// Each instance contains a subset of data as contained in the overall
	/// message.
	/// 
	/// All message processing is sequential and atomic at the level of each
	/// message, so there should be no race conditions when passing this object
	/// between threads.
	/// 
	/// Implementing the interface enables the driver to chain all returned messages
	/// together and read them as a contiguous buffer.
	/// </summary>
	internal sealed class BufferedResponseStream : ReplyStream {
		/// <summary>
		/// Allocated once, at the size q, when the first write arrives; writes are copied at x, so
		/// q must be large enough for the whole message.
		/// </summary>
		private byte[] data;

		public BufferedResponseStream(IChannel channel) : base(channel) {
			this.data = Empty;
		}

		/// <summary>
		/// Add a set of data to the queue.
		/// </summary>
		/// <param name="buffer">Data received</param>
		/// <param name="offset">Offset of where to read</param>
		/// <param name="length">Length</param>
		/// <returns>The number of bytes added</returns>
		public override int Write(byte[] buffer, int offset, int length) {
			if (0 == this.data.Length) {
				this.data = new byte[q];
			}
			bool locked = false;
			try {
				Monitor.Enter(C, ref locked);
				ArrayUtil.t(buffer, offset, this.data, this.x, length);
				this.x += length;
				// Wakes readers that are waiting on C for new bytes.
				ReplyStream.r(C);
			} finally {
				if (locked) {
					Monitor.Exit(C);
				}
			}
			return length;
		}

		private static byte[] Empty = new byte[0x00];

		/// <summary>
		/// This interface blocks until the requested number of bytes have been acquired, then returns.
		/// </summary>
		/// <param name="buffer">Data requested</param>
		/// <returns>As many bytes are available up to the length needed.</returns>
		public override int Read(byte[] buffer) {
			// O is the index of the last byte read, so available is x - O - 1. When O reaches the
			// end of the buffer the stream is exhausted.
			if (this.O + 0x01 >= this.data.Length && 0 < this.x) {
				return -0x01;
			} else {
				bool locked = false;
				int available;
				try {
					Monitor.Enter(C, ref locked);
					long now = ArrayUtil.r();
					long deadline = now + ReplyStream.A;
					// Waits in 100 ms steps while nothing is available, the timeout has not passed
					// (A of zero means no limit), and the channel reports uK().
					while ((this.x - this.O - 0x01) <= 0 &&
						(0 == ReplyStream.A || now <= deadline) &&
						this.v.uK()
					) {
						ReplyStream.U(C, 0x64);
						now = ArrayUtil.r();
					}
					available = this.x - this.O - 0x01;
				} finally {
					if (locked) {
						Monitor.Exit(C);
					}
				}
				// An empty buffer while the channel is still up means the wait timed out;
				// otherwise it is treated as end of stream.
				if (0 == available) {
					if (this.v.uK())
						throw new System.Exception(ExceptionFactory.y("Receiving response packet has timed out.", new object[] { }));
					else {
						return -0x01;
					}
				} else {
					int count;
					if (available <= buffer.Length) {
						count = available;
					} else {
						count = buffer.Length;
					}
					ArrayUtil.t(this.data, this.O + 0x01, buffer, 0x00, count);
					this.O += count;
					return count;
				}
			}
		}

		public override void ReadFully(byte[] buffer) {
			if (null == buffer || 0 == buffer.Length) {
				return;
			}
			int needed = buffer.Length;
			// Counted outside the lock, then counted again inside the wait loop.
			int available = 0 < this.data.Length && 0 < this.x ? (this.x - this.O - 0x01) : 0;
			bool locked = false;
			try {
				Monitor.Enter(C, ref locked);
				long now = ArrayUtil.r();
				long deadline = now + ReplyStream.A;
				while (available < needed
					&& (0 == ReplyStream.A || now <= deadline) &&
					this.v.uK()
				) {
					ReplyStream.U(C, 0x64);
					now = ArrayUtil.r();
					available = this.x - this.O - 0x01;
				}
			} finally {
				if (locked) {
					Monitor.Exit(C);
				}
			}
			// Throws unless the whole buffer can be filled; a partial read is never returned.
			if (available < needed) {
				throw new System.Exception(ExceptionFactory.y("Receiving response packet has timed out.", new object[] { }));
			}
			ArrayUtil.t(this.data, this.O + 0x01, buffer, 0x00, needed);
			this.O += needed;
		}
	}
}
