/*
 * Models a packet with tag 8 whose body is one algorithm byte followed by compressed data, and
 * moves data through a compressor or decompressor chosen by that byte. Compress and Decompress
 * work on whole buffers in memory, keeping the compressed bytes in compMsgSAS. The streaming path
 * builds a chain on first use in OnReadNextBytes or OnWriteNextBytes over a CompressedDataInput or
 * CompressedDataOutput, and these call back into this packet's ReadPacketData or WritePacketData.
 * Getters call EnsureDecoded first, so raw bytes loaded with SetRaw are parsed before use.
 */
using System.IO;

namespace rxo240o
{
    internal sealed class CompressedDataPacket
		: PgpStreamPacket
	{
		private byte _algorithm;
		private int _compHint;

        internal SfZ incCompInput;
		internal SfZ _incCompOutput;
		private TextBuffer compMsgSAS = new TextBuffer();

        public CompressedDataPacket()
			: base()
        {
            SetTag(8);		// compressed data packet
            _algorithm = 1;
            _compHint = 4;
            incCompInput = null;
            _incCompOutput = null;
        }

        public byte GetAlgorithm()
		{
			EnsureDecoded();
			byte result = _algorithm;
			return result;
		}

		public void SetAlgorithm(byte algorithm)
		{
			// The raw bytes are cleared only when the value changes, so GetEncoded regenerates
			// them with the new algorithm.
			if (_algorithm != algorithm)
			{
				_algorithm = algorithm;
				Initialise();
			}
		}

		public byte[] GetCompressedData()
		{
			EnsureDecoded();
			byte[] result = compMsgSAS.u();
			return result;
		}

		public int GetCompressedLength()
		{
			EnsureDecoded();
			int result = compMsgSAS.d();
			return result;
		}

		public void SetCompressedData(byte[] bytes, int length)
		{
			compMsgSAS.H(bytes, length);
			Initialise();
		}

        public void SetHint(int hint)
		{
			_compHint = hint;
		}

        public override int GetStreamKind()
        {
            int result = 1;
            return result;
		}

		public void Decompress(
			TextBuffer			msgSAS)
		{
			SfZ compInput = new hZT(GetCompressedData());
			try
			{
				int read;
				byte[] array;
				byte al = GetAlgorithm();
				// Any algorithm value other than 1, 2 or 3 leaves the stored bytes unwrapped, so
				// they are copied out as they are.
				switch(al)
				{
					case 1:
						compInput = new hAY(compInput);
						break;
					case 2:
						compInput = new hBv(compInput);
						break;
					case 3:
						compInput = new hAA(compInput, new hAK(), 4096, 0, false);
						break;
				}

				read = 0;
				array = new byte[65536];
				// Reads in 64 KiB chunks until Sg reports zero or a negative count, appending each
				// chunk to msgSAS.
				while((read = compInput.Sg(array, 0, array.Length)) > 0)
				{
					msgSAS.E(array, read);
				}
				compInput.Tx();
			}
			catch(IOException e)
			{
				throw new ComponentException(e, 132, "Decompress data failed.");
			}
		}

		public void Compress(byte[] ar, int ln)
		{
            // A null or empty input returns without touching the data already held.
            if (ar == null || ln <= 0)
			{
				return;
			}

            hZO tempCompOut = new hZO();
			SfZ compOutput = null;
			try {
				switch(GetAlgorithm())
				{
					case 1:
						compOutput = new hUK((SfZ)tempCompOut);
                        ((hUK)compOutput).L(_compHint);
                        break;
					case 2:
                        compOutput = new hBK(tempCompOut);
                        ((hBK)compOutput).L(_compHint);
                        break;
					case 3:
						compOutput = new hUg(tempCompOut, _compHint, null);
						break;
					// Unknown algorithms, 0 included, store the input as it is.
					default:
						SetCompressedData(ar, ln);
                        return;
				}

				compOutput.SU(ar, 0, ln);
                compOutput.Tx();

                byte[] tmp = tempCompOut.E();
				SetCompressedData(tmp, tmp.Length);
            }
			catch (IOException e)
			{
				throw new ComponentException(e, 133, "Decompress data failed.");
			}
		}

		protected internal override void OnReadNextBytes()
		{
			try 
			{
				// The chain is built once, on the first refill, and then reused. Unlike
				// Decompress, this path rejects an unknown algorithm and reads the body unchanged
				// for 0.
				if (incCompInput == null)
				{
					SfZ input = new CompressedDataInput(this);

					switch(GetAlgorithm())
					{
						case 1:
							incCompInput = new hAY(input);
							break;
						case 2:
							incCompInput = new hBv(input);
							break;
						case 3:
							incCompInput = new hAA(input, new hAK(), 4096, 0, false);
							break;
						case 0:
							incCompInput = input;
							break;
						default:
							throw new ComponentException(132, "Unsupported compression algorithm.");
					}
				}

				// A zero count leaves bufferCount at 0, which MiB and UJ in the base class treat
				// as end of data; a negative count also closes the chain through Tx.
				bufferPos = 0; bufferCount = 0;
				int ln = incCompInput.Sg(buffer, 0, MAXIMUMINPUTBUFFERS);
				if (ln > 0)
				{
					bufferCount = ln;
				}
				else if (ln < 0)
				{
					incCompInput.Tx();
				}
            }
			catch (IOException e) 
			{
				throw new ComponentException(e, 132, "Decompress data failed.");
			}
		}

		protected internal override void OnWriteNextBytes()
		{
			try
			{
				// The chain is built on first use. The compressor writes into
				// CompressedDataOutput, which passes its blocks on to WritePacketData.
				if (_incCompOutput == null)
				{
                    SfZ temp = new CompressedDataOutput(this);

                    switch(GetAlgorithm())
					{
						case 1:
							_incCompOutput = new hUK(temp);
                            ((hUK) _incCompOutput).L(_compHint);
							break;
						case 2:
							_incCompOutput = new hBK(temp);
                            ((hBK) _incCompOutput).L(_compHint);
							break;
						case 3:
							_incCompOutput = new hUg(temp, _compHint, null);
							break;
						case 0:
							_incCompOutput = temp;
							break;
						default:
							throw new ComponentException(133, "Unsupported compression algorithm.");
					}
				}

				_incCompOutput.SU(buffer, 0, bufferCount);
                // Emptying the base buffer lets Ui and MhM keep filling it after MiZ.
                bufferCount = 0;
            }
			catch (IOException e)
			{
				throw new ComponentException(e, 133, "Decompress data failed.");
			}
        }
  
        protected internal override void OnFlushOutput()
		{
			try
			{
				// This depends on OnWriteNextBytes having built _incCompOutput. MhQ calls MiZ, and
				// so OnWriteNextBytes, just before this.
				_incCompOutput.Tx();
			}
			catch (IOException e)
			{
				throw new ComponentException(e, 133, "Decompress data failed.");
			}
  		}
  
        protected internal override void OnSetAttributes(TextBuffer buf)
        {
			PgpPacket.Store(buf, _algorithm, 1);
			// With an output stream set, WritePacketData streams the body after these attributes,
			// so only the algorithm byte is encoded here. Without one, an empty body is an error.
			if (!HaveOutput())
			{
	            if (compMsgSAS.d() <= 0)
	            {
					throw new ComponentException(131, hvx.jS(131));
	            }

	            buf.E(compMsgSAS.u(), compMsgSAS.d());
	        }
		}
  
        protected internal override void OnReadAttributes()
        {
            _algorithm = (byte) Fetch(1);

            // Reset the packet capture content
            compMsgSAS.G();

			FetchBytes(compMsgSAS, -1);
		}

        public override string ToString()
        {
            // The return value is dropped, but the call fills dumpText through Describe, and the
            // lines below append to it.
            base.ToString();

            dumpText.y("\r\n\tCompression Algorithm: ");
			dumpText.y(hvx.jh(GetAlgorithm()));

			dumpText.y("\r\n\tCompressed Data: ");
			if (HaveInput() || HaveOutput())
			{
				dumpText.y("[Dynamic Data]");
				if (HaveInput())
				{
					dumpText.y(", len = ");
					dumpText.o(GetInputLength());
				}
			}
			else
			{
				hvx.o(GetCompressedData(), GetCompressedLength(), dumpText);
			}
			string result = dumpText.m();
			return result;
		}
    }
}
