namespace PostgresDriver
{
	using System;

	/// <summary>
	/// Splits incoming bytes into protocol packets and queues them for the reader, adapting the
	/// buffer pool to traffic.
	/// </summary>
	internal class PacketStream : PacketStreamBase
	{
		private static int timeoutCounter = 1;

		private byte[] header;
		private int headerLength;

		private PacketBuffer currentPacket;

		private long pendingBytes;
		private int packetLength;

		private bool shortHeader = false;

		private System.Collections.Generic.Queue<PacketBuffer> packets = new System.Collections.Generic.Queue<PacketBuffer>();
		private bool resizePending = false; // toggle to true for adjusting pool size on next packet read

		private int retryCount;
		private PostgresConnection connection;
		private bool finished = false; // true if reading is done
		private System.Exception failure = null; // thread exception

		private bool packetReady = false; // true when a packet has been queued
		private BufferPool bufferPool = new BufferPool(1024, 8192, 65536);
		private long poolLimit = 51200L;
		private BufferPoolSizer sizer;
		private object syncRoot = new object();

		public PacketStream(PostgresConnection f)
		{
			retryCount = f.GetTimeoutSeconds();
			header = new byte[5];
			headerLength = 0;
			packetLength = -1;
			connection = f;
			sizer = new BufferPoolSizer(f.GetMaxConnectionBuffers());
		}

		private int ReadPacketLength()
		{
			// Reads the length from header bytes 1 to 4 and adds one for the type byte; -1 until
			// all 5 header bytes arrive.
			int r = headerLength < 5 ? -1 : PacketBuilderBase.ReadInt32(header, 1) + 1;
			return r;
		}

		private int FillHeader(byte[] data, int offset, int count)
		{
			int k = Math.Min(header.Length - headerLength, count);
			ArrayHelper.U(data, offset, header, headerLength, k);
			headerLength += k;
			int o = k;
			return o;
		}

		private void Append(byte[] data, int offset, int count)
		{
			int k = count;
			int o, p;
			if (packetLength == -1)
			{
				// A short header is one byte; otherwise up to 5 bytes go to the header, so a
				// header split across writes is completed over calls.
				o = shortHeader ? 1 : count < 5 ? count : 5;
				o = FillHeader(data, offset, o);
				offset += o;
				k -= o;
				// A short-header packet is one byte long and needs no length field.
				packetLength = shortHeader ? 1 : ReadPacketLength();
				if (packetLength == -1)
				{
					return;
				}
				// The header bytes are copied into the packet so its length count includes them.
				currentPacket = bufferPool.m(packetLength);
				currentPacket.P(header, 0, headerLength);
			}

			p = packetLength - currentPacket.c();
			if (k <= p)
			{
				currentPacket.P(data, offset, k);
				if (currentPacket.c() >= packetLength)
				{
					CompletePacket();
				}
			}
			else
			{
				// When the data holds more than the packet needs, the remainder starts the next
				// packet through recursion.
				if (p > 0)
				{
					currentPacket.P(data, offset, p);
				}
				CompletePacket();
				k -= p;
				if (k > 0)
				{
					Append(data, offset + p, k);
				}
			}
		}

		private void CompletePacket()
		{
			// return array to pool
			lock (syncRoot)
			{
				if (shortHeader)
				{
					// Short-header packets are queued after dropping one byte and are not added to
					// the pending byte count.
					packets.Enqueue(currentPacket.d(1));
					shortHeader = false;
				}
				else
				{
					packets.Enqueue(currentPacket);
					pendingBytes += currentPacket.c();
				}

				packetLength = -1;

				// The header is zeroed and the length set to -1 so the next byte starts a new
				// packet.
				header[0] = 0;
				header[1] = 0;
				header[2] = 0;
				header[3] = 0;
				header[4] = 0;
				headerLength = 0;
				currentPacket = null;
				packetReady = true;
				// if we have reached a threshold, reset the internal buffers pool size and grow buffers
				// to hold more packets
				if (pendingBytes > poolLimit && !finished)
				{
					resizePending = true;
				}
				TraceLog.PulseOne(syncRoot);
			}
			// When a resize is pending, the writer waits up to about 100 ms for the reader to
			// drain the queue.
			int loop = 100;
			while (resizePending && (loop > 0) && packets.Count > 0)
			{
				System.Threading.Thread.Sleep(1);
				loop--;
			}
		}

		private void CheckRetries(int retries)
		{
			if (retries <= 0)
			{
				// The static counter numbers each timeout message across all streams.
				string mes = string.Format("{0} [{1}]", "Timeout has been expired. Connection will be closed.", timeoutCounter++);
				Fail(new ProtocolException(mes));
			}
		}

		/// <summary>
		/// Keeps the error so later reads and sends fail with it, and always throws.
		/// </summary>
		private void Fail(System.Exception e)
		{
			failure = e;
			string mes = ProtocolException.BuildMessage(e == null ? null : e.Message);
			TraceLog.WriteLine(1, connection, mes);
			throw new ProtocolException(mes);
		}

		/// <summary>
		/// Errors are stored rather than thrown; after the first failure all writes are refused.
		/// </summary>
		public bool TryWrite(byte[] f, int g, int i)
		{
			if (failure != null)
			{
				return false;
			}
			try
			{
				Append(f, g, i);
				return true;
			}
			catch (System.Exception e)
			{
				failure = e;
				return false;
			}
		}

		public void UseShortHeader()
		{
			shortHeader = true;
		}

		public PacketBuffer ReadPacket()
		{
			lock (syncRoot)
			{
				int retry;
				try
				{
					// Waiting happens only when the queue is empty, in waits of one second, at most once
					// per timeout second.
					retry = packets.Count;
					if (retry < 1)
					{
						retry = retryCount;
						while (failure == null && !packetReady && retry > 0 && connection.CheckError(true))
						{
							retry--;
							try
							{
								TraceLog.WaitOn(syncRoot, 1);
							}
							catch (System.Exception)
							{
								Fail(new ProtocolException("Communication thread interrupted. Connection will be closed."));
							}
						}
						CheckRetries(retry);
					}

					// An empty queue after waiting means a failure or timeout, so it throws.
					if (packets.Count == 0)
					{
						Fail(failure);
					}

					PacketBuffer res = packets.Dequeue();
					pendingBytes -= res.c();
					sizer.AddBytes(res.c());
					return res;
				}
				finally
				{
					packetReady = false;
					// pool size should be set only if no communication
					// error occurred
					if (resizePending && pendingBytes < poolLimit)
					{
						poolLimit = sizer.Adjust(poolLimit, bufferPool.Q());
						sizer.MarkTime();
						resizePending = false;
					}
				}
			}
		}

		public void Send(byte[] f, int g)
		{
			if (failure != null)
			{
				Fail(failure);
			}
			// if close command just send it into network
			connection.GetNetClient().SendBytes(f, 0, g);
		}

		public void ReleaseBuffers()
		{
			bufferPool.L();
		}

		public void Reset()
		{
			finished = true;
			// Marks the stream finished so no resize is requested after it ends.
			resizePending = false; // prevent resizing after the end of connection
			packets.Clear();
			pendingBytes = 0;
			ReleaseBuffers();
		}

		public void Flush(int f, bool g)
		{
			if (g)
			{
				// Releasing the pool also clears a stale end-of-data packet.
				ReleaseBuffers(); // pool queue needs flushing, as it may contain old EOF packet
			}
			sizer.Record(f, g);
		}
	}

	/// <summary>
	/// Provides methods to adjust pool of available network buffers according to current usage
	/// </summary>
	internal sealed class BufferPoolSizer
	{
		// Detect delta average measured for buffer sizes
		private long byteCount = 1;
		private double[] rates = new double[2];
		private double step;
		// time measured for current group
		private long startTicks;

		// fixed pool size; adaptive sizing is used when it is zero
		private int fixedSize;

		// sum of packet lengths for current group
		private long totalPacketLength = 0;
		private int packetCount = 1;
		// prev packet length average for current group
		private long averagePacketLength = 0;

		public BufferPoolSizer(int fileSize)
		{
			// For example 4 gives 4194304 bytes; zero or less selects adaptive sizing.
			fixedSize = fileSize * 1024 * 1024;
		}

		/// <summary>
		/// count bytes </summary>
		public void AddBytes(long count)
		{
			if (fixedSize > 0)
			{
				return;
			}
			byteCount += count;
		}

		public void MarkTime()
		{
			if (fixedSize > 0)
			{
				return;
			}
			startTicks = System.DateTime.Now.Ticks;
		}

		/// <summary>
		/// Calculate possibly new pool size
		/// </summary>
		/// <param name="poolSize">
		///            current pool size </param>
		/// <param name="bufferCount">
		///            current number of pooled buffers </param>
		/// <returns> new pool size </returns>
		public long Adjust(long poolSize, long bufferCount)
		{
			if (fixedSize > 0)
			{
				return fixedSize;
			}
			DateTime now = System.DateTime.Now;
			double t = (float)(now.Ticks - startTicks);
			double delta = rates[1] - rates[0];
			rates[0] = rates[1];
			// The rate is ticks per byte since the last mark; the byte count restarts at 1 so it
			// is never zero.
			rates[1] = t / byteCount;
			byteCount = 1;
			// On first use, or after a step near zero, the pool grows by a fixed step rather than
			// dividing by the step.
			if (step > -Math.Pow(10, -7) && step < Math.Pow(10, -7))
			{
				step = 73142;
				poolSize += (long)step;
				return poolSize;
			}
			double limit = delta / step;
			delta = rates[1] - rates[0];
			double gm;
			if (delta < -Math.Pow(10, -7) || delta > Math.Pow(10, -7))
			{
				gm = step / delta;
				if (gm < 0)
				{
					gm = -gm;
				}
			}
			else
			{
				gm = 0.001 * step;
			}
			double gk = 0.0001 * step;
			double _delta = -gm * limit + gk;
			long upper_limit = poolSize + (long)_delta;
			// The new size is kept between one and 10000 average packets, or 51200 bytes when no
			// average exists.
			long upper = averagePacketLength * 10000;

			if (upper == 0)
			{
				upper = 51200;
			}

			long lower = averagePacketLength;

			if (lower == 0)
			{
				lower = 51200;
			}
			if (upper_limit > upper)
			{
				upper_limit = upper;
				_delta = upper_limit - poolSize;
			}
			else
			{
				if (upper_limit < lower)
				{
					upper_limit = lower;
					_delta = upper_limit - poolSize;
				}
			}
			poolSize = upper_limit;
			// The applied change becomes the step, so the next call compares rate changes against
			// it.
			step = _delta;
			return poolSize;
		}

		/// <summary>
		/// count packets
		/// </summary>
		public void Record(int packetLength, bool reset)
		{
			if (fixedSize > 0)
			{
				return;
			}
			if (reset)
			{
				totalPacketLength = 0;
				// The count restarts at 1, so later averages divide by the packets added plus one.
				packetCount = 1;
			}
			else
			{
				totalPacketLength += packetLength;
				packetCount++;
				averagePacketLength = totalPacketLength / packetCount;
			}
		}
	}
}
