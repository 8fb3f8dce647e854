/*
 * Reads and writes PGP-style armored blocks. A block has a BEGIN line naming one of seven kinds,
 * "Name: value" header lines, a body, an optional "=" checksum line and a matching END line. A
 * signed message puts its cleartext first and ends with a signature block. ParseLine is the shared
 * line-by-line state machine behind both the whole-text decoder q(TextBuffer, bool) and the
 * streaming reader that p(SfZ, bool) starts and FillBuffer feeds. Writing goes either through
 * q(TextBuffer), which emits a whole block from stored fields, or through Ku, then V or d, then
 * MhQ, which buffer data, emit fixed-width lines via FlushBuffers and keep a running checksum in
 * crc. Reset clears the shared state, and armorType 99 means bytes pass through with no armor.
 */
using System;
using System.IO;

namespace rxo240o
{
    /// <summary>
    /// One instance holds one block at a time, in fields that every read and write path shares.
    /// Both decoders start with Reset, so decoding again discards earlier headers, body and
    /// cleartext.
    /// </summary>
    sealed internal class heT : NxT, hex, heO
    {
        /// <summary>
        /// Block kind 0 to 6, as GetArmorLabel maps it; 3 and 4 share one label and ParseLine tells
        /// them apart. 99 selects pass-through reading and writing.
        /// </summary>
        int armorType;
        /// <summary>
        /// Position in a block: 0 before BEGIN, 1 in headers, 2 in signed cleartext, 3 in the body,
        /// 4 after the checksum or at END, 5 finished.
        /// </summary>
        int state;
        /// <summary>
        /// Width used both for wrapping header lines and for cutting the written body into lines;
        /// Reset sets it to 64.
        /// </summary>
        int maxLineLength;
        /// <summary>
        /// Stays true until ParseLine decodes the first cleartext line. Every later cleartext line
        /// gets a line break before it, so the joined text has no trailing break. State 4 also
        /// reads it to see whether cleartext was present.
        /// </summary>
        bool firstTextLine;
        bool wrapHeaders;
        /// <summary>
        /// When reading, dataBuffer holds decoded bytes from readOffset up to dataLength. When
        /// writing, dataLength counts the bytes still waiting to be encoded.
        /// </summary>
        int readOffset;
        int dataLength;
        /// <summary>
        /// When reading, lineBuffer holds raw input from linePosition up to lineLength. When
        /// writing, lineLength counts the cleartext bytes waiting in lineBuffer.
        /// </summary>
        int linePosition;
        int lineLength;
        /// <summary>
        /// Running checksum for streaming. p and Ku reseed it, FillBuffer and FlushBuffers extend
        /// it, and MhQ or the end check in FillBuffer encode it.
        /// </summary>
        int crc;

        /// <summary>
        /// Parallel lists: a header's name and value share one index, and m resizes both so they
        /// stay paired.
        /// </summary>
        private TextList headerNames = new TextList();
        private TextList headerValues = new TextList();

        /// <summary>
        /// Both buffers are 1572864 bytes. That size caps every copy in V, d and FillBuffer and
        /// triggers FlushBuffers when a buffer is full.
        /// </summary>
        private byte[] dataBuffer = new byte[1572864];
        private byte[] lineBuffer = new byte[1572864];

        /// <summary>
        /// Starts from Reset and then adds a single Version header holding hvx.c(), unless hBA.RX
        /// returns true for that string.
        /// </summary>
        public heT()
        {
            Reset();
            string version = hvx.c();
            bool empty = hBA.RX(version);
            if (!empty)
            {
                headerNames.p("Version");
                headerValues.p(version);
            }
            // Streams and the listener stay null until p or Ku supplies a stream and a is called.
            readOffset = 0;
            dataLength = 0;
            linePosition = 0;
            lineLength = 0;
            crc = 0;
            inputStream = null;
            outputStream = null;
            progress = null;
        }

        public int w()
        {
            int count = headerNames.w();
            return count;
        }

        public void m(int count)
        {
            headerNames.X(count);
            headerValues.X(count);
        }

        public String u(int index)
        {
            String name = headerNames.w(index);
            return name;
        }

        public void I(int index, String name)
        {
            headerNames.RR(index, name);
        }

        public String G(int index)
        {
            String value = headerValues.w(index);
            return value;
        }

        public void F(int index, String value)
        {
            headerValues.RR(index, value);
        }

        public int o()
        {
            int type = armorType;
            return type;
        }

        /// <summary>
        /// Must be set before Ku: it picks the BEGIN label, whether cleartext comes first (6), and
        /// whether writing is armored at all (99).
        /// </summary>
        public void d(int type)
        {
            armorType = type;
        }

        /// <summary>
        /// The whole-text decoder appends each body line here. q(TextBuffer) writes these bytes out
        /// as they stand and checksums them.
        /// </summary>
        TextBuffer body = new TextBuffer();

        /// <summary>
        /// Values of the Hash headers of a signed message, joined by commas in the order they were
        /// read.
        /// </summary>
        TextBuffer hashAlgorithms = new TextBuffer();

        /// <summary>
        /// Cleartext of a signed message, with "- " escapes removed by ParseLine and lines joined
        /// by line breaks.
        /// </summary>
        TextBuffer signedText = new TextBuffer();

        public void n(bool wrap)
        {
            wrapHeaders = wrap;
        }

        public String p()
        {
            String text = signedText.m();
            return text;
        }

        public void E(String text)
        {
            signedText.p(text);
        }

        public String X()
        {
            String hash = hashAlgorithms.m();
            return hash;
        }

        public void H(String hash)
        {
            hashAlgorithms.p(hash);
        }

        public byte[] H()
        {
            byte[] data = body.u();
            return data;
        }

        public int b()
        {
            int length = body.d();
            return length;
        }

        public void s(byte[] data, int length)
        {
            body.H(data, length);
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int MiT()
        {
            int result = 0;
            return result;
        }

        /// <summary>
        /// Splits text at each "\n" and feeds every line to ParseLine. The state left behind
        /// decides where the decoded output goes: cleartext, body, a checksum to verify, or the end
        /// of the block. Decoding stops at the END line. When partial is set, a text that holds
        /// only blank lines is accepted, and text.qH is given the offset just past the last line
        /// read.
        /// </summary>
        public void q(TextBuffer text, bool partial)
        {
            bool ok = text.d() > 0;
            if (!ok)
            {
                // Empty input is rejected before Reset, so the previous block's fields survive
                // this error.
                throw new ComponentException(101, hvx.jS(101));
            }
            Reset();
            TextBuffer line = new TextBuffer();
            TextBuffer decoded = new TextBuffer();
            int end = 0;
            int start = 0;
            String content = text.m();
            do
            {
                start = end;
                end = content.IndexOf("\n", start, StringComparison.Ordinal);
                // A last line without "\n" runs to the end of the text.
                end = end < 0 ? text.d() : end;
                line.p(hBA.lf(content, start, end));
                hvx.jy(line);
                decoded.G();
                // Captured before ParseLine because an END line with no checksum line goes from
                // state 3 straight to 5. Body lines "AAAA" and "BBBB" followed by an END line
                // leave state 5 with inBody true, so case 5 still runs body.Km().
                bool inBody = state == 3;
                ParseLine(line, decoded);
                switch (state)
                {
                    case 2:
                        {
                            signedText.E(decoded.u(), decoded.d());
                            break;
                        }

                    case 3:
                        {
                            body.E(decoded.u(), decoded.d());
                            break;
                        }

                    // Reached on the "=" line. decoded holds the four characters after "=", and
                    // they must equal the checksum computed over the body after body.Km();
                    // otherwise error 103 is raised.
                    case 4:
                        {
                            TextBuffer checksum = new TextBuffer();
                            body.Km();
                            ComputeChecksum(body, checksum);
                            ok = checksum.Rq(decoded.m());
                            if (!ok)
                            {
                                throw new ComponentException(103, hvx.jS(103));
                            }

                            break;
                        }

                    case 5:
                        {
                            if (inBody)
                            {
                                body.Km();
                            }

                            break;
                        }
                }

                end++;
                // end++ steps past the "\n". The loop ends after the END line or once the text is
                // used up.
                ok = end <= text.d() && !(state == 5);
            }
            while (ok);
            // Outside partial mode, a text that never reaches its END line is an error, even if
            // its body was complete.
            ok = state == 5 || partial && state == 0;
            if (!ok)
            {
                throw new ComponentException(101, hvx.jS(101));
            }

            ok = !partial;
            if (!ok)
            {
                text.qH(end);
            }
        }

        /// <summary>
        /// Builds a whole block from the stored fields. A signed message (type 6) first gets its
        /// own BEGIN line, the Hash header and the escaped cleartext. It then continues as a type-5
        /// signature block, whose body is the stored body.
        /// </summary>
        public void q(TextBuffer text)
        {
            TextBuffer checksum = new TextBuffer();
            int type = armorType;
            bool notSigned = !(type == 6);
            if (!notSigned)
            {
                // With signed set, WriteHeader emits only the Hash line, not the name/value
                // headers.
                WriteHeader(type, text, true);
                int end = 0;
                int start = 0;
                do
                {
                    start = end;
                    end = signedText.L("\n", start);
                    end = end < 0 ? signedText.d() : end;
                    TextBuffer line = new TextBuffer();
                    line.I(signedText.qf(start), end - start);
                    // EscapeLine prefixes lines that begin with "-" and appends the line break
                    // that this split removed.
                    EscapeLine(line);
                    text.y(line.m());
                    end++;
                    notSigned = end <= signedText.d();
                }
                while (notSigned);
                // From here on the header, body and END line are written for the signature block.
                type = 5;
            }

            WriteHeader(type, text, false);
            text.Ey(body.u(), body.d());
            // The "=" checksum line must start on its own line, so a break is added only when the
            // body does not already end with '\n'.
            notSigned = text.qT(text.d() - 1) == '\n';
            if (!notSigned)
            {
                text.y(NxO.J);
            }

            text.y("=");
            ComputeChecksum(body, checksum);
            text.y(checksum.m());
            text.y(NxO.J);
            text.y("-----END ");
            text.y(GetArmorLabel(type));
            text.y("-----");
            text.y(NxO.J);
        }

        /// <summary>
        /// Returns the index of the first header whose name equals name exactly, case included.
        /// Returns -1 when there is no match or when hvx.jf(name) is true.
        /// </summary>
        public int y(String name)
        {
            bool valid = !hvx.jf(name);
            if (!valid)
            {
                return -1;
            }

            for (int index = 0; index < w(); index++)
            {
                if (name.Equals(u(index)))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// The listener receives the byte count of each input read, through ReportProgress.
        /// </summary>
        public void a(hDi listener)
        {
            progress = listener;
        }

        SfZ inputStream;

        SfZ outputStream;

        hDi progress;

        /// <summary>
        /// Starts a streaming read. It checks the first byte to choose between armored and
        /// pass-through input, then parses lines up to the first data section. Later reads through
        /// d, UJ, Km and MiB pull decoded data via FillBuffer.
        /// </summary>
        public void p(SfZ stream, bool allowEmpty)
        {
            Reset();
            inputStream = stream;
            // Same seed that ComputeChecksum uses, so the streamed checksum can be compared with
            // the value on the "=" line.
            crc = 11994318;
            byte[] first = new byte[1];
            int count;
            TextBuffer line, decoded;
            int length;
            bool ok;
            try
            {
                count = inputStream.Sg(first, 0, 1);
                // With no input at all, error 141 is raised unless allowEmpty is set. In that case
                // the reader falls into pass-through with nothing buffered.
                ok = allowEmpty || !(count < 1);
                if (!ok)
                {
                    throw new ComponentException(141, hvx.jS(141));
                }

                ReportProgress(count);
                // If hvx.lX rejects the first byte, the input is read as plain bytes. That byte is
                // parked in dataBuffer so the first read still returns it.
                ok = count >= 1 && hvx.lX((byte)(first[0] & 255));
                if (!ok)
                {
                    if (count >= 1)
                    {
                        dataBuffer[dataLength++] = (byte)(first[0] & 255);
                    }

                    armorType = 99;
                    return;
                }
            }
            catch (IOException ex)
            {
                throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
            }

            line = new TextBuffer();
            // The byte already read starts the first line, so ReadLine continues that line instead
            // of losing the byte.
            line.H(first, 1);
            decoded = new TextBuffer();
            do
            {
                length = ReadLine(line);
                ok = length >= 0;
                if (!ok)
                {
                    throw new ComponentException(101, hvx.jS(101));
                }

                ParseLine(line, decoded);
                // ReadLine appends to line, so both buffers are cleared after each parse.
                line.G();
                decoded.G();
                // Stops once the headers are done: state 2 for signed cleartext, 3 for a body, or
                // 4 when a checksum line follows the headers at once.
                ok = state != 2 && state != 3 && !(state == 4);
            }
            while (ok);
        }

        public int UJ(byte[] buffer, int count)
        {
            int read = d(buffer, count, false);
            return read;
        }

        /// <summary>
        /// Returns up to count bytes, or -1 when nothing is left. The first byte comes through Km,
        /// which may refill. The rest is copied in chunks, refilling as each chunk runs out. For
        /// example, count 10 with 3 bytes buffered takes 1 byte plus 2 copied, then refills for 7.
        /// A short count means the input ended. With text set, the read stays in the cleartext
        /// section.
        /// </summary>
        public int d(byte[] buffer, int count, bool text)
        {
            int value = Km(text);
            if (value == -1)
            {
                return value;
            }

            buffer[0] = (byte)value;
            int total = 1;
            count--;
            int chunk = 0;
            while (count > 0)
            {
                if (readOffset >= dataLength)
                {
                    FillBuffer(text);
                    if (dataLength == 0)
                    {
                        return total;
                    }
                }

                chunk = count < dataLength - readOffset ? count : dataLength - readOffset;
                hvx.j(dataBuffer, readOffset, buffer, total, chunk);
                count -= chunk;
                readOffset += chunk;
                total += chunk;
            }

            return total;
        }

        public int MiB()
        {
            int value = Km(false);
            return value;
        }

        /// <summary>
        /// Returns the next byte as 0 to 255, refilling first when the buffer is used up. Returns
        /// -1 when a refill yields nothing.
        /// </summary>
        public int Km(bool text)
        {
            if (readOffset >= dataLength)
            {
                FillBuffer(text);
                if (dataLength == 0)
                {
                    return -1;
                }
            }

            int value = dataBuffer[readOffset++] & 255;
            return value;
        }

        /// <summary>
        /// When writing, holds encoded text shorter than a full line, or an unfinished cleartext
        /// line. When reading, holds decoded bytes that did not fit into dataBuffer.
        /// </summary>
        TextBuffer pending = new TextBuffer();

        /// <summary>
        /// Starts a streaming write with armorType as set by d(int). Counters and the checksum seed
        /// are reset but the headers are kept. A signed message starts in state 2 with only the
        /// Hash header, and any other kind starts in state 3 with the full header.
        /// </summary>
        public void Ku(SfZ stream)
        {
            outputStream = stream;
            pending.G();
            readOffset = 0;
            dataLength = 0;
            linePosition = 0;
            lineLength = 0;
            crc = 11994318;
            if (armorType != 99)
            {
                state = armorType == 6 ? 2 : 3;
                TextBuffer header = new TextBuffer();
                WriteHeader(armorType, header, armorType == 6);
                WriteOutput(header.u(), 0, header.d());
            }
        }

        /// <summary>
        /// Finishes a streaming write. It flushes buffered data, emits the leftover partial line,
        /// then writes the "=" line from the running crc and the END line. A signed message is
        /// closed as a signature block, matching the label FlushBuffers used.
        /// </summary>
        public void MhQ(bool final)
        {
            if (armorType != 99)
            {
                FlushBuffers(false);
                bool empty = pending.d() <= 0;
                if (!empty)
                {
                    pending.y(NxO.J);
                    WriteOutput(pending.u(), 0, pending.d());
                    pending.G();
                }

                TextBuffer footer = new TextBuffer();
                TextBuffer checksum = new TextBuffer();
                footer.y("=");
                // The running crc is used because body bytes are not kept once they are flushed.
                EncodeCrc(crc, checksum);
                footer.y(checksum.m());
                footer.y(NxO.J);
                footer.y("-----END ");
                footer.y(GetArmorLabel(armorType == 6 ? 5 : armorType));
                footer.y("-----");
                footer.y(NxO.J);
                WriteOutput(footer.u(), 0, footer.d());
                state = 5;
            }
        }

        public void Ui(byte[] data, int count)
        {
            V(data, count, false);
        }

        /// <summary>
        /// In pass-through mode bytes go straight to the stream. Otherwise they are copied into
        /// lineBuffer (text) or dataBuffer, flushing whenever the target is full. For example,
        /// 2,000,000 bytes into an empty buffer copy 1572864, flush, then copy the remaining
        /// 427136.
        /// </summary>
        public void V(byte[] data, int count, bool text)
        {
            bool buffered = !(armorType == 99);
            if (!buffered)
            {
                WriteOutput(data, 0, count);
            }
            else
            {
                int position = 0;
                while (count > 0)
                {
                    bool hasRoom = (text ? lineLength : dataLength) < 1572864;
                    if (!hasRoom)
                    {
                        FlushBuffers(text);
                    }

                    int chunk = hvx.lX(count, 1572864 - (text ? lineLength : dataLength));
                    hvx.j(data, position, text ? lineBuffer : dataBuffer, text ? lineLength : dataLength, chunk);
                    if (text)
                    {
                        lineLength += chunk;
                    }
                    else
                    {
                        dataLength += chunk;
                    }

                    position += chunk;
                    count -= chunk;
                }
            }
        }

        public void MhM(int value)
        {
            d(value, false);
        }

        /// <summary>
        /// Single-byte form of V: it flushes first when the chosen buffer is full.
        /// </summary>
        public void d(int value, bool text)
        {
            bool buffered = !(armorType == 99);
            if (!buffered)
            {
                WriteOutputByte(value);
            }
            else
            {
                bool hasRoom = (text ? lineLength : dataLength) < 1572864;
                if (!hasRoom)
                {
                    FlushBuffers(text);
                }

                if (text)
                {
                    lineBuffer[lineLength++] = (byte)value;
                }
                else
                {
                    dataBuffer[dataLength++] = (byte)value;
                }
            }
        }

        /// <summary>
        /// Flushes only a full dataBuffer before calling outputStream.TO; an IOException becomes
        /// error 116.
        /// </summary>
        public void MiZ()
        {
            bool hasRoom = dataLength < 1572864;
            if (!hasRoom)
            {
                FlushBuffers(false);
            }

            try
            {
                outputStream.TO();
            }
            catch (IOException ex)
            {
                TextBuffer message = new TextBuffer();
                message.p("An I/O exception has occurred: ");
                message.y(ComponentException.F(ex));
                throw new ComponentException(ex, 116, message.m());
            }
        }

        /// <summary>
        /// Also sets crc to 0; p and Ku later reseed it before any checksum is built.
        /// </summary>
        private void Reset()
        {
            headerNames.o();
            headerValues.o();
            body.G();
            hashAlgorithms.G();
            signedText.G();
            armorType = 0;
            state = 0;
            maxLineLength = 64;
            firstTextLine = true;
            wrapHeaders = true;
            pending.G();
            readOffset = 0;
            dataLength = 0;
            linePosition = 0;
            lineLength = 0;
            crc = 0;
        }

        /// <summary>
        /// Refills dataBuffer from the start. Pass-through input reads up to 101 bytes directly.
        /// Armored input first drains pending, then parses lines until the buffer is full or the
        /// block ends. Lines past the buffer's end are split into pending, and any "=" checksum is
        /// verified once reached.
        /// </summary>
        private void FillBuffer(bool text)
        {
            readOffset = 0;
            dataLength = 0;
            bool armored = !(armorType == 99);
            if (!armored)
            {
                try
                {
                    dataLength = inputStream.Sg(dataBuffer, 0, 101);
                    if (dataLength < 0)
                    {
                        dataLength = 0;
                    }

                    ReportProgress(dataLength);
                }
                catch (IOException ex)
                {
                    throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
                }
            }
            else
            {
                if (inputStream == null)
                {
                    throw new ComponentException(101, hvx.jS(101));
                }

                // Leftover bytes from an earlier overflow come first, so the output order matches
                // the input order.
                if (pending.d() >= 1572864)
                {
                    hvx.j(pending.u(), 0, dataBuffer, dataLength, 1572864);
                    dataLength += 1572864;
                    pending.qH(dataLength);
                }
                else if (pending.d() > 0)
                {
                    hvx.j(pending.u(), 0, dataBuffer, dataLength, pending.d());
                    dataLength += pending.d();
                    pending.G();
                }

                TextBuffer line = new TextBuffer();
                TextBuffer decoded = new TextBuffer();
                TextBuffer checksum = new TextBuffer();
                while (state != 5 && dataLength < 1572864)
                {
                    // Stops when the section changes: a text read serves only state 2 and a binary
                    // read only state 3. This keeps a text read from running into the signature
                    // body, and a binary read from taking cleartext.
                    if ((state == 3 || state == 2) && state != (text ? 2 : 3))
                    {
                        break;
                    }

                    line.G();
                    decoded.G();
                    int length = ReadLine(line);
                    // Running out of input before the END line raises error 101.
                    if (length < 0)
                    {
                        if (state != 5)
                        {
                            throw new ComponentException(101, hvx.jS(101));
                        }

                        break;
                    }

                    ParseLine(line, decoded);
                    if (state == 3 || state == 2)
                    {
                        // Example: with dataLength 1572800 and a decoded line of 100 bytes, room
                        // is 64. Those 64 bytes fill the buffer and the other 36 wait in pending
                        // for the next refill.
                        int room = 1572864 - dataLength;
                        if (decoded.d() > room)
                        {
                            pending.H(decoded.qd(room), decoded.d() - room);
                        }
                        else
                        {
                            room = decoded.d();
                        }

                        hvx.j(decoded.u(), 0, dataBuffer, dataLength, room);
                        dataLength += room;
                    }
                    else if (state == 4)
                    {
                        checksum.Rz(decoded);
                    }
                }

                // Only binary data goes through Km and the checksum. The checksum covers the bytes
                // left after Km across every refill since p seeded crc, and the result replaces
                // the buffer contents.
                if (!text && dataLength > 0)
                {
                    TextBuffer data = new TextBuffer();
                    data.H(dataBuffer, dataLength);
                    data.Km();
                    crc = UpdateCrc(data, crc);
                    hvx.j(data.u(), 0, dataBuffer, 0, data.d());
                    dataLength = data.d();
                }

                // Checked only after the loop, so the bytes from this refill are already part of
                // crc when it is compared with the "=" line.
                if (checksum.d() > 0)
                {
                    TextBuffer expected = new TextBuffer();
                    EncodeCrc(crc, expected);
                    if (!checksum.Rq(expected.m()))
                    {
                        throw new ComponentException(103, hvx.jS(103));
                    }
                }
            }
        }

        /// <summary>
        /// Appends raw bytes to line up to and including the next byte 10, refilling lineBuffer
        /// from the stream with up to its full size when it runs dry. Returns the line's length
        /// after hvx.jy, the length of an unterminated last line at end of input, or -1 when no
        /// bytes remain.
        /// </summary>
        private int ReadLine(TextBuffer line)
        {
            int length = -1;
            while (true)
            {
                while (linePosition < lineLength)
                {
                    line.z(lineBuffer[linePosition]);
                    if (lineBuffer[linePosition] == 10)
                    {
                        break;
                    }

                    linePosition++;
                }

                // Only a line that ended on byte 10 passes through hvx.jy; a final unterminated
                // line is returned as read.
                if (linePosition < lineLength)
                {
                    linePosition++;
                    hvx.jy(line);
                    length = line.d();
                    break;
                }

                linePosition = 0;
                lineLength = 1572864;
                try
                {
                    lineLength = inputStream.Sg(lineBuffer, 0, lineLength);
                    ReportProgress(lineLength);
                }
                catch (IOException ex)
                {
                    throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
                }

                // A read of zero or fewer bytes means end of input and leaves lineLength at that
                // value.
                if (lineLength <= 0)
                {
                    if (line.d() > 0)
                    {
                        length = line.d();
                    }

                    break;
                }
            }

            return length;
        }

        /// <summary>
        /// The state machine behind every decoding path. Each call takes one line, may move state
        /// on, and puts cleartext, body bytes or the four checksum characters into decoded for the
        /// caller to route.
        /// </summary>
        private void ParseLine(TextBuffer line, TextBuffer decoded)
        {
            int separator;
            TextBuffer name, value;
            int index;
            TextBuffer combined;
            // Every state except 2 passes the line through line.E() first; cleartext lines are
            // kept as received.
            bool ok = state == 2;
            if (!ok)
            {
                line.E();
            }

            switch (state)
            {
                // Blank lines before BEGIN are skipped, and any other line that is not a BEGIN
                // line raises error 101.
                case 0:
                    {
                        ok = line.d() <= 0;
                        if (!ok)
                        {
                            ok = line.RH("-----BEGIN ");
                            if (!ok)
                            {
                                throw new ComponentException(101, hvx.jS(101));
                            }

                            line.Ry(hvx.jj("-----BEGIN "));
                            armorType = 0;
                            // Labels are tried in type order, 0 to 6, and the first that line.RH
                            // accepts wins. An unknown label raises error 102.
                            while (armorType < 7)
                            {
                                if (line.RH(GetArmorLabel(armorType)))
                                {
                                    // Types 3 and 4 share one label: a "/" found after the first
                                    // position of the rest of the line selects 3, otherwise 4.
                                    if (armorType == 3 || armorType == 4)
                                    {
                                        armorType = line.Rw("/") > 0 ? 3 : 4;
                                    }

                                    break;
                                }

                                armorType++;
                            }

                            ok = armorType < 7;
                            if (!ok)
                            {
                                throw new ComponentException(102, hvx.jS(102));
                            }

                            state = 1;
                        }

                        break;
                    }

                case 1:
                    {
                        // A blank line ends the headers: cleartext follows for a signed message
                        // (state 2), a body for anything else (state 3).
                        ok = line.d() > 0;
                        if (!ok)
                        {
                            state = armorType == 6 ? 2 : 3;
                        }
                        else
                        {
                            separator = line.Rw(": ");
                            ok = separator >= 0;
                            if (!ok)
                            {
                                throw new ComponentException(101, hvx.jS(101));
                            }

                            name = new TextBuffer();
                            value = new TextBuffer();
                            name.I(line.m(), separator);
                            value.p(line.qf(separator + 2));
                            // A signed message allows only Hash headers (error 104 otherwise), and
                            // their values are joined with commas in hashAlgorithms.
                            ok = !(armorType == 6);
                            if (!ok)
                            {
                                ok = name.Rq("Hash");
                                if (!ok)
                                {
                                    throw new ComponentException(104, hvx.jS(104));
                                }

                                ok = hashAlgorithms.d() <= 0;
                                if (!ok)
                                {
                                    hashAlgorithms.y(",");
                                }

                                hashAlgorithms.y(value.m());
                            }
                            else
                            {
                                // A repeated name appends its value to the stored one with nothing
                                // between. For example, "Comment: ab" then "Comment: cd" store
                                // "abcd" under one index.
                                index = y(name.m());
                                ok = index < 0;
                                if (!ok)
                                {
                                    combined = new TextBuffer();
                                    combined.p(G(index));
                                    combined.y(value.m());
                                    value.p(combined.m());
                                }
                                else
                                {
                                    index = w();
                                    m(index + 1);
                                }

                                I(index, name.m());
                                F(index, value.m());
                            }
                        }

                        break;
                    }

                case 2:
                    {
                        ok = armorType == 6;
                        if (!ok)
                        {
                            throw new ComponentException(101, hvx.jS(101));
                        }

                        // A BEGIN line inside cleartext must open a signature block (error 104
                        // otherwise). It switches to type 5 and back to header parsing, so the
                        // signature's headers, body and checksum go through states 1 to 4 like any
                        // block.
                        ok = !line.RH("-----BEGIN ");
                        if (!ok)
                        {
                            line.Ry(hvx.jj("-----BEGIN "));
                            ok = line.RH(GetArmorLabel(5));
                            if (!ok)
                            {
                                throw new ComponentException(104, hvx.jS(104));
                            }

                            armorType = 5;
                            state = 1;
                        }
                        else
                        {
                            // Removes the "- " escape that EscapeLine adds to lines beginning with
                            // "-".
                            ok = !line.RH("- ");
                            if (!ok)
                            {
                                line.Ry(hvx.jj("- "));
                            }

                            ok = !firstTextLine;
                            if (!ok)
                            {
                                firstTextLine = false;
                            }
                            else
                            {
                                decoded.y(NxO.J);
                            }

                            decoded.E(line.u(), line.d());
                        }

                        break;
                    }

                case 3:
                    {
                        // A line that is "=" plus four characters is taken as the checksum and
                        // ends the body. An END line ends the body with no checksum. Any other
                        // line, including one starting with "=", is body data.
                        ok = !line.RH("=") || !(line.d() == 5);
                        if (!ok)
                        {
                            decoded.E(line.qd(1), 4);
                            state = 4;
                        }
                        else if (line.RH("-----END "))
                        {
                            state = 4;
                            // Falls into case 4 with the same line, so the END label is checked at
                            // once and state reaches 5.
                            goto case 4;
                        }
                        else
                        {
                            decoded.E(line.u(), line.d());
                        }

                        break;
                    }

                case 4:
                    {
                        // After the checksum, blank lines are skipped until the END line, whose
                        // label must match armorType or error 101 is raised.
                        ok = line.d() <= 0;
                        if (!ok)
                        {
                            ok = line.RH("-----END ");
                            if (!ok)
                            {
                                throw new ComponentException(101, hvx.jS(101));
                            }

                            line.Ry(hvx.jj("-----END "));
                            ok = line.RH(GetArmorLabel(armorType));
                            if (!ok)
                            {
                                throw new ComponentException(101, hvx.jS(101));
                            }

                            state = 5;
                            // For a signed message case 2 changed armorType to 5, so END must name
                            // the signature. Once cleartext has been seen, armorType goes back to
                            // 6 and callers see a signed message.
                            ok = firstTextLine;
                            if (!ok)
                            {
                                armorType = 6;
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the BEGIN line and then either the Hash line (signed) or every name/value header,
        /// finishing with an empty line. ParseLine state 1 needs that empty line to end the
        /// headers.
        /// </summary>
        private void WriteHeader(int type, TextBuffer text, bool signed)
        {
            text.y("-----BEGIN ");
            text.y(GetArmorLabel(type));
            text.y("-----");
            text.y(NxO.J);
            int index;
            TextBuffer name, value;
            bool ok = !signed;
            if (!ok)
            {
                ok = hashAlgorithms.d() <= 0;
                if (!ok)
                {
                    text.y("Hash");
                    text.y(": ");
                    text.y(hashAlgorithms.m());
                    ok = text.qT(text.d() - 1) == '\n';
                    if (!ok)
                    {
                        text.y(NxO.J);
                    }
                }
            }
            else
            {
                for (index = 0; index < w(); index++)
                {
                    name = new TextBuffer();
                    value = new TextBuffer();
                    name.p(u(index));
                    value.p(G(index));
                    // With wrapping on, each pass writes the name, ": " and as much of the value
                    // as fits in maxLineLength, then drops that part. The remainder goes out in
                    // the final line below, so each piece repeats the header name.
                    while (wrapHeaders && value.d() + name.d() + hvx.jj(": ") > maxLineLength)
                    {
                        text.y(name.m());
                        text.y(": ");
                        text.y(value.m(), maxLineLength - name.d() - hvx.jj(": "));
                        ok = text.qT(text.d() - 1) == '\n';
                        if (!ok)
                        {
                            text.y(NxO.J);
                        }

                        value.Ry(maxLineLength - name.d() - hvx.jj(": "));
                    }

                    text.y(name.m());
                    text.y(": ");
                    text.y(value.m());
                    ok = text.qT(text.d() - 1) == '\n';
                    if (!ok)
                    {
                        text.y(NxO.J);
                    }
                }
            }

            text.y(NxO.J);
        }

        /// <summary>
        /// Any IOException is rethrown as error 116 with the original as inner exception.
        /// </summary>
        private void WriteOutput(byte[] data, int offset, int count)
        {
            try
            {
                outputStream.SU(data, offset, count);
            }
            catch (IOException ex)
            {
                TextBuffer message = new TextBuffer();
                message.p("An I/O exception has occurred: ");
                message.y(ComponentException.F(ex));
                throw new ComponentException(ex, 116, message.m());
            }
        }

        private void WriteOutputByte(int value)
        {
            try
            {
                outputStream.BQ(value);
            }
            catch (IOException ex)
            {
                TextBuffer message = new TextBuffer();
                message.p("An I/O exception has occurred: ");
                message.y(ComponentException.F(ex));
                throw new ComponentException(ex, 116, message.m());
            }
        }

        /// <summary>
        /// Writes out what V and d buffered. Complete cleartext lines are escaped and written. The
        /// first binary flush of a signed message then writes the signature block's header. Finally
        /// the data bytes are added to crc and to the encoded text in pending, and every full
        /// maxLineLength line is written.
        /// </summary>
        private void FlushBuffers(bool text)
        {
            TextBuffer line;
            int position;
            TextBuffer header;
            int remaining;
            byte[] encoded;
            if (lineLength > 0)
            {
                line = new TextBuffer();
                // A cleartext line left unfinished by the previous flush is continued rather than
                // written in two pieces.
                line.Rz(pending);
                pending.G();
                for (position = 0; position < lineLength; position++)
                {
                    line.z(lineBuffer[position]);
                    if (lineBuffer[position] == 10)
                    {
                        EscapeLine(line);
                        WriteOutput(line.u(), 0, line.d());
                        line.G();
                    }
                }

                lineLength = 0;
                // An unfinished last line is kept when more text may follow (text set); otherwise
                // it is escaped and written now.
                if (line.d() > 0)
                {
                    if (text)
                    {
                        pending.Rz(line);
                    }
                    else
                    {
                        EscapeLine(line);
                        WriteOutput(line.u(), 0, line.d());
                    }
                }
                else if (!text)
                {
                    // With no unfinished line left, a binary flush writes the two bytes of NxO.R.
                    WriteOutput(NxO.R, 0, 2);
                }
            }

            // The first binary flush in state 2 ends the cleartext and opens the type-5 block, so
            // all cleartext must be written before any binary data.
            if (!text && state == 2)
            {
                header = new TextBuffer();
                WriteHeader(5, header, false);
                WriteOutput(header.u(), 0, header.d());
                state = 3;
            }

            if (dataLength > 0)
            {
                // crc covers the raw bytes before conversion, which matches the streaming check in
                // FillBuffer.
                crc = UpdateCrc(dataBuffer, dataLength, crc);
                pending.q(hBA.j(dataBuffer, 0, dataLength, false));
                dataLength = 0;
                position = 0;
                remaining = pending.d();
                encoded = pending.u();
                // Example: with 150 characters in pending and maxLineLength 64, two lines of 64
                // are written, each followed by NxO.R. The last 22 stay in pending for the next
                // flush or MhQ.
                while (remaining >= maxLineLength)
                {
                    WriteOutput(encoded, position, maxLineLength);
                    WriteOutput(NxO.R, 0, 2);
                    position += maxLineLength;
                    remaining -= maxLineLength;
                }

                pending.qH(position);
            }
        }

        /// <summary>
        /// Lines beginning with "-" get a "- " prefix so cleartext cannot pass for a BEGIN or END
        /// line; ParseLine case 2 removes it. Every line gets a trailing NxO.J.
        /// </summary>
        private void EscapeLine(TextBuffer line)
        {
            hvx.jy(line);
            bool plain = !line.RH("-");
            if (!plain)
            {
                TextBuffer escaped = new TextBuffer();
                escaped.p("- ");
                escaped.y(line.m());
                line.p(escaped.m());
            }

            line.y(NxO.J);
        }

        private void ReportProgress(long count)
        {
            bool none = progress == null;
            if (!none)
            {
                progress.MhP(count);
            }
        }

        /// <summary>
        /// Types 3 and 4 give the same label, and any other value outside 0 to 6 gives an empty
        /// string.
        /// </summary>
        private static String GetArmorLabel(int type)
        {
            String label;
            switch (type)
            {
                case 0:
                    {
                        label = "PGP MESSAGE";
                        break;
                    }

                case 1:
                    {
                        label = "PGP PUBLIC KEY BLOCK";
                        break;
                    }

                case 2:
                    {
                        label = "PGP PRIVATE KEY BLOCK";
                        break;
                    }

                case 3:
                case 4:
                    {
                        label = "PGP MESSAGE, PART ";
                        break;
                    }

                case 5:
                    {
                        label = "PGP SIGNATURE";
                        break;
                    }

                case 6:
                    {
                        label = "PGP SIGNED MESSAGE";
                        break;
                    }

                default:
                    {
                        label = "";
                        break;
                    }
            }

            return label;
        }

        private static int UpdateCrc(TextBuffer data, int crc)
        {
            int result = UpdateCrc(data.u(), data.d(), crc);
            return result;
        }

        /// <summary>
        /// Table-driven update: each byte is XORed with bits 16 to 23 of the running value to pick
        /// an hvx.jsv entry, which is XORed into the value shifted left by 8. Bits above 24 are
        /// dropped later by EncodeCrc.
        /// </summary>
        private static int UpdateCrc(byte[] data, int length, int crc)
        {
            int result = crc;
            int index = 0;
            while (index < length)
            {
                result = (result << 8) ^ hvx.jsv[((result >> 16) ^ data[index++]) & 255];
            }

            return result;
        }

        private static void EncodeCrc(int crc, TextBuffer text)
        {
            // Only the low 24 bits are encoded, so the high bits that UpdateCrc shifts up never
            // reach the checksum text.
            crc &= 16777215;
            TextBuffer encoded = new TextBuffer();
            hvx.q(encoded, crc, 3);
            text.G();
            text.Ey(encoded.u(), 3);
        }

        private static void ComputeChecksum(TextBuffer data, TextBuffer text)
        {
            // Whole-buffer checksum using the same seed as the streaming paths, so q(TextBuffer,
            // bool) and q(TextBuffer) compute values the streaming paths can match.
            EncodeCrc(UpdateCrc(data, 11994318), text);
        }
    }
}
