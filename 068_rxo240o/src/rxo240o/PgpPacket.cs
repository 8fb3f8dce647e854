namespace rxo240o
{
	/// <summary>Internal API - A generic OpenPGP packet.
	/// <para>This is the base class for all packets (including partial packets), and for subpackets.</para>
	/// <para>Subclasses typically implement the parsing algorithms for particular tag and subpacket
	/// types.</para></summary>
	internal class PgpPacket
		: NxT
	{
		/// <summary>
		/// The packet is in exactly one of these modes: attributes and raw bytes agree, raw bytes
		/// must be rebuilt from the attributes, or raw bytes must be parsed into the attributes.
		/// </summary>
		private const int MODE_SYNCED = 0;
		private const int MODE_ENCODE = 1;
		private const int MODE_DECODE = 2;

		// Common fields
		protected internal int		curPos;

		private bool            _isNewFormat;
		private int             _tag;
		private int             _mode;
		private bool			_isSubPacket;
		private bool			_isCritical;

		protected internal TextBuffer		dumpText = new TextBuffer();
		private TextBuffer				_raw = new TextBuffer();

		public PgpPacket()
		{
			_isNewFormat = true;
			_tag = 0;
			_raw.G();
			_mode = MODE_SYNCED;
			curPos = 0;
			_isSubPacket = false;
			_isCritical = false;
		}

		public void SetTag(int tag)
		{
			_tag = tag;
			_mode = MODE_ENCODE;
		}

		public void SetTag(int tag, bool critical)
		{
			_isCritical = critical;
			_isSubPacket = true;
			SetTag(tag);
		}

		/// <summary>Return the raw packet bytes.</summary>
		public byte[] GetEncoded()
		{
			// Raw bytes are rebuilt only after a setter has marked the attributes as changed;
			// otherwise the cached bytes are returned as they are.
			if (NeedsEncoding())
			{
				_raw.G();
				OnSetAttributes(_raw);
				MarkSynchronised();
			}
			return _raw.u();
		}

		/// <summary>Return the length of the raw packet.</summary>
		/// <remarks>Might call GetEncoded() to regenerate the raw data.</remarks>
		public int GetLength()
		{
			// Called for its side effect of regenerating the raw bytes, so the length is current.
			GetEncoded();
			int res = _raw.d();
			return res;
		}

		public void SetRaw(byte[] rawBytes, int length)
		{
			_raw.H(rawBytes, length);
			// The attributes are parsed lazily, the first time EnsureDecoded runs.
			MarkForDecoding();
		}

		public bool GetIsNewFormat()
		{
			bool result = _isNewFormat;
			return result;
		}

		public void SetIsNewFormat(bool newFormat)
		{
			_isNewFormat = newFormat;
		}

		public int GetTag()
		{
			int result = _tag;
			return result;
		}

		public bool GetIsSubPacket()
		{
			bool result = _isSubPacket;
			return result;
		}

		public bool GetIsCritical()
		{
			bool result = _isCritical;
			return result;
		}

		public virtual bool CanExceedInputBuffer()
		{
			// Default implementation can't exceed, subclasses may override
			bool res = false;
			return res;
		}

		/// <summary>Clear the raw bytes and reset the packet reading position.</summary>
		public void Reset()
		{
			_raw.G();
			MarkSynchronised();
			ResetPosition();
		}

		/// <summary>Callback to parse the raw packet and set all the attributes.</summary>
		protected internal virtual void OnReadAttributes()
		{
		}

		/// <summary>Callback to write all the attributes into the raw packet.</summary>
		protected internal virtual void OnSetAttributes(TextBuffer buf)
		{
		}

		/// <summary>Parse the raw packet if it has not been parsed yet.</summary>
		protected internal void EnsureDecoded()
		{
			if (NeedsDecoding())
			{
				// Parsing always starts from offset zero, whatever position an earlier read left
				// behind.
				ResetPosition();
				OnReadAttributes();
				MarkSynchronised();
			}
		}

		/// <summary>Discard the raw bytes so that they are regenerated from the attributes.</summary>
		protected internal void Initialise()
		{
			_raw.G();
			_mode = MODE_ENCODE;
		}

		/// <summary>Mark the raw bytes as still to be parsed.</summary>
		protected internal void MarkForDecoding()
		{
			_mode = MODE_DECODE;
		}

		/// <summary>Mark the raw bytes and the attributes as consistent.</summary>
		protected internal void MarkSynchronised()
		{
			_mode = MODE_SYNCED;
		}

		/// <summary>Test if the raw bytes have to be generated.</summary>
		protected internal bool NeedsEncoding()
		{
			bool res = (_mode == MODE_ENCODE);
			return res;
		}

		/// <summary>Test if the raw bytes have to be parsed.</summary>
		protected internal bool NeedsDecoding()
		{
			bool res = (_mode == MODE_DECODE);
			return res;
		}

		/// <summary>Return the current position in completely parsed packet.</summary>
		protected internal int GetPos()
		{
			int result = curPos;
			return result;
		}

		/// <summary>Reset the current position in completely parsed packet.</summary>
		protected internal void ResetPosition()
		{
			curPos = 0;
		}

		/// <summary>Checks that there are more bytes in the packet.</summary>
		protected internal bool More()
		{
			bool res = curPos < _raw.d();
			return res;
		}

		/// <summary>Fetch bytes from parsed packet.</summary>
		/// <param name="octetCount">The number of bytes to fetch [1..4]</param>
		/// <returns>An integer value that is a combination of the bytes fetched in bigendian order</returns>
		protected internal int Fetch(int octetCount)
		{
			if (octetCount < 1 || octetCount > 4)
			{
				throw new ComponentException(105, hvx.jS(105));
			}

			// Every fetch checks bounds first, so a truncated packet raises an error and never
			// reads past the raw bytes.
			CheckLength(octetCount);

			int res = octetCount == 1
				? _raw.u()[curPos] & 0xff
				: hvx.j(_raw.u(), curPos, octetCount);
			curPos += octetCount;
			return res;
		}

		/// <summary>Store arg in the buffer in bigendian order.</summary>
		/// <param name="buffer">Where to put the data</param>
		/// <param name="arg">The data to represent</param>
		/// <param name="octetCount">The number of bytes to write [1..4]</param>
		protected internal static void Store(TextBuffer buffer, int arg, int octetCount)
		{
			if (octetCount < 1 || octetCount > 4)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			if (octetCount == 1)
			{
				buffer.z((byte)(arg & 0xff));
			}
			else
			{
				hvx.q(buffer, arg, octetCount);
			}
		}

		/// <summary>Fetch a time stored in seconds and return it in milliseconds.</summary>
		protected internal long FetchTime()
		{
			CheckLength(4);
			long tjL = hvx.j(_raw.u(), curPos, 4);
			curPos += 4;
			// The wire value is seconds, and it is widened to long before scaling so milliseconds
			// do not overflow int.
			long tlL = tjL * 1000L;
			return tlL;
		}

		/// <summary>Store a time given in milliseconds as seconds.</summary>
		/// <param name="buffer">Where to represent it</param>
		/// <param name="time">The time in milliseconds</param>
		protected internal static void StoreTime(TextBuffer buffer, long time)
		{
			// Milliseconds are cut down to whole seconds, and the cast keeps only 32 bits.
			Store(buffer, (int) (time / 1000L), 4);
		}

		/// <summary>Fetch a string</summary>
		/// <param name="buffer">The buffer to put the string into</param>
		protected internal void FetchString(TextBuffer buffer)
		{
			CheckLength(1);
			// A one-byte length prefix comes first, so a string is at most 255 bytes.
			int temp = Fetch(1);

			CheckLength(temp);
			buffer.E(_raw.qd(curPos), temp);
			curPos += temp;
		}

		/// <summary>Store a string</summary>
		/// <param name="buffer">The buffer to put the string into</param>
		/// <param name="ls">The string bytes</param>
		protected internal static void StoreStr(TextBuffer buffer, byte[] ls)
		{
			// Empty strings are rejected because the length prefix must describe at least one
			// byte.
			if (ls == null || ls.Length == 0)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			int count = ls.Length;
			Store(buffer, count, 1);
			buffer.E(ls, count);
		}

		protected internal void FetchMpi(TextBuffer buffer)
		{
			FetchMpi(buffer, true);
		}

		/// <summary>Fetch an MPI</summary>
		/// <param name="buffer">Where to put it</param>
		/// <param name="stripLeadingZeros">Whether leading zero bytes are dropped</param>
		protected internal void FetchMpi(TextBuffer buffer, bool stripLeadingZeros)
		{
			CheckLength(2);

			// The MPI header holds a bit count, so it is rounded up to whole bytes; 9 bits become
			// 2 bytes.
			int byteLength = (Fetch(2) + 7) / 8;
			CheckLength(byteLength);

			TextBuffer temp = new TextBuffer();
			temp.H(_raw.qd(curPos), byteLength);

			// Stripping leading zeros changes only what is copied; the read position still moves
			// over the full encoded length.
			while (stripLeadingZeros && temp.d() > 0 && temp.u()[0] == 0)
			{
				temp.qH(1);
			}

			buffer.E(temp.u(), temp.d());
			curPos += byteLength;
		}

		/// <summary>Store the bit length of an MPI, leading zero bits omitted.</summary>
		/// <param name="buffer">Where to put it</param>
		/// <param name="bigNum">The number bytes</param>
		/// <param name="length">The number of bytes in use</param>
		protected internal static void StoreMpiBitLength(TextBuffer buffer, byte[] bigNum, int length)
		{
			if (bigNum == null)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			// Starts from the full bit count and drops one for each leading zero bit until the
			// first set bit; 0x00 0x05 gives 16 - 13 = 3 bits. An all-zero number gives 0.
			int bitLength = length * 8;
			int bytePos = 0;
			int bit = -1;

			while (bit < 0 && bytePos < length)
			{
				bit = 7;
				while (bit >= 0 && !hvx.lG(bigNum[bytePos], bit))
				{
					bit--;
					bitLength--;
				}
				bytePos++;
			}

			Store(buffer, bitLength, 2);
		}

		/// <summary>Store an MPI, leading zero bytes omitted.</summary>
		/// <param name="buffer">Where to put it</param>
		/// <param name="bigNum">The number bytes</param>
		/// <param name="length">The number of bytes in use</param>
		protected internal static void StoreMpi(TextBuffer buffer, byte[] bigNum, int length)
		{
			if (bigNum == null)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			int bitLength = length * 8;
			int bytePos = 0;
			int bit = -1;

			while (bit < 0 && bytePos < length)
			{
				bit = 7;
				while (bit >= 0 && !hvx.lG(bigNum[bytePos], bit))
				{
					bit--;
					bitLength--;
				}
				bytePos++;
			}

			Store(buffer, bitLength, 2);
			// bytePos stops one past the byte holding the first set bit, so stepping back makes
			// the copy start at that byte; leading zero bytes are left out.
			bytePos--;

			buffer.q(hBA.j(bigNum, bytePos, length - bytePos));
		}

		/// <summary>Fetch a sequence of bytes</summary>
		/// <param name="buffer">The buffer to store it in</param>
		/// <param name="numBytes">The amount of bytes to read</param>
		/// <remarks>Use numBytes = -1 to read until the end</remarks>
		protected internal void FetchBytes(TextBuffer buffer, int numBytes)
		{
			if (numBytes < 0)
			{
				numBytes = _raw.d() - curPos;
			}

			CheckLength(numBytes);
			buffer.E(_raw.qd(curPos), numBytes);
			curPos += numBytes;
		}

		/// <summary>Copy a slice of the packet into a buffer</summary>
		/// <param name="buffer">The destination buffer</param>
		/// <param name="numBytes">The fragment size</param>
		/// <remarks>Use numBytes = -1 to copy from the current position to the end</remarks>
		protected internal void CopyBytes(TextBuffer buffer, int numBytes)
		{
			if (numBytes < 0)
			{
				numBytes = _raw.d() - curPos;
			}

			CheckLength(numBytes);
			hvx.p(buffer, _raw.u(), curPos, numBytes);
			curPos += numBytes;
		}

		protected internal static void StoreText(TextBuffer buffer, string text)
		{
			hvx.lw(buffer, text);
		}

		/// <summary>Fetch eight bytes</summary>
		/// <param name="buffer">The buffer to store them in</param>
		protected internal void FetchOct(TextBuffer buffer)
		{
			FetchBytes(buffer, 8);
		}

		/// <summary>Store eight bytes</summary>
		/// <param name="buffer">Where to put the data</param>
		/// <param name="bytes">The bytes to copy</param>
		/// <param name="numBytes">The number of bytes to copy, which must be 8</param>
		protected internal static void StoreOct(TextBuffer buffer, byte[] bytes, int numBytes)
		{
			if (bytes == null || numBytes != 8)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			buffer.E(bytes, numBytes);
		}

		/// <summary>Let a stream read its content from the packet.</summary>
		/// <param name="stream">The stream.</param>
		protected internal void ReadStream(hWQ stream)
		{
			CheckLength(2);
			// The stream reports how many bytes it consumed, and the read position advances by
			// that amount.
			curPos += stream.c(_raw.u(), curPos);
		}

		protected internal static void StoreStream(TextBuffer buffer, hWQ stream)
		{
			if (stream == null)
			{
				throw new ComponentException(106, hvx.jS(106));
			}

			stream.k(buffer);
		}

		/// <summary>Check that enough bytes are available.</summary>
		/// <param name="numBytes">Amount of bytes needed</param>
		protected internal void CheckLength(int numBytes)
		{
			bool isOk = (curPos + numBytes) <= _raw.d();
			if (!isOk)
			{
				throw new ComponentException(105, hvx.jS(105));
			}
		}

		public static void Dump(TextBuffer fo, SfU packets, bool full)
		{
			for (int pos = 0; packets != null && pos < packets.Count; pos++)
			{
				PgpPacket pkt = (PgpPacket)packets[pos];
				fo.y(full ? pkt.ToString() : pkt.Describe());
				fo.y("\r\n");
			}
		}

		/// <summary>Determine if a new format length octet announces a partial body length.</summary>
		/// <param name="tag">The first length octet.</param>
		/// <returns><code>true</code> if the octet lies between 224 and 254.</returns>
		public static bool IsPartialLength(
			byte tag)
		{
			int ptag = tag & 0xff;
			bool res = ptag > 223 && ptag < 255;
			return res;
		}

		public static int LengthOfLength(byte[] bufHdr, bool isNewFormat, bool headerOnly)
		{
			/*
			 * Examine the first byte of the packet, & get the packet length
			 * for new or old format packets.
			 */

			int ptag = bufHdr[0] & 0xff;
			int length;
			if (isNewFormat)
			{
				// Partial body length: the low five bits give a power of two, so 0xE1 announces 2
				// bytes and 0xF1 announces 131072 bytes.
				if (PgpPacket.IsPartialLength(bufHdr[0]))
				{
					length = headerOnly ? 0 : 1 << (ptag & 0x1f);
				}
				else if (ptag >= 192 && ptag <= 223)
				{
					length = headerOnly ? 1 : ((ptag - 192) << 8) + (bufHdr[1] & 0xff) + 192;
				}
				else if (ptag == 255)
				{
					length = headerOnly ? 4 : hvx.j(bufHdr, 1, 4);
				}
				else
				{
					// One-octet length of 0..191; no further header bytes follow it.
					length = headerOnly ? 0 : ptag;
				}
			}
			else
			{
				// Old format keeps the length type in the low two bits: 0, 1 and 2 mean 1, 2 and 4
				// length bytes, and 3 means the length is indeterminate, which is reported as -1.
				int oldLength = (bufHdr[0] & 0xff) & 0x3;
				if (oldLength >= 3)
				{
					length = -1;
				}
				else
				{
					oldLength += oldLength == 2 ? 2 : 1;
					length = headerOnly ? oldLength : hvx.j(bufHdr, 1, oldLength);
				}
			}

			return length;
		}

		public static void StoreLength(TextBuffer buffer, int length, bool partial)
		{
			// Payloads of 131072 bytes or more go out as a partial chunk of exactly 2^17 bytes,
			// and the caller writes the remainder behind further headers.
			if (partial && length >= 131072)
			{
				buffer.z(241); // partial body length of 131072
			}
			else if (length > 8383)
			{
				buffer.z(255); // five octet length
				hvx.q(buffer, length, 4);
			}
			else if (length >= 192)
			{
				int len = length - 192;
				buffer.z((byte)((len >> 8) + 192));
				buffer.z((byte)(len & 0xff));
			}
			else
			{
				buffer.z((byte)(length & 0xff));
			}
		}

		protected internal static void DumpList(string header, SfU subpk, TextBuffer fo)
		{
			if (subpk != null && subpk.Count > 0)
			{
				fo.y("\r\n\t");
				fo.y(header);
				fo.y(": ");

				for (int pos = 0; pos < subpk.Count; pos++)
				{
					PgpPacket sPkt = (PgpPacket)subpk[pos];
					fo.y("\r\n\t\t");
					fo.y(sPkt.ToString());
				}
			}
		}

		/// <summary>Describe the packet type, criticality and length.</summary>
		public string Describe()
		{
			TextBuffer buffer = new TextBuffer();
			buffer.H(GetEncoded(), GetLength());

			// dumpText is reused, so subclasses can add to it after calling this method and read
			// the combined text.
			dumpText.G();
			dumpText.p(_isSubPacket ? "subpacket type:\t" : "packet tag:\t");
			dumpText.o(_tag);
			dumpText.y(",\t");
			if (_isSubPacket)
			{
				dumpText.y("critical:\t");
				dumpText.y(_isCritical ? "True" : "False");
				dumpText.y(",\t");
			}

			dumpText.y(_isSubPacket ? hvx.ji(_tag) : hvx.jM(_tag));

			dumpText.y(",\tlen: ");
			dumpText.o(buffer.d());

			string result = dumpText.m();
			return result;
		}

		/// <summary>Return a string representation of this packet.</summary>
		public override string ToString()
		{
			string result = Describe();
			return result;
		}

		/// <summary>Take over the content of another packet.</summary>
		/// <param name="input">Packet to read from.</param>
		/// <param name="length">Length to limit the read bytes.</param>
		internal void LoadFrom(PgpPacket input, int length)
		{
			// With a positive length only that prefix is copied, and the position is placed at its
			// end; otherwise the raw bytes and the read position are taken over whole.
			if (length > 0)
			{
				_raw.I(input._raw.m(), length);
				curPos = length;
			}
			else
			{
				curPos = input.curPos;
				_raw.Rz(input._raw);
			}

			_isNewFormat = input._isNewFormat;
			_mode = input._mode;
			_isSubPacket = input._isSubPacket;
			_isCritical = input._isCritical;
		}

		/// <summary>Copy state from another packet.</summary>
		/// <param name="packet">State source packet to be copied.</param>
		public void Copy(PgpPacket packet)
		{
			_raw.Rz(packet._raw);
			dumpText.Rz(packet.dumpText);
			_isNewFormat = packet._isNewFormat;
			_tag = packet._tag;
			_mode = packet._mode;
			curPos = packet.curPos;
			_isSubPacket = packet._isSubPacket;
			_isCritical = packet._isCritical;
		}
	}
}
