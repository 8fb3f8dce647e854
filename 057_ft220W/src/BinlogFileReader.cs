using ft220W;
using System;
using System.IO;
namespace ft220W
{
    /// <summary>
    /// Reads a binary replication log from a file through an 8 MiB buffer and returns one event per
    /// call to B. Positions are tracked twice: position indexes the buffer and moves back to zero
    /// on refill, while offset counts bytes from the start of the file and is compared against each
    /// event's next-event position.
    /// </summary>
    internal class BinlogFileReader
    {
        private dEC stream;
        private bool endOfStream;
        private int lastIndex;
        private int position;
        private int offset;
        private int startOffset;
        private int state;
        private int timestamp;
        private int eventType;
        private int serverId;
        private int eventSize;
        private FormatDescriptionEvent formatDescription;
        private TableMapEvent tableMap;
        private RowsEvent rowsEvent;
        private bool deferRows;
        private int nextPosition;
        private int flags;
        internal bool aih = true;
        /// <summary>
        /// Opens the file and fills the buffer once. The second argument is a starting offset that
        /// is applied when the format description event is read. Throws if the file is missing or
        /// empty.
        /// </summary>
        public void A(string c, int e)
        {
            dQE g = new dQE(c);
            if (!g.m() || !g.D())
            {
                throw new Exception("File not found, path: " + c);
            }
            stream = new dEC(g);
            // A short first read means the whole file already fits in the buffer, so later refills
            // do nothing.
            int read = stream.R(buffer, 0, buffer.Length);
            if (read < buffer.Length)
            {
                endOfStream = true;
            }
            if (read > 0)
            {
                // lastIndex is the index of the last valid byte, not a count, so availability
                // checks use lastIndex - position + 1.
                lastIndex = read - 1;
            }
            else
            {
                throw new Exception("This file is empty, path: " + c);
            }
            // offset starts at zero, so the 4 magic bytes count toward it just as they count
            // toward the file positions stored in event headers.
            offset = 0;
            startOffset = e;
        }
        /// <summary>
        /// Called only between events. It compacts the buffer only once fewer than 8192 bytes
        /// remain ahead of position.
        /// </summary>
        private void RefillBuffer()
        {
            if (endOfStream)
            {
                return;
            }
            // This measures from position to the buffer's physical end, not to lastIndex. The two
            // are the same only while the buffer is full.
            int remaining = buffer.Length - position;
            if (remaining < 8192)
            {
                // Moves the unread tail to the front so the rest of the buffer can take new data.
                // For example, with 5000 bytes left, those 5000 bytes move to index 0 and up to
                // 8383608 more are read after them.
                Tza.W(buffer, position, buffer, 0, remaining);
                lastIndex = remaining - 1;
                position = 0;
                int free = buffer.Length - remaining;
                int read = stream.R(buffer, remaining, free);
                if (read < free)
                {
                    endOfStream = true;
                }
                if (read > 0)
                {
                    lastIndex += read;
                }
            }
        }
        /// <summary>
        /// When set, rows events are returned without their rows. The caller must then call fj to
        /// decode them or fW to skip them before calling B again.
        /// </summary>
        public void C(bool c)
        {
            deferRows = c;
        }
        public int j()
        {
            return nextPosition;
        }
        public TableMapEvent W()
        {
            return tableMap;
        }
        public void i()
        {
            if (stream != null)
            {
                stream.eJ();
            }
        }
        /// <summary>
        /// Only checks bytes already in the buffer. An event that runs past the loaded data throws
        /// here instead of triggering a refill.
        /// </summary>
        private void EnsureAvailable(int count)
        {
            if (lastIndex - position + 1 < count)
            {
                throw new ENT((string)null, "Insufficient incoming buffer to read.");
            }
        }
        private void SkipByte()
        {
            this.Skip(1);
        }
        /// <summary>
        /// The finally block advances the cursor after the return value has been read, so each
        /// reader consumes exactly its width even though it returns from inside the try.
        /// </summary>
        private int ReadInt32()
        {
            EnsureAvailable(4);
            try
            {
                return ft220W.k.Y(buffer, position);
            }
            finally
            {
                position += 4;
                offset += 4;
            }
        }
        private int ReadByte()
        {
            EnsureAvailable(1);
            try
            {
                return ft220W.k.c(buffer, position);
            }
            finally
            {
                position++;
                offset++;
            }
        }
        private int ReadUInt16()
        {
            EnsureAvailable(2);
            try
            {
                return ft220W.k.w(buffer, position);
            }
            finally
            {
                position += 2;
                offset += 2;
            }
        }
        /// <summary>
        /// Little-endian 3-byte unsigned value. For example, bytes 01 02 03 give 0x030201.
        /// </summary>
        private int ReadInt24()
        {
            EnsureAvailable(3);
            try
            {
                return buffer[position + 2] << 16 | buffer[position + 1] << 8 | buffer[position];
            }
            finally
            {
                position += 3;
                offset += 3;
            }
        }
        private long ReadInt64()
        {
            EnsureAvailable(8);
            try
            {
                return ft220W.k.S(buffer, position);
            }
            finally
            {
                // Advances without a check, because EnsureAvailable(8) has already run.
                Advance(8, false);
            }
        }
        /// <summary>
        /// Packed decimal storage: each full group of 9 digits takes 4 bytes, and the leftover
        /// digits take 1 to 4 bytes. For example, 20 digits give 2*4 + 1 = 9 bytes.
        /// </summary>
        private int GetDecimalBytes(int digits)
        {
            int full = digits / 9 * 4;
            int remainder = digits % 9;
            int extra = 0;
            switch (remainder)
            {
                case 1:
                case 2:
                    extra = 1;
                    break;
                case 3:
                case 4:
                    extra = 2;
                    break;
                case 5:
                case 6:
                    extra = 3;
                    break;
                case 7:
                case 8:
                    extra = 4;
                    break;
            }
            return full + extra;
        }
        /// <summary>
        /// Returns whether anything was written. A zero without padding writes nothing, which lets
        /// leading zero groups of an integer part be suppressed.
        /// </summary>
        private bool AppendDigits(dEB text, int width, int value, bool pad)
        {
            if (value == 0 && !pad)
            {
                return false;
            }
            string digits = oCm.AU(value);
            if (pad)
            {
                int length = digits.Length;
                if (width > length)
                {
                    for (int i = 0; i < width - length; i++)
                    {
                        text.lT("0");
                    }
                }
            }
            text.lT(digits);
            return true;
        }
        /// <summary>
        /// Writes the integer part with its leftover digits first, followed by full groups. The
        /// fraction part is written in the opposite order: full groups first, then the leftover
        /// digits. Returns the number of characters added.
        /// </summary>
        private int AppendDecimalPart(dEB text, byte[] bytes, int digits, bool integerPart)
        {
            // text may already hold a minus sign, so the count is taken relative to the starting
            // length.
            int start = text.i();
            if (bytes == null || bytes.Length == 0)
            {
                return 0;
            }
            int groups = digits / 9;
            int remainder = digits % 9;
            int leadingSize = 0;
            int index = 0;
            if (!integerPart)
            {
                for (int i = 0; i < groups; i++)
                {
                    int value = ft220W.k.B(bytes, i * 4);
                    this.AppendDigits(text, 9, value, true);
                    index += 4;
                }
            }
            if (remainder > 0)
            {
                int partial = 0;
                switch (remainder)
                {
                    case 1:
                    case 2:
                        leadingSize = 1;
                        partial = ft220W.k.c(bytes, index);
                        break;
                    case 3:
                    case 4:
                        leadingSize = 2;
                        partial = ft220W.k.a(bytes, index);
                        break;
                    case 5:
                    case 6:
                        leadingSize = 3;
                        partial = ft220W.k.h(bytes, index);
                        break;
                    case 7:
                    case 8:
                        leadingSize = 4;
                        partial = ft220W.k.B(bytes, index);
                        break;
                }
                this.AppendDigits(text, remainder, partial, !integerPart);
            }
            if (integerPart)
            {
                // A minus sign already in text counts as started, so zero groups after it are
                // padded rather than dropped.
                bool started = text.i() > 0;
                for (int i = 0; i < groups; i++)
                {
                    int value = ft220W.k.B(bytes, leadingSize + i * 4);
                    started = this.AppendDigits(text, 9, value, started);
                }
            }
            return text.i() - start;
        }
        /// <summary>
        /// The sign is stored in the top bit of the first byte, with the bit set for non-negative
        /// values. Negative values store every byte inverted, so they are flipped back before the
        /// digits are decoded.
        /// </summary>
        private decimal ReadDecimal(int precision, int scale)
        {
            int integerBytes = GetDecimalBytes(precision - scale);
            int fractionBytes = GetDecimalBytes(scale);
            EnsureAvailable(integerBytes + fractionBytes);
            try
            {
                bool negative = false;
                byte[] integerPart = new byte[integerBytes];
                Tza.W(buffer, position, integerPart, 0, integerBytes);
                byte[] fractionPart = new byte[fractionBytes];
                Tza.W(buffer, position + integerBytes, fractionPart, 0, fractionBytes);
                dEB text;
                int digits;
                if ((integerPart[0] & 128) == 0)
                {
                    negative = true;
                    for (int i = 0; i < integerPart.Length; i++)
                    {
                        // Inverting both parts restores the magnitude. The sign bit is then
                        // cleared below for both signs.
                        integerPart[i] = (byte)~integerPart[i];
                    }
                    for (int i = 0; i < fractionPart.Length; i++)
                    {
                        fractionPart[i] = (byte)~fractionPart[i];
                    }
                }
                integerPart[0] = (byte)(integerPart[0] & 127);
                text = new dEB(negative ? "-" : "");
                digits = AppendDecimalPart(text, integerPart, precision - scale, true);
                if (digits == 0)
                {
                    text.lT("0");
                }
                else
                {
                    // System.Decimal holds at most 29 integer digits up to
                    // 79228162514264337593543950335. A 29-digit string of equal length can be
                    // compared lexically against that limit.
                    if (digits > 28)
                    {
                        bool outOfRange = false;
                        if (digits == 29)
                        {
                            // The leading minus sign is stripped so that only the digits are
                            // compared.
                            if ((negative ? text.ToString().Substring(1) : text.ToString()).CompareTo("79228162514264337593543950335") > 0)
                            {
                                outOfRange = true;
                            }
                        }
                        else
                        {
                            outOfRange = true;
                        }
                        if (outOfRange)
                        {
                            throw new Exception("The Decimal value is out of range, value: " + text.ToString());
                        }
                    }
                }
                if (scale > 0)
                {
                    text.lT(".");
                    AppendDecimalPart(text, fractionPart, scale, false);
                }
                return Convert.ToDecimal(text.ToString());
            }
            finally
            {
                // The whole packed width is consumed even when the conversion throws.
                Advance(integerBytes + fractionBytes, false);
            }
        }
        private string ReadString(int length)
        {
            EnsureAvailable(length);
            try
            {
                return oCm.R(buffer, position, length, "utf-8");
            }
            finally
            {
                position += length;
                offset += length;
            }
        }
        private string ReadLengthEncodedString()
        {
            // With skipZeros, any zero bytes that follow a one-byte length are skipped before the
            // string is read.
            long length = ReadLengthEncodedInteger(true);
            return ReadString((int)length);
        }
        private long ReadLengthEncodedInteger()
        {
            return ReadLengthEncodedInteger(false);
        }
        /// <summary>
        /// Length prefix: a first byte below 251 is the value itself, 252, 253 and 254 are followed
        /// by 2, 3 and 8 value bytes, and any other byte throws.
        /// </summary>
        private long ReadLengthEncodedInteger(bool skipZeros)
        {
            int first = this.ReadByte();
            if (first < 251)
            {
                if (skipZeros)
                {
                    // Reads the buffer directly with no bounds check. This stops at the first
                    // nonzero byte.
                    while (buffer[position] == 0)
                    {
                        this.Skip(1);
                    }
                }
                return first;
            }
            if (first == 252)
            {
                return this.ReadUInt16();
            }
            if (first == 253)
            {
                return ReadInt24();
            }
            if (first == 254)
            {
                return ReadInt64();
            }
            throw new Exception("Invalid length-encoded integer");
        }
        private string ReadShortString()
        {
            int length = this.ReadByte();
            return ReadString(length);
        }
        private byte[] ReadBytes(int count)
        {
            if (count == 0)
            {
                return new byte[0];
            }
            EnsureAvailable(count);
            try
            {
                byte[] result = new byte[count];
                Tza.W(buffer, position, result, 0, count);
                return result;
            }
            finally
            {
                position += count;
                offset += count;
            }
        }
        /// <summary>
        /// Checked skip. A negative count only moves the cursor backwards.
        /// </summary>
        private void Skip(int count)
        {
            Advance(count, true);
        }
        private void Advance(int count, bool check)
        {
            if (check)
            {
                EnsureAvailable(count);
            }
            position += count;
            offset += count;
        }
        /// <summary>
        /// State machine: 0 is start, 1 checks the magic bytes, 2 reads the first event header, 3
        /// reads a later header, 4 reads the event body, and -1 is finished. Each step recurses
        /// until an event is produced, and null means there are no more events.
        /// </summary>
        public BinlogEvent B()
        {
            int currentState = state;
            switch (currentState)
            {
                case 0:
                    state = 1;
                    return B();
                case 1:
                    byte[] header = ReadBytes(4);
                    for (int i = 0; i < Magic.Length; i++)
                    {
                        if (header[i] != Magic[i])
                        {
                            throw new Exception("This is not a Binlog file.");
                        }
                    }
                    state = 2;
                    return B();
                case 2:
                    timestamp = ReadInt32();
                    eventType = this.ReadByte();
                    serverId = ReadInt32();
                    eventSize = ReadInt32();
                    // The kind and size of the first event decide the log version: a start event
                    // of 69 bytes is version 1, one of 75 bytes is version 3, and a format
                    // description event is version 4. Anything else throws.
                    if (eventType == 1)
                    {
                        if (eventSize == 69)
                        {
                            binlogVersion = 1;
                        }
                        else
                        {
                            if (eventSize == 75)
                            {
                                binlogVersion = 3;
                            }
                            else
                            {
                                throw new Exception("Invalid event size " + eventSize);
                            }
                        }
                    }
                    else
                    {
                        if (eventType == 15)
                        {
                            binlogVersion = 4;
                        }
                        else
                        {
                            throw new Exception("Unexpected first event " + eventType);
                        }
                    }
                    // From version 2 on, the header adds a 4-byte next-event position and 2 flag
                    // bytes, making 19 bytes in total instead of 13.
                    if (binlogVersion > 1)
                    {
                        nextPosition = ReadInt32();
                        flags = this.ReadUInt16();
                    }
                    state = 4;
                    return B();
                case 3:
                    timestamp = ReadInt32();
                    eventType = this.ReadByte();
                    serverId = ReadInt32();
                    eventSize = ReadInt32();
                    if (binlogVersion > 1)
                    {
                        nextPosition = ReadInt32();
                        flags = this.ReadUInt16();
                    }
                    state = 4;
                    return B();
                case 4:
                    BinlogEvent result = null;
                    if (eventType == 1)
                    {
                        result = ReadStartEvent();
                    }
                    else
                    {
                        if (eventType == 2)
                        {
                            result = ReadQueryEvent();
                        }
                        else
                        {
                            if (eventType == 3)
                            {
                                result = SkipEvent();
                            }
                            else
                            {
                                if (eventType == 4)
                                {
                                    result = ReadRotateEvent();
                                }
                                else
                                {
                                    if (eventType == 5)
                                    {
                                        result = SkipEvent();
                                    }
                                    else
                                    {
                                        if (eventType == 6)
                                        {
                                            result = SkipEvent();
                                        }
                                        else
                                        {
                                            if (eventType == 7)
                                            {
                                                result = SkipEvent();
                                            }
                                            else
                                            {
                                                if (eventType == 8)
                                                {
                                                    result = SkipEvent();
                                                }
                                                else
                                                {
                                                    if (eventType == 9)
                                                    {
                                                        result = SkipEvent();
                                                    }
                                                    else
                                                    {
                                                        if (eventType == 10)
                                                        {
                                                            result = SkipEvent();
                                                        }
                                                        else
                                                        {
                                                            if (eventType == 11)
                                                            {
                                                                result = SkipEvent();
                                                            }
                                                            else
                                                            {
                                                                if (eventType == 12)
                                                                {
                                                                    result = SkipEvent();
                                                                }
                                                                else
                                                                {
                                                                    if (eventType == 13)
                                                                    {
                                                                        result = SkipEvent();
                                                                    }
                                                                    else
                                                                    {
                                                                        if (eventType == 14)
                                                                        {
                                                                            result = SkipEvent();
                                                                        }
                                                                        else
                                                                        {
                                                                            if (eventType == 15)
                                                                            {
                                                                                result = ReadFormatDescriptionEvent();
                                                                                formatDescription = (FormatDescriptionEvent)result;
                                                                                // The start offset replaces the logical file offset
                                                                                // only after the format description event has been
                                                                                // read. Later skips and remaining-byte counts are
                                                                                // measured against it.
                                                                                if (startOffset > 4)
                                                                                {
                                                                                    offset = startOffset;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                if (eventType == 16)
                                                                                {
                                                                                    result = SkipEvent();
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (eventType == 17)
                                                                                    {
                                                                                        result = SkipEvent();
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (eventType == 18)
                                                                                        {
                                                                                            result = SkipEvent();
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (eventType == 19)
                                                                                            {
                                                                                                result = ReadTableMapEvent();
                                                                                                // Rows events decode their values against the most
                                                                                                // recent table map, so a map must come before the
                                                                                                // rows it describes.
                                                                                                tableMap = (TableMapEvent)result;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (eventType == 20)
                                                                                                {
                                                                                                    result = ReadRowsEvent();
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (eventType == 21)
                                                                                                    {
                                                                                                        result = ReadRowsEvent();
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (eventType == 22)
                                                                                                        {
                                                                                                            result = ReadRowsEvent();
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (eventType == 23)
                                                                                                            {
                                                                                                                result = ReadRowsEvent();
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (eventType == 24)
                                                                                                                {
                                                                                                                    result = ReadRowsEvent();
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (eventType == 25)
                                                                                                                    {
                                                                                                                        result = ReadRowsEvent();
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (eventType == 26)
                                                                                                                        {
                                                                                                                            result = SkipEvent();
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            if (eventType == 27)
                                                                                                                            {
                                                                                                                                result = SkipEvent();
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (eventType == 28)
                                                                                                                                {
                                                                                                                                    result = SkipEvent();
                                                                                                                                }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (eventType == 29)
                                                                                                                                    {
                                                                                                                                        result = SkipEvent();
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (eventType == 30)
                                                                                                                                        {
                                                                                                                                            result = ReadRowsEvent();
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (eventType == 31)
                                                                                                                                            {
                                                                                                                                                result = ReadRowsEvent();
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (eventType == 32)
                                                                                                                                                {
                                                                                                                                                    result = ReadRowsEvent();
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    if (eventType == 33)
                                                                                                                                                    {
                                                                                                                                                        result = SkipEvent();
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        if (eventType == 34)
                                                                                                                                                        {
                                                                                                                                                            result = SkipEvent();
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            if (eventType == 35)
                                                                                                                                                            {
                                                                                                                                                                result = SkipEvent();
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                throw new Exception("Unknown event type " + eventType);
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    result.c = serverId;
                    result.n = timestamp;
                    // A rotate event ends this file. Reading also stops when the cursor passes the
                    // loaded data.
                    if (eventType == 4 || position > lastIndex)
                    {
                        state = -1;
                    }
                    else
                    {
                        state = 3;
                    }
                    // Compacting here, between events, keeps each event's bytes contiguous for the
                    // next call.
                    RefillBuffer();
                    return result;
                case -1:
                    return null;
                default:
                    return null;
            }
        }
        private BinlogEvent ReadRotateEvent()
        {
            RotateEvent rotate = new RotateEvent();
            if (binlogVersion > 1)
            {
                rotate.Y = ReadInt64();
            }
            // The name length is derived from the event size. For version 4 with eventSize 50,
            // that gives 50 - 19 - 8 - 4 = 19 bytes.
            rotate.aik = ReadString(eventSize - ((binlogVersion > 1) ? 19 : 16) - ((binlogVersion > 1) ? 8 : 0) - 4);
            rotate.ail = ReadInt32();
            return rotate;
        }
        private BinlogEvent SkipEvent()
        {
            if (binlogVersion < 1)
            {
                throw new Exception("This binlog version does not support skipping event " + eventType);
            }
            BinlogEvent skipped = new BinlogEvent(eventType);
            // Skipping relies on the next-event position, which version 1 headers never set.
            this.Skip(nextPosition - offset);
            return skipped;
        }
        private BinlogEvent ReadStartEvent()
        {
            StartEvent start = new StartEvent();
            start.S = this.ReadUInt16();
            start.N = ReadString(50);
            start.q = ReadInt32();
            int version = start.S;
            // The start event's own version field replaces the version guessed from the event
            // size.
            binlogVersion = version;
            return start;
        }
        private BinlogEvent ReadFormatDescriptionEvent()
        {
            FormatDescriptionEvent description = new FormatDescriptionEvent();
            description.k = this.ReadUInt16();
            description.aij = ReadString(50);
            // Parses the server version string such as 5.6.4. Versions from 5.6.4 upward set aih,
            // which selects the packed DATETIME2, TIME2 and TIMESTAMP2 layout. Older versions use
            // the legacy layout.
            if (description.aij.IndexOf('.') > 0)
            {
                string[] parts = description.aij.Split('.');
                for (int i = 0; i < parts.Length; i++)
                {
                    int number = oCm.bC(parts[i], 0);
                    if (i == 0)
                    {
                        if (number > 5)
                        {
                            aih = true;
                            break;
                        }
                        if (number >= 5)
                        {
                            continue;
                        }
                        aih = false;
                        break;
                    }
                    else
                    {
                        if (i == 1)
                        {
                            if (number > 6)
                            {
                                aih = true;
                                break;
                            }
                            if (number >= 6)
                            {
                                continue;
                            }
                            aih = false;
                            break;
                        }
                        else
                        {
                            if (i == 2)
                            {
                                if (number < 4)
                                {
                                    aih = false;
                                    break;
                                }
                                aih = true;
                            }
                        }
                    }
                }
            }
            description.i = ReadInt32();
            description.y = this.ReadByte();
            // The remaining bytes are the per-event-type post-header lengths. Their count is the
            // event size minus the header length, the 2-byte version, the 50-byte version string,
            // the 4-byte timestamp, the 1-byte header length and the 4-byte trailer.
            description.Y = ReadBytes(eventSize - description.y - 2 - 50 - 4 - 1);
            return description;
        }
        private BinlogEvent ReadQueryEvent()
        {
            QueryEvent query = new QueryEvent
            {
                Y = ReadInt32(),
                f = ReadInt32()
            };
            int databaseLength = this.ReadByte();
            query.A = this.ReadUInt16();
            int statusLength = 0;
            if (binlogVersion >= 4)
            {
                statusLength = this.ReadUInt16();
            }
            // Status variables are skipped unread. Only version 4 and later carry their length.
            this.Skip(statusLength);
            query.x = ReadString(databaseLength);
            // Skips the zero byte that terminates the database name.
            this.SkipByte();
            // Everything left apart from the 4-byte trailer is the query text.
            query.p = ReadString(this.GetRemainingEventBytes() - 4);
            this.SkipToEventEnd();
            return query;
        }
        /// <summary>
        /// The table id is 4 bytes when the format description gives a post-header length of 6 for
        /// this event type, and 6 bytes otherwise. Without a format description the result is -1,
        /// so 6 bytes are read.
        /// </summary>
        private byte[] ReadTableId()
        {
            if (this.GetPostHeaderLength(eventType) == 6)
            {
                return ReadBytes(4);
            }
            return ReadBytes(6);
        }
        private BinlogEvent ReadTableMapEvent()
        {
            TableMapEvent map = new TableMapEvent();
            map.d = this.ReadTableId();
            map.aim = this.ReadUInt16();
            map.Y = this.ReadShortString();
            this.SkipByte();
            map.f = this.ReadShortString();
            this.SkipByte();
            // One type byte per column. The metadata bytes come as a separate counted block, and
            // each column uses GetMetadataSize of them in order.
            int columnCount = (int)this.ReadLengthEncodedInteger();
            map.O = new int[columnCount];
            for (int i = 0; i < map.O.Length; i++)
            {
                map.O[i] = this.ReadByte();
            }
            int metadataCount = (int)this.ReadLengthEncodedInteger();
            map.R = new int[metadataCount];
            for (int i = 0; i < metadataCount; i++)
            {
                map.R[i] = this.ReadByte();
            }
            int bitmapLength = (columnCount + 8) / 7;
            map.U = this.ReadBytes(bitmapLength);
            this.SkipToEventEnd();
            return map;
        }
        private BinlogEvent ReadRowsEvent()
        {
            rowsEvent = new RowsEvent(eventType);
            if (!deferRows)
            {
                this.fj();
            }
            return rowsEvent;
        }
        /// <summary>
        /// Decodes the body of the current rows event. If deferRows was set, this must be called
        /// before the next B. Row images go to T, and after-images of update events go to h.
        /// </summary>
        public void fj()
        {
            RowsEvent rows = rowsEvent;
            rows.T = new dQC<object[]>();
            rows.h = new dQC<object[]>();
            rows.m = this.ReadTableId();
            rows.a = this.ReadUInt16();
            // Types 30 to 32 carry an extra-data block whose length includes its own 2-byte length
            // field.
            if (eventType == 31 || eventType == 30 || eventType == 32)
            {
                int extraLength = this.ReadUInt16();
                rows.p = this.ReadBytes(extraLength - 2);
            }
            int columnCount = (int)this.ReadLengthEncodedInteger();
            // The columns-present bitmap is read and discarded, so every column is assumed
            // present.
            this.ReadBytes((columnCount + 7) / 8);
            // Update events (24 and 31) carry a second present bitmap for the after-image.
            if (eventType == 24 || eventType == 31)
            {
                this.ReadBytes((columnCount + 7) / 8);
            }
            TableMapEvent map = tableMap;
            // Runs at least once, so an event with no rows still yields one row. The loop stops
            // when only the 4-byte trailer remains.
            do
            {
                byte[] nullBitmap = this.ReadBytes((columnCount + 7) / 8);
                object[] values = new object[columnCount];
                int metadataIndex = 0;
                for (int column = 0; column < columnCount; column++)
                {
                    int size = this.GetMetadataSize(map.O[column]);
                    // A null column has no value bytes, but its metadata slot still has to be
                    // passed over to keep metadataIndex aligned.
                    if (BinlogFileReader.IsBitSet(nullBitmap, column))
                    {
                        metadataIndex += size;
                    }
                    else
                    {
                        values[column] = ReadValue(map.O[column], map.R, metadataIndex);
                        metadataIndex += size;
                    }
                }
                rows.T.Add(values);
                if (eventType == 24 || eventType == 31)
                {
                    byte[] afterNullBitmap = this.ReadBytes((columnCount + 7) / 8);
                    object[] afterValues = new object[columnCount];
                    metadataIndex = 0;
                    for (int column = 0; column < columnCount; column++)
                    {
                        int size = this.GetMetadataSize(map.O[column]);
                        if (BinlogFileReader.IsBitSet(afterNullBitmap, column))
                        {
                            metadataIndex += size;
                        }
                        else
                        {
                            afterValues[column] = ReadValue(map.O[column], map.R, metadataIndex);
                            metadataIndex += size;
                        }
                    }
                    rows.h.Add(afterValues);
                }
            }
            while (this.GetRemainingEventBytes() > 4);
            this.SkipToEventEnd();
        }
        public void fW()
        {
            this.SkipToEventEnd();
        }
        private double ReadDouble()
        {
            EnsureAvailable(8);
            try
            {
                return ft220W.k.Q(buffer, position);
            }
            finally
            {
                this.Skip(8);
            }
        }
        private float ReadFloat()
        {
            EnsureAvailable(4);
            try
            {
                return ft220W.k.X(buffer, position);
            }
            finally
            {
                this.Skip(4);
            }
        }
        /// <summary>
        /// Number of metadata bytes per column type in the table map. The index of each column's
        /// metadata depends on this matching the writer exactly.
        /// </summary>
        private int GetMetadataSize(int type)
        {
            switch (type)
            {
                case 253:
                case 254:
                case 15:
                    return 2;
                case 252:
                    return 1;
                case 16:
                    return 2;
                case 246:
                case 0:
                    return 2;
                case 5:
                case 4:
                    return 1;
                case 247:
                case 248:
                    return 2;
                case 19:
                case 18:
                case 17:
                    return 1;
                case 13:
                    return 0;
                default:
                    return 0;
            }
        }
        private object ReadValue(int type, int[] metadata, int index)
        {
            switch (type)
            {
                case 15:
                case 247:
                case 248:
                case 253:
                case 254:
                case 255:
                    // For string types, a first metadata byte of ENUM or SET marks the real type,
                    // whose value is read as a single byte.
                    if (metadata[index] == 247 || metadata[index] == 248)
                    {
                        return this.ReadByte();
                    }
                    return this.ReadLengthEncodedString();
                case 249:
                case 250:
                case 251:
                case 252:
                    long length = this.ReadLengthEncodedInteger(true);
                    return this.ReadBytes((int)length);
                case 16:
                    // BIT metadata gives bit and byte counts, and the value is read as a single
                    // byte when the width is at most one.
                    int bitLength = ((metadata[index] > 0) ? 1 : 0) + metadata[index + 1];
                    if (bitLength > 1)
                    {
                        return this.ReadBytes(bitLength);
                    }
                    return this.ReadByte();
                case 246:
                case 0:
                    return this.ReadDecimal(metadata[index], metadata[index + 1]);
                case 1:
                    return this.ReadByte();
                case 2:
                    return this.ReadUInt16();
                case 9:
                    return this.ReadInt24();
                case 3:
                    return this.ReadInt32();
                case 8:
                    return this.ReadInt64();
                case 5:
                    return this.ReadDouble();
                case 4:
                    return this.ReadFloat();
                case 13:
                    // YEAR is stored as an offset from 1900. For example, 124 gives 2024.
                    return this.ReadByte() + 1900;
                case 10:
                    {
                        byte[] bytes = this.ReadBytes(3);
                        // Packed 3-byte date: the day is in bits 0 to 4, the month in bits 5 to 8,
                        // and the year in the rest.
                        int year = ((bytes[2] & 255) << 7) + ((bytes[1] & 254) >> 1);
                        int month = ((bytes[1] & 1) << 3) + ((bytes[0] & 224) >> 5);
                        int day = bytes[0] & 31;
                        return new BinlogDateTime(year, month, day, 0, 0, 0, 0);
                    }
                case 7:
                case 12:
                    {
                        int month = 0;
                        int day = 0;
                        int hour = 0;
                        int minute = 0;
                        int second = 0;
                        int microsecond = 0;
                        int size = this.ReadByte();
                        // A size of 0 means a zero date. Sizes 4, 7 and 11 add date, time, then
                        // microseconds.
                        if (size == 0)
                        {
                            return BinlogDateTime.y;
                        }
                        if (size == 4 || size == 7 || size == 11)
                        {
                            int year = this.ReadUInt16();
                            month = this.ReadByte();
                            day = this.ReadByte();
                            if (size >= 7)
                            {
                                hour = this.ReadByte();
                                minute = this.ReadByte();
                                second = this.ReadByte();
                            }
                            if (size == 11)
                            {
                                microsecond = this.ReadInt32();
                            }
                            return new BinlogDateTime(year, month, day, hour, minute, second, microsecond);
                        }
                        throw new Exception("Invalid binary length for type " + type);
                    }
                case 18:
                    if (aih)
                    {
                        byte[] bytes = this.ReadBytes(5);
                        // Year and month are stored together as year*13 + month. For example,
                        // 26313 gives year 2024 and month 1.
                        int yearMonth = ((bytes[0] & 127) << 10) + ((bytes[1] & 255) << 2) + ((bytes[2] & 192) >> 6);
                        int year = yearMonth / 13;
                        int month = yearMonth % 13;
                        int day = (bytes[2] & 62) >> 1;
                        int hour = ((bytes[2] & 1) << 4) + ((bytes[3] & 240) >> 4);
                        int minute = ((bytes[3] & 15) << 2) + ((bytes[4] & 192) >> 6);
                        int second = bytes[4] & 63;
                        int fraction = this.ReadFractionalSeconds(metadata[index]);
                        return new BinlogDateTime(year, month, day, hour, minute, second, fraction);
                    }
                    else
                    {
                        // Legacy DATETIME is a little-endian integer of the form YYYYMMDD,
                        // followed by another of the form HHMMSS.
                        int date = this.ReadByte() + (this.ReadByte() << 8) + (this.ReadByte() << 16) + (this.ReadByte() << 24);
                        int day = date % 100;
                        int month = date % 10000 / 100;
                        int year = date / 10000;
                        int time = this.ReadByte() + (this.ReadByte() << 8) + (this.ReadByte() << 16) + (this.ReadByte() << 24);
                        int second = time % 100;
                        int minute = time % 10000 / 100;
                        int hour = time / 10000;
                        return new BinlogDateTime(year, month, day, hour, minute, second, 0);
                    }
                case 17:
                    {
                        byte[] bytes = this.ReadBytes(4);
                        // The big-endian read below is correct for the packed layout. For the
                        // legacy layout the bytes are reversed first, so that little-endian
                        // storage gives the same seconds value.
                        if (!aih)
                        {
                            byte swap;
                            swap = bytes[0];
                            bytes[0] = bytes[3];
                            bytes[3] = swap;
                            swap = bytes[1];
                            bytes[1] = bytes[2];
                            bytes[2] = swap;
                        }
                        int seconds = ((bytes[0] & 255) << 24) + ((bytes[1] & 255) << 16) + ((bytes[2] & 255) << 8) + (bytes[3] & 255);
                        int fraction = this.ReadFractionalSeconds(metadata[index]);
                        return new FractionalTimestamp(seconds, fraction);
                    }
                case 11:
                    {
                        bool sign = true;
                        int hour = 0;
                        int minute = 0;
                        int second = 0;
                        int microsecond = 0;
                        int size = this.ReadByte();
                        if (size == 0)
                        {
                            return BinlogTime.d;
                        }
                        if (size == 8 || size == 12)
                        {
                            int days = this.ReadInt32();
                            int signValue;
                            // A nonzero flag byte gives false for the sign, which the zero-time
                            // constant has as true.
                            if (this.ReadByte() != 0)
                            {
                                signValue = 0;
                            }
                            else
                            {
                                signValue = 1;
                            }
                            sign = (signValue != 0);
                            hour = this.ReadByte();
                            minute = this.ReadByte();
                            second = this.ReadByte();
                            if (size == 12)
                            {
                                microsecond = this.ReadInt32();
                            }
                            return new BinlogTime(days, sign, hour, minute, second, microsecond);
                        }
                        throw new Exception("Invalid binary length for type " + type);
                    }
                case 19:
                    if (aih)
                    {
                        byte[] bytes = this.ReadBytes(3);
                        // The top bit set gives true for the sign.
                        bool sign = (bytes[0] & 128) >> 7 == 0;
                        int hour = ((bytes[0] & 63) << 4) + ((bytes[1] & 240) >> 4);
                        int minute = ((bytes[1] & 15) << 2) + ((bytes[2] & 192) >> 6);
                        int second = bytes[2] & 63;
                        int fraction = this.ReadFractionalSeconds(metadata[index]);
                        return new BinlogTime(0, sign, hour, minute, second, fraction);
                    }
                    else
                    {
                        // Legacy TIME is a 3-byte seconds count. For example, 3725 gives 1:02:05.
                        int packed = this.ReadByte() + (this.ReadByte() << 8) + (this.ReadByte() << 16);
                        int second = packed % 60;
                        int minute = packed % 3600 / 60;
                        int hour = packed % 86400 / 3600;
                        return new BinlogTime(packed / 86400, false, hour, minute, second, 0);
                    }
                default:
                    throw new Exception("Unknown MySQL data type " + type);
            }
        }
        /// <summary>
        /// Fractional seconds take 1, 2 or 3 big-endian bytes for precision 1 and 2, 3 and 4, or 5
        /// and 6. Odd precisions store one extra digit, which is divided away. Precision 0 reads
        /// nothing and returns 0.
        /// </summary>
        private int ReadFractionalSeconds(int precision)
        {
            int byteCount = 0;
            if (precision == 1 || precision == 2)
            {
                byteCount = 1;
            }
            else
            {
                if (precision == 3 || precision == 4)
                {
                    byteCount = 2;
                }
                else
                {
                    if (precision == 5 || precision == 6)
                    {
                        byteCount = 3;
                    }
                }
            }
            byte[] bytes = this.ReadBytes(byteCount);
            int value = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                value += (((int)b) & 255) << (bytes.Length - 1 - i) * 8;
            }
            if (precision % 2 == 1)
            {
                value /= 10;
            }
            return value;
        }
        /// <summary>
        /// Bit index%8 of byte index/8, least significant bit first.
        /// </summary>
        private static bool IsBitSet(byte[] bitmap, int index)
        {
            int mask = 1 << index % 8;
            return (bitmap[index / 8] & 255 & mask) != 0;
        }
        /// <summary>
        /// Moves to the next event's file position. A negative remainder moves backwards.
        /// </summary>
        private void SkipToEventEnd()
        {
            int remaining = nextPosition - offset;
            this.Skip(remaining);
        }
        private int GetRemainingEventBytes()
        {
            return nextPosition - offset;
        }
        /// <summary>
        /// Takes the event type as a direct index into the post-header lengths, with no adjustment.
        /// </summary>
        private int GetPostHeaderLength(int type)
        {
            if (formatDescription != null)
            {
                return formatDescription.Y[type];
            }
            return -1;
        }
        /// <summary>
        /// 8 MiB. Every event must fit in what is loaded, because reads never refill in the middle
        /// of an event.
        /// </summary>
        private byte[] buffer = new byte[8388608];
        private int binlogVersion = 1;
        private static byte[] Magic = new byte[] { 254, 98, 105, 110 };
        private static object[] TypeInfo = new object[]
        {
            0, 2, "DECIMAL",
            1, 0, "TINY",
            2, 0, "SHORT",
            3, 0, "LONG",
            4, 1, "FLOAT",
            5, 1, "DOUBLE",
            6, 0, "NULL",
            7, 0, "TIMESTAMP",
            8, 0, "LONGLONG",
            9, 0, "INT24",
            10, 0, "DATE",
            11, 0, "TIME",
            12, 0, "DATETIME",
            13, 0, "YEAR",
            14, 0, "NEWDATE",
            15, 2, "VARCHAR",
            16, 0, "BIT",
            17, 0, "TIMESTAMP2",
            18, 0, "DATETIME2",
            19, 0, "TIME2",
            246, 2, "NEWDECIMAL",
            247, 2, "ENUM",
            248, 2, "SET",
            249, 0, "TINY_BLOB",
            250, 0, "MEDIUM_BLOB",
            251, 0, "LONG_BLOB",
            252, 1, "BLOB",
            253, 2, "VAR_STRING",
            254, 2, "STRING",
            255, 0, "GEOMETRY"
        };
    }
}
