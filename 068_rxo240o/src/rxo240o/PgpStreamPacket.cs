namespace rxo240o
{
	internal abstract class PgpStreamPacket
		: PgpPacket, hex, heO
	{
		/// <summary>
		/// Size of the working buffer and of each partial body chunk, 2^17 bytes.
		/// </summary>
		internal const int MAXIMUMINPUTBUFFERS = 131072;

		private int _incLen;
		private bool _incPartial;
		private hex _incInput;
		private bool _incHeader;
		private heO _incOutput;

		protected internal int		bufferPos;
		protected internal int		bufferCount;

		public abstract int GetStreamKind();
		protected internal abstract void OnReadNextBytes();
		protected internal abstract void OnWriteNextBytes();

		protected internal byte[]	buffer = new byte[MAXIMUMINPUTBUFFERS];
		private	TextBuffer _raw = new TextBuffer();	// Used for output only

		public PgpStreamPacket()
		{
			_incLen = 0;
			_incPartial = false;
			_incInput = null;
			_incHeader = true;
			_incOutput = null;
			bufferPos = 0;
			bufferCount = 0;
			_raw.G();
		}

		/// <summary>Determine if this packet need not be precisely the length it claims to be during parsing.</summary>
		public override bool CanExceedInputBuffer()
		{
			bool result = true;
			return result;
		}

		/// <summary>Set the content packet length to be parsed remaining.</summary>
		/// <param name="inputLength">The packet length remaining to be parsed, negative when unknown.</param>
		public void SetInputLength(int inputLength)
		{
			if (inputLength < 0)
			{
				// Every negative value is normalised to -1, which means "length unknown, read
				// until the input ends".
				inputLength = -1;
			}
			_incLen = inputLength;
		}

		public void SetInputPartial(bool inputIsPartial)
		{
			_incPartial = inputIsPartial;
		}

		/// <summary>Set the input stream to be parsed.</summary>
		/// <param name="input">The input stream for reading packet bytes.</param>
		public void SetInput(hex input)
		{
			_incInput = input;
		}

		/// <summary>Set the output stream after assembling.</summary>
		/// <param name="output">The output stream after ready to write packet bytes.</param>
		public void SetOutput(heO output)
		{
			_incOutput = output;
		}

		/// <summary>Return the content length remaining to be parsed.</summary>
		protected internal int GetInputLength()
		{
			int result = _incLen;
			return result;
		}

		protected internal bool IsPartial()
		{
			bool result = _incPartial;
			return result;
		}

		protected internal bool HaveInput()
		{
			bool res = _incInput != null;
			return res;
		}

		protected internal bool HaveOutput()
		{
			bool res = _incOutput != null;
			return res;
		}

		public int MiT()
		{
			int result = 1;
			return result;
		}

		public int MiB()
		{
			int result = -1;
			if (bufferPos >= bufferCount)
			{
				OnReadNextBytes();
				if (0 == bufferCount)
				{
					return result;
				}
			}
			result = buffer[bufferPos++] & 0xff;
			return result;
		}

		/// <summary>Read up to count bytes and return how many could be read.</summary>
		/// <param name="buf">The buffer to fill.</param>
		/// <param name="count">The number of bytes wanted.</param>
		public int UJ(byte[] buf, int count)
		{
			int result = MiB();
			if (result == -1)
			{
				return result;
			}
			buf[0] = (byte) result;
			result = 1;
			--count;
			int length;
			for (; count > 0; count -= length)
			{
				if (bufferPos >= bufferCount)
				{
					OnReadNextBytes();
					if (0 == bufferCount)
					{
						return result;
					}
				}

				length = count < (bufferCount - bufferPos)
					? count
					: bufferCount - bufferPos;
				hvx.j(buffer, bufferPos, buf, result, length);
				bufferPos += length;
				result += length;
			}
			return result;
		}

		/// <summary>Reset the current position in the read buffer.</summary>
		public void L()
		{
			bufferPos = 0;
 		}

		/// <summary>Write out a buffer</summary>
		public void Ui(byte[] buf, int count)
		{
			for (int ofs = 0; count > 0; )
			{
				if (bufferCount >= MAXIMUMINPUTBUFFERS)
				{
					MiZ();
				}
				int length = hvx.lX(count, MAXIMUMINPUTBUFFERS - bufferCount);
				hvx.j(buf, ofs, this.buffer, bufferCount, length);
				bufferCount += length;
				ofs += length;
				count -= length;
			}
		}

		/// <summary>Write out a byte</summary>
		public void MhM(int value)
		{
			if (bufferCount >= MAXIMUMINPUTBUFFERS)
			{
				MiZ();
			}
			this.buffer[bufferCount++] = (byte) (value & 0xff);
		}

		public void MiZ()
		{
			OnWriteNextBytes();
			_incOutput.MiZ();
		}

		public void MhQ(bool isLastOne)
		{
			MiZ();
			OnFlushOutput();

			// The remaining buffered bytes get a normal length, and that marks the end of the
			// partial chunk sequence.
			if (_raw.d() > 0)
			{
				TextBuffer tmp = new TextBuffer();
				StoreLength(tmp, _raw.d(), false);
				_incOutput.Ui(tmp.u(), tmp.d());
				_incOutput.Ui(_raw.u(), _raw.d());
				_raw.G();
			}

			if (isLastOne)
			{
				_incOutput.MhQ(isLastOne);
			}
		}

		/// <summary>Read packet content from the input stream.</summary>
		/// <param name="buf">The buffer to fill.</param>
		/// <param name="length">The number of bytes wanted.</param>
		protected internal int ReadPacketData(byte[] buf, int length)
		{
			int result = -1;
			if (null == _incInput)
			{
				throw new ComponentException(105, hvx.jS(105));
			}

			// A partial chunk that is used up is followed by the next length header; the loop
			// reads headers until a chunk with content turns up or the final chunk arrives.
			while (IsPartial() && GetInputLength() == 0)
			{
				TryParseHeaderBytes();
			}

			if (GetInputLength() >= 0)
			{
				// The read is capped at what remains of the current chunk, so bytes of the next
				// header are never taken for content.
				length = hvx.lX(length, GetInputLength());
			}

			if (length <= 0)
			{
				return result;
			}

			result = _incInput.UJ(buf, length);
			if (result < 0)
			{
				return result;
			}
			if (GetInputLength() >= 0)
			{
				SetInputLength(GetInputLength() - result);
				if (GetInputLength() == 0)
				{
					// The next header is read as soon as a chunk is finished, so the remaining
					// length is right for the next call.
					TryParseHeaderBytes();
				}
			}
			return result;
		}

		/// <summary>Callback to flush the output after all bytes are written.</summary>
		protected internal virtual void OnFlushOutput()
		{
		}

		/// <summary>Write packet content to the output stream, preceded by the packet header.</summary>
		/// <param name="data">The bytes to write.</param>
		/// <param name="length">The number of bytes to write.</param>
		protected internal void WritePacketData(byte[] data, int length)
		{
			// The packet header and the encoded attributes are written once, before the first
			// content bytes.
			if (_incHeader)
			{
				TextBuffer hdrSAS = new TextBuffer();
				PrepareHeaders(hdrSAS);
				_incOutput.Ui(hdrSAS.u(), hdrSAS.d());
				_raw.G();
				if (GetIsNewFormat())
				{
					// New format sends the attributes as part of the first partial chunk, so they
					// are buffered together with the content.
					_raw.E(GetEncoded(), GetLength());
				}
				else
				{
					_incOutput.Ui(GetEncoded(), GetLength());
				}
				_incHeader = false;
			}

			if (GetIsNewFormat())
			{
				_raw.E(data, length);
				// Only full 2^17-byte chunks are sent here; the rest waits for MhQ, which sends it
				// with a definite length as the final chunk.
				while (_raw.d() > MAXIMUMINPUTBUFFERS)
				{
					TextBuffer tmp = new TextBuffer();
					StoreLength(tmp, MAXIMUMINPUTBUFFERS, true);
					_incOutput.Ui(tmp.u(), tmp.d());
					_incOutput.Ui(_raw.u(), MAXIMUMINPUTBUFFERS);
					_raw.qH(MAXIMUMINPUTBUFFERS);
				}
			}
			else
			{
				_incOutput.Ui(data, length);
			}
		}

		/// <summary>Parse the next partial body length header.</summary>
		private void TryParseHeaderBytes()
		{
			if (!GetIsNewFormat() || !IsPartial() || !HaveInput())
			{
				return;
			}

			byte[] hdrBytes = new byte[5];
			int oldLen = 0;

			oldLen = _incInput.MiB();
			if (oldLen < 0)
			{
				throw new ComponentException(105, hvx.jS(105));
			}

			hdrBytes[0] = (byte)oldLen;
			int headLength = LengthOfLength(hdrBytes, GetIsNewFormat(), true);

			for (int index = 0; index < headLength; ++index)
			{
				oldLen = _incInput.MiB();
				if (oldLen < 0)
				{
					throw new ComponentException(105, hvx.jS(105));
				}
				hdrBytes[index + 1] = (byte) oldLen;
			}

			int headSkip = LengthOfLength(hdrBytes, GetIsNewFormat(), false);

			SetInputLength(headSkip);
			SetInputPartial(PgpPacket.IsPartialLength(hdrBytes[0]));
		}

		private void PrepareHeaders(TextBuffer hdrSAS)
		{
			int hdrVal = 0x80;
			if (GetIsNewFormat())
			{
				hdrVal |= 0x40;
				hdrVal |= GetTag() & 0x3f;
				hdrSAS.z((byte) (hdrVal & 0xff));
			}
			else
			{
				hdrVal |= (GetTag() & 0xf) << 2;
				// Old format uses the indeterminate length type, so the content runs to the end of
				// the input.
				hdrVal |= 3;        // indefinite packet length
				hdrSAS.z((byte) (hdrVal & 0xff));
			}
		}
	}
}
