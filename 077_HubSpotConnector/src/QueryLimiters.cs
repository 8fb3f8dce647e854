/*
 * Counts queries made through a data connection and enforces a per-period cap by keeping a running
 * total in a small file. LimiterFactory returns a FileQueryLimiter only when the connection's
 * limit setting exists and passes its checks, and otherwise a NullLimiter whose calls do nothing.
 * Callers add to an in-memory pending counter with CountQuery and later call Flush. Flush reads
 * the file, resets the stored count when its date falls in a different day, week or month, throws
 * once the stored count reaches the limit, and otherwise writes the count plus pending back. The
 * file holds a yyyy-MM-dd date line followed by a count line.
 */
using System;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal class LimiterFactory
    {
        public static QueryLimiter Create(DataConnection connection)
        {
            LimitSetting setting = (LimitSetting)connection.Ra(DbOptions.APICallLimit);
            QueryLimiter limiter;
            // A missing setting means no limiting at all, so a NullLimiter is returned rather than
            // null and callers never need a null check.
            bool check = setting == null;
            if (check)
            {
                limiter = new NullLimiter();
            }
            else
            {
                // Both conditions must hold; a zero or negative value from J() also falls back to
                // NullLimiter, and that same value becomes the limiter's limit.
                check = setting.J() > 0 && setting.L(connection);
                if (check)
                {
                    limiter = new FileQueryLimiter(connection.hF(), setting.J(), setting.I());
                }
                else
                {
                    limiter = new NullLimiter();
                }
            }
            return limiter;
        }
    }

    internal sealed class NullLimiter : QueryLimiter
    {
        public void Flush()
        {
        }

        public void CountQuery()
        {
        }
    }

    internal sealed class FileQueryLimiter : QueryLimiter
    {
        /// <summary>
        /// Selects which calendar window GetCurrentCount compares dates in, and which word the
        /// limit error message uses.
        /// </summary>
        private LimitPeriod period;
        /// <summary>
        /// Stays null when limit is 0 or the location is rejected, and a null here makes CountQuery
        /// and Flush do nothing.
        /// </summary>
        private String limitFile;
        /// <summary>
        /// Only created when limit is non-zero, which is also the only case where limitFile can be
        /// set, so Flush never reaches a null lock.
        /// </summary>
        private FileLock fileLock;
        private int limit = 0;
        /// <summary>
        /// Queries counted since the last successful write; Flush adds them to the file total and
        /// then zeroes this.
        /// </summary>
        private Counter pending = new Counter(0);

        internal FileQueryLimiter(String location, int limit, LimitPeriod period)
        {
            this.limit = limit;
            this.period = period;
            // With a zero limit neither the lock nor the file path is set up, leaving this
            // instance inert.
            bool check = this.limit == 0;
            if (!check)
            {
                this.fileLock = new FileLock(1, location.GetHashCode().ToString());
                this.SetLimitFile(location);
            }
        }

        public void CountQuery()
        {
            bool hasFile = this.limitFile != null;
            if (!hasFile)
            {
            }
            else
            {
                // Interlocked increment, so concurrent CountQuery calls are not lost between
                // flushes.
                this.pending.GetAndIncrement();
            }
        }

        public void Flush()
        {
            bool check = this.limitFile != null;
            if (!check)
            {
            }
            else
            {
                // Everything after this runs inside try/finally so fileLock.C() still runs when
                // the limit error or a read/write error is thrown.
                this.fileLock.s();
                try
                {
                    LimitRecord record = this.ReadRecord();
                    // May rewrite the file with count 0 and today's date when the period has
                    // rolled over, in which case this returns 0.
                    int count = this.GetCurrentCount(record);
                    // The check uses the stored count only, before pending queries are added, so a
                    // batch that crosses the limit is written and the next Flush throws.
                    check = this.limit > 0 && count >= this.limit;
                    if (check)
                    {
                        // Both week variants are reported as "week".
                        String periodName = (this.period == LimitPeriod.Day) ? "day" : (this.period == LimitPeriod.Month) ? "month" : "week";
                        int errorCode = 262148;
                        String[] args = new string[3];
                        args[0] = count.ToString();
                        args[1] = this.limit.ToString();
                        args[2] = periodName;
                        throw ErrorHelper.t(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.QUERY, errorCode, StringHelper.ST("Query limit exceeded. Current: {0}, Limit: {1}/{2}", args)));
                    }
                    // A null date means the file was absent or its first line was empty, so a
                    // record is written even with nothing pending, which creates the file.
                    check = (this.pending.Get() > 0 || record.Date == null);
                    if (check)
                    {
                        // Adds pending to the Count read at the start of Flush and keeps that
                        // record's Date.
                        int total = record.Count + this.pending.Get();
                        this.WriteRecord(total, record.Date);
                        this.pending.Set(0);
                    }
                }
                finally
                {
                    this.fileLock.C();
                }
            }
        }

        private void SetLimitFile(String location)
        {
            // Qj is checked on the raw location and again on the value es derives from it; if
            // either check returns true, limitFile stays null.
            bool check = StringHelper.Qj(location);
            if (!check)
            {
                String path = StringHelper.es(location);
                check = StringHelper.Qj(path);
                if (!check)
                {
                    this.limitFile = path;
                }
                else
                {
                    this.limitFile = null;
                }
            }
        }

        private int GetCurrentCount(LimitRecord record)
        {
            // With no stored date there is nothing to compare, so the count is used as is.
            bool check = record.Date == null;
            int count;
            if (check)
            {
                count = record.Count;
            }
            else
            {
                try
                {
                    // ParseDate returns null for text it cannot parse, which is treated like a
                    // period change and resets the count.
                    CalendarDate stored = this.ParseDate(record.Date);
                    CalendarDate today = CalendarDate.j();
                    bool reset = false;
                    check = stored == null;
                    if (check)
                    {
                        reset = true;
                    }
                    else
                    {
                        switch (this.period)
                        {
                            case LimitPeriod.Day:
                                // Same day only when all three date components match.
                                check = stored.H() == today.H() && stored.C() == today.C() && stored.Y() == today.Y();
                                if (!check)
                                {
                                    reset = true;
                                }
                                break;
                            case LimitPeriod.WeekFromSunday:
                                {
                                    // Both dates are moved back to their Sunday, so any two days
                                    // within the same Sunday-to-Saturday week compare equal.
                                    CalendarDate storedWeek = this.GetSundayWeekStart(stored);
                                    CalendarDate currentWeek = this.GetSundayWeekStart(today);
                                    check = storedWeek.H() == currentWeek.H() && storedWeek.C() == currentWeek.C() && storedWeek.Y() == currentWeek.Y();
                                    if (!check)
                                    {
                                        reset = true;
                                    }
                                    break;
                                }
                            case LimitPeriod.WeekFromMonday:
                                {
                                    CalendarDate storedWeek = this.GetMondayWeekStart(stored);
                                    CalendarDate currentWeek = this.GetMondayWeekStart(today);
                                    check = storedWeek.H() == currentWeek.H() && storedWeek.C() == currentWeek.C() && storedWeek.Y() == currentWeek.Y();
                                    if (!check)
                                    {
                                        reset = true;
                                    }
                                    break;
                                }
                            case LimitPeriod.Month:
                                // Month compares only two of the three components that the Day
                                // case compares.
                                check = stored.H() == today.H() && stored.C() == today.C();
                                if (!check)
                                {
                                    reset = true;
                                }
                                break;
                        }
                    }
                    check = reset;
                    if (check)
                    {
                        // The reset is written to the file immediately, stamped with today's date.
                        this.WriteRecord(0, this.FormatDate(today));
                        count = 0;
                    }
                    else
                    {
                        count = record.Count;
                    }
                }
                catch (EvdeFen.Sql.DriverException)
                {
                    throw;
                }
            }
            return count;
        }

        private void WriteRecord(int count, String date)
        {
            String value = date;
            // When Qj is true for the given date, today's formatted date is written instead, so
            // the file always gets a date line.
            bool check = !StringHelper.Qj(date);
            if (!check)
            {
                value = this.FormatDate(CalendarDate.j());
            }
            try
            {
                // Writes the date, a newline, then the count, the two-line layout ReadRecord
                // splits back apart.
                StringHelper.X(value + "\n" + count, this.limitFile, false, "UTF-8");
            }
            catch (ApiException ex)
            {
                throw ErrorHelper.t(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.CORE, StringHelper.Sk("Writing limit file is failed. Message: {0}", StringHelper.kP(ex))));
            }
        }

        private CalendarDate GetMondayWeekStart(CalendarDate date)
        {
            System.DateTime value = date.d();
            // DayOfWeek counts Sunday as 0, so subtracting 1 gives days since Monday; adding 7
            // before the modulo turns Sunday's -1 into 6. Example: Wednesday (3) gives 2, so the
            // start is two days earlier; Sunday (0) gives 6.
            int offset = (((int)value.DayOfWeek - 1) + 7) % 7;
            CalendarDate start = CalendarDate.i(value.AddDays((double)(-offset)));
            return start;
        }

        public CalendarDate GetSundayWeekStart(CalendarDate date)
        {
            System.DateTime value = date.d();
            // Days since Sunday equal the DayOfWeek value directly; Wednesday (3) goes back 3
            // days.
            int offset = (((int)value.DayOfWeek) + 7) % 7;
            CalendarDate start = CalendarDate.i(value.AddDays((double)(-offset)));
            return start;
        }

        private LimitRecord ReadRecord()
        {
            // When t returns false for the path, an empty record with count 0 and no date is
            // returned without reading.
            bool check = StringHelper.t(this.limitFile);
            LimitRecord record;
            if (!check)
            {
                record = new LimitRecord(0, null);
            }
            else
            {
                try
                {
                    String content = StringHelper.k(this.limitFile, "UTF-8");
                    String[] lines = ((content == null) ? new String[0] : TextHelper.V(content, "\n"));
                    String date = null;
                    int count = 0;
                    check = lines != null;
                    if (check)
                    {
                        // A missing or blank first line leaves date null and a missing or blank
                        // second line leaves count 0, so a partial file still yields a record.
                        check = lines.Length > 0 && !StringHelper.Qj(lines[0].Trim());
                        if (check)
                        {
                            date = lines[0].Trim();
                        }
                        check = lines.Length > 1 && !StringHelper.Qj(lines[1].Trim());
                        if (check)
                        {
                            count = Int32.Parse(lines[1].Trim());
                        }
                    }
                    record = new LimitRecord(count, date);
                }
                catch (ApiException ex)
                {
                    throw ErrorHelper.t(new EvdeFen.Sql.ErrorRecord(EvdeFen.Sql.ErrorSource.CORE, StringHelper.Sk("Reading limit file is failed. Message: {0}", StringHelper.kP(ex))));
                }
            }
            return record;
        }

        private String FormatDate(CalendarDate date)
        {
            String text = date.F("yyyy-MM-dd");
            return text;
        }

        public CalendarDate ParseDate(String text)
        {
            try
            {
                // Uses the same yyyy-MM-dd pattern as FormatDate, so dates written by WriteRecord
                // parse back.
                return CalendarDate.n(text, "yyyy-MM-dd");
            }
            catch (ApiException)
            {
                return null;
            }
        }

        /// <summary>
        /// Integer counter whose increment and set go through Interlocked.
        /// </summary>
        private sealed class Counter
        {
            private int value;

            public Counter(int initial)
            {
                this.value = initial;
            }

            public Counter() : this(0)
            {
            }

            public int Get()
            {
                int current = this.value;
                return current;
            }

            public int GetAndIncrement()
            {
                // Interlocked.Increment returns the new value, so subtracting 1 gives the value
                // before the call: 4 becomes 5 and 4 is returned.
                int previous = System.Threading.Interlocked.Increment(ref this.value) - 1;
                return previous;
            }

            public void Set(int newValue)
            {
                System.Threading.Interlocked.Exchange(ref this.value, newValue);
            }
        }
    }

    /// <summary>
    /// Parsed contents of the limit file: Count from the second line and Date, the raw yyyy-MM-dd
    /// text, from the first, which is null when that line is absent or blank.
    /// </summary>
    internal sealed class LimitRecord
    {
        public int Count;
        public String Date;

        internal LimitRecord(int count, String date)
        {
            this.Count = count;
            this.Date = date;
        }
    }
}
