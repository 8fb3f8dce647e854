/*
 * Keeps a set of counters and positions (read, delete and insert counts, row, offset, block size,
 * output row id and version, frame count) next to two lists: entries of type XUb that get
 * sequential ids, and parts of type XUU. The constructor calls TT to set defaults and empty both
 * lists. To and Tf each move their counters by one step, and To calls sw(1) on every part once the
 * insert count is no longer positive. Entries and parts are looked up by linear search on their
 * id.
 */
namespace sr240k
{
    sealed class XUP : VGF
    {
        long readCount = -1;
        long deleteCount = -1;
        long insertCount = -1;
        long topN = -1;
        string query = "";
        long row = -1;
        long offset = -1;
        long blockSize = -1;
        int outRowId = -1;
        int outRowVersion = -1;
        int frameCount = -1;
        /// <summary>
        /// Next id that Td hands out. It is reset to 0 by TT, and rw does not copy it.
        /// </summary>
        long nextId = 0;
        ASr entries = new ASr();
        ASr parts = new ASr();

        public XUP()
        {
            TT();
        }

        public long f()
        {
            long result = readCount;
            return result;
        }

        public string d()
        {
            string result = query;
            return result;
        }

        public long u()
        {
            long result = deleteCount;
            return result;
        }

        public int Y()
        {
            int result = frameCount;
            return result;
        }

        public long x()
        {
            long result = row;
            return result;
        }

        public long i()
        {
            long result = offset;
            return result;
        }

        public long b()
        {
            long result = blockSize;
            return result;
        }

        public long M()
        {
            long result = insertCount;
            return result;
        }

        public int K()
        {
            int result = outRowId;
            return result;
        }

        public int Tg()
        {
            int result = outRowVersion;
            return result;
        }

        public void w(long value)
        {
            readCount = value;
        }

        public void O(string value)
        {
            query = value;
        }

        public void e(long value)
        {
            deleteCount = value;
        }

        /// <summary>
        /// This overload of b sets frameCount, while b() with no argument returns blockSize.
        /// </summary>
        public void b(int value)
        {
            frameCount = value;
        }

        public void a(long value)
        {
            row = value;
        }

        public void v(long value)
        {
            blockSize = value;
        }

        public void i(long value)
        {
            insertCount = value;
        }

        public void n(long value)
        {
            topN = value;
        }

        public void J(int value)
        {
            outRowId = value;
        }

        public void H(int value)
        {
            outRowVersion = value;
        }

        /// <summary>
        /// Copies only the scalar settings. nextId, entries and parts keep this instance's own
        /// values.
        /// </summary>
        public void rw(XUP other)
        {
            readCount = other.readCount;
            deleteCount = other.deleteCount;
            insertCount = other.insertCount;
            topN = other.topN;
            query = other.query;
            row = other.row;
            offset = other.offset;
            blockSize = other.blockSize;
            outRowId = other.outRowId;
            outRowVersion = other.outRowVersion;
            frameCount = other.frameCount;
        }
        /// <summary>
        /// Restores the defaults and clears both lists. Because the constructor calls it, a new
        /// instance starts with readCount and deleteCount at 2014, blockSize at 262144, row and
        /// offset at 0, and the rest at -1 or empty.
        /// </summary>
        public void TT()
        {
            readCount = 2014;

            deleteCount = 2014;

            insertCount = -1;

            topN = -1;

            query = "";

            row = 0;

            offset = 0;
            blockSize = 262144;

            outRowId = -1;

            outRowVersion = -1;

            frameCount = -1;

            nextId = 0;
            entries.Clear();
            parts.Clear();
        }

        /// <summary>
        /// Moves one step: insertCount and deleteCount go down by one and offset goes up by one.
        /// </summary>
        public void To()
        {
            insertCount--;
            deleteCount--;
            offset++;

            // Right after TT, insertCount is -1, so the first call takes it to -2 and every part
            // gets sw(1). The same happens on each later call until insertCount is set above 1
            // again.
            if (!(insertCount > 0))
            {
                for (int index = 0; index < parts.Count; index++)
                {
                    ri(index).sw(1);
                }
            }
        }

        public void Tf()
        {
            readCount--;
            row++;
        }

        /// <summary>
        /// Returns the current id, then advances it. For example, starting at 0, calls return 0, 1,
        /// 2. At long.MaxValue the counter wraps to 0 instead of overflowing.
        /// </summary>
        public long Td()
        {
            long result = nextId;

            if (nextId >= long.MaxValue)
            {
                nextId = 0;
            }
            else
            {
                nextId++;
            }

            return result;
        }

        /// <summary>
        /// Stamps the entry with a fresh id from Td before storing it, so entries added after the
        /// same TT get distinct ids unless the counter wraps.
        /// </summary>
        public void rO(XUb entry)
        {
            entry.qx(Td());
            entries.Add(entry);
        }

        /// <summary>
        /// Does nothing when no entry has this id. Otherwise it removes the first match that rb
        /// finds.
        /// </summary>
        public void re(long id)
        {
            XUb entry = rb(id);

            if (entry == null)
                return;

            entries.Remove(entry);
        }

        /// <summary>
        /// Scans in insertion order and returns the first entry whose a() equals id, or null if
        /// there is none.
        /// </summary>
        public XUb rb(long id)
        {
            for (int index = 0; index < entries.Count; index++)
            {
                XUb entry = (XUb)entries[index];

                if (entry.a() == id)
                    return entry;
            }

            return null;
        }

        public void ra(XUU part)
        {
            parts.Add(part);
        }

        public void rv(XUU part)
        {
            parts.Remove(part);
        }

        public int Th()
        {
            int result = parts.Count;
            return result;
        }

        public XUU ri(int index)
        {
            XUU result = (XUU)parts[index];
            return result;
        }

        /// <summary>
        /// Same linear scan as rb, but over parts, matching on t(). It returns null when nothing
        /// matches.
        /// </summary>
        public XUU rn(long id)
        {
            for (int index = 0; index < parts.Count; index++)
            {
                XUU part = (XUU)parts[index];

                if (part.t() == id)
                    return part;
            }

            return null;
        }
    }
}
