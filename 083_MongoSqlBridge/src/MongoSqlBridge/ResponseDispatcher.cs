/*
 * Splits incoming bytes into per-request replies. Streams are registered by request id. Dispatch
 * reads a 16-byte header, finds the stream registered under the id from header.O(), and forwards
 * bytes to it until the length from header.v() is used up. Reset then clears the header so the
 * next bytes start a new reply. Fewer than 16 bytes while waiting for a header are held in
 * pending.
 */
namespace MongoSqlBridge {
	internal class ResponseDispatcher : ResponseDispatcherBase {
		private int remaining = 0;
		private StreamMap<string, ReplyStream> requests = new StreamMap<string, ReplyStream>();
		private ResponseHeader header = null;
		private ByteBuffer pending = new ByteBuffer();
		private ReplyStream current = null;

		public ResponseDispatcher() {
			Reset();
		}

		public void RegisterRequest(int requestId, ReplyStream stream) {
			// Ids are stored as strings, so lookups must use the same "" + id form.
			this.requests.r("" + requestId, stream);
		}

		public void UnregisterRequest(int requestId) {
			this.requests.k("" + requestId);
		}

		private int Dispatch(byte[] data, int offset, int length) {
			int consumed = 0;
			if (null == this.header) {
				if (16 <= length) {
					this.header = MessageFactory.S(data, offset);
					if (this.requests.ContainsKey("" + this.header.O())) {
						this.current = this.requests.t("" + this.header.O());
					} else {
						throw ExceptionFactory.y("ResponseDispatcher", "Unable to find the requestID {0}.", this.header.O());
					}
					this.current.l(this.header.v());
					byte[] chunk = new byte[16];
					ArrayUtil.t(data, offset, chunk, 0, chunk.Length);
					this.current.Write(chunk, 0, chunk.Length);
					this.remaining = this.header.v() - chunk.Length;
					consumed += chunk.Length;
					offset += chunk.Length;
					length -= chunk.Length;
				} else {
					this.pending.n(data, offset, length);
					return consumed;
				}
			}
			// For example, with header.v() of 100, remaining is 84 after the header. If 50 bytes
			// arrive, remaining drops to 34. If 40 more arrive, 34 are written, the header is
			// reset and 6 bytes are left for the next reply.
			if (this.remaining <= length) {
				byte[] chunk = new byte[this.remaining];
				ArrayUtil.t(data, offset, chunk, 0, this.remaining);
				this.current.Write(chunk, 0, chunk.Length);
				consumed += chunk.Length;
				this.Reset();
			} else if (0 == offset) {
				this.current.Write(data, 0, length);
				this.remaining -= length;
				consumed += length;
			} else {
				byte[] chunk = new byte[length];
				ArrayUtil.t(data, offset, chunk, 0, chunk.Length);
				this.current.Write(chunk, 0, chunk.Length);
				this.remaining -= chunk.Length;
				consumed += chunk.Length;
			}
			return consumed;
		}

		public bool ReceiveData(byte[] data, int offset, int length) {
			byte[] buffer;
			// Held header bytes are joined with the new data so the header can be parsed whole.
			if (0 < this.pending.W()) {
				pending.n(data, offset, length);
				buffer = pending.I();
				offset = 0;
				length = buffer.Length;
				this.pending.t();
			} else {
				buffer = data;
			}
			int consumed = -1;
			// The loop ends when Dispatch consumes nothing, which happens when a partial header is
			// held, or when all bytes are used.
			while (0 < (consumed = this.Dispatch(buffer, offset, length))) {
				offset += consumed;
				length -= consumed;
				if (0 == length) {
					break;
				}
			}
			return true;
		}

		private void Reset() {
			this.header = null;
			this.remaining = 0;
		}
	}
}
