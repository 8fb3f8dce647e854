/*
 * Implements SQL-style scalar functions that take every argument as a string and return a string.
 * Each function class exposes ck(), which returns a markup description of its signature, and most
 * also override cM(), which checks the argument count, parses each argument and computes the
 * result; GetDateFunction and VAq inherit cM instead. Errors are built through FunctionErrors.O or
 * FunctionErrors.V, which hand the shared FunctionErrors.y instance to gV.K, so Y can later swap a
 * message for the text stored under that exact English key. DAY, ENDSWITH and INDEXOF delegate to
 * static formatter objects, and EXPR keeps a per-instance cache of parsed expressions.
 */
using System;
using System.Globalization;
namespace bj220w
{
    /// <summary>
    /// DATEPART: returns one component of a date as a decimal string. The component is chosen by
    /// name through DateParts and computed in cM's switch; the optional third argument sets which
    /// weekday starts a week for the week and weekday parts.
    /// </summary>
    internal class VAV : FunctionBase, IFunctionInfo
    {
        /// <summary>
        /// Maps every accepted part name or abbreviation to an index from 0 to 14, and that index
        /// selects a case in cM. The keys are all lowercase because cM lowercases the caller's text
        /// before the lookup; several names share an index, so adding an alias only needs a new
        /// entry here.
        /// </summary>
        private static NameValueMap DateParts;
        /// <summary>
        /// Runs once before the class is first used, so DateParts is filled before any cM call
        /// reads it.
        /// </summary>
        static VAV()
        {
            DateParts = new NameValueMap();
            DateParts.y("year", 0);
            DateParts.y("yy", 0);
            DateParts.y("yyyy", 0);
            DateParts.y("quarter", 1);
            DateParts.y("qq", 1);
            DateParts.y("q", 1);
            DateParts.y("month", 2);
            DateParts.y("mm", 2);
            DateParts.y("m", 2);
            DateParts.y("dayofyear", 3);
            DateParts.y("dy", 3);
            // The single letter y selects day of year, not year; only year, yy and yyyy give index
            // 0.
            DateParts.y("y", 3);
            DateParts.y("day", 4);
            DateParts.y("dd", 4);
            DateParts.y("d", 4);
            DateParts.y("week", 5);
            DateParts.y("wk", 5);
            DateParts.y("ww", 5);
            DateParts.y("weekday", 6);
            DateParts.y("dw", 6);
            DateParts.y("hour", 7);
            DateParts.y("hh", 7);
            DateParts.y("minute", 8);
            DateParts.y("mi", 8);
            // The letter n maps to minute, while m maps to month above.
            DateParts.y("n", 8);
            DateParts.y("second", 9);
            DateParts.y("ss", 9);
            DateParts.y("s", 9);
            DateParts.y("millisecond", 10);
            DateParts.y("ms", 10);
            DateParts.y("microsecond", 11);
            DateParts.y("mcs", 11);
            DateParts.y("nanosecond", 12);
            DateParts.y("ns", 12);
            // Both names are accepted here, but index 13 always throws in cM, so they give a
            // not-supported error rather than an invalid-part error.
            DateParts.y("tzoffset", 13);
            DateParts.y("tz", 13);
            // Index 14 is separate from the week index 5: it ignores datefirst and uses the
            // Monday-based, four-day rule in cM.
            DateParts.y("iso_week", 14);
            DateParts.y("isowk", 14);
            DateParts.y("isoww", 14);
        }
        /// <summary>
        /// Describes the signature shown to callers; it takes no part in evaluation.
        /// </summary>
        public string ck()
        {
            return "<mirorel:info title='DATEPART(datepart, date [,datefirst])' desc='Returns a character string that represents the specified date part of the specified date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='datepart' desc='The part of the date to return. The valid values and abbreviations are year (yy, yyyy), quarter (qq, q), month (mm, m), dayofyear (dy, y), day (dd, d), week (wk, ww), weekday (dw), hour (hh), minute (mi, n), second (ss, s), millisecond (ms), microsecond (mcs), nanosecond (ns), TZoffset (tz), and ISO_WEEK (isowk,isoww).' req=true/><input name='date' desc='The datetime string.' req=true/><input name='datefirst' desc='The optional datetime string.' /><output desc='The string that represents the specified date part of the specified date.'/></mirorel:info>";
        }
        /// <summary>
        /// Validates in a fixed order: argument count, non-empty part name, date text, then
        /// datefirst. The part name is looked up only after all of these pass, so an unknown part
        /// name combined with a bad date reports the date error first.
        /// </summary>
        public override string cM(string[] args)
        {
            up date;
            int dateFirst;
            bool valid;
            int partIndex;
            int weekday;
            string result;
            // Two or three arguments are accepted; fewer or more stop before any parsing.
            bool ok = args.Length >= 2;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "You must set at least two parameters.", new object[0]);
            }
            ok = args.Length <= 3;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "You can set at most three parameters.", new object[0]);
            }
            // Only the part name is checked for null or empty here. A null or bad date string is
            // left to up.L below, and any failure there becomes one message.
            ok = args[0] != null && args[0].Length > 0;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "The date part cannot be null.", new object[0]);
            }
            string dateText = args[1];
            string dateFirstText = "";
            // Lowercasing uses the current culture so the text matches the lowercase keys in
            // DateParts; YEAR and Year both resolve to index 0.
            string datePart = args[0].ToLower();
            // ok is true for exactly two arguments. Datefirst is taken only when a third argument
            // is present; otherwise the empty default stands.
            ok = args.Length <= 2;
            if (!ok)
            {
                dateFirstText = args[2];
            }
            try
            {
                // Any exception from parsing is replaced by one fixed message, so the cause is not
                // passed on.
                date = up.L(dateText);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Invalid date-time string.", new object[0]);
            }
            // Seven is the default when datefirst is absent, null or empty. valid starts false so
            // that only the in-range path below sets it.
            dateFirst = 7;
            valid = false;
            try
            {
                // Errors from int.Parse, such as non-numeric text or overflow, land in the catch
                // and give the same message as an out-of-range number.
                ok = dateFirstText == null || !(dateFirstText.Length > 0);
                if (!ok)
                {
                    dateFirst = int.Parse(dateFirstText);
                }
                // Accepts 1 to 7 inclusive; values such as 0 or 8 leave valid false.
                ok = dateFirst < 1 || dateFirst > 7;
                if (!ok)
                {
                    valid = true;
                }
            }
            catch (Exception)
            {
                valid = false;
            }
            ok = valid;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "The datefirst parameter must be an integer from 1 to 7.", new object[0]);
            }
            // Shifts datefirst onto a scale where 1 means Sunday: 7 becomes 1, 1 becomes 2 and 6
            // becomes 7. Case 5 subtracts one to get a DayOfWeek (datefirst 7 gives Sunday,
            // datefirst 1 gives Monday), and case 6 compares the shifted value with date.n() + 1.
            dateFirst = dateFirst % 7 + 1;
            // Stays -1 for a name missing from DateParts, which sends it to the default case.
            partIndex = -1;
            ok = !DateParts.ContainsKey(datePart);
            if (!ok)
            {
                partIndex = (int)DateParts.G(datePart);
            }
            // Every case either sets result or throws, so result is always assigned by the time of
            // the return.
            switch (partIndex)
            {
                case 0:
                    result = date.T().ToString();
                    break;
                // Integer division groups h() values by threes: 1 to 3 give 1, 8 gives (8 - 1) / 3
                // + 1 = 3, and 12 gives 4.
                case 1:
                    result = ((date.h() - 1) / 3 + 1).ToString();
                    break;
                case 2:
                    result = date.h().ToString();
                    break;
                case 3:
                    result = date.LL().ToString();
                    break;
                case 4:
                    result = date.O().ToString();
                    break;
                // Takes the week number from the current culture's calendar with
                // CalendarWeekRule.FirstDay. Week 1 is the possibly partial week that holds the
                // first day of the year, and each new week starts on the weekday chosen by
                // datefirst; the result follows whatever calendar the current culture uses.
                case 5:
                    result = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.Le(), CalendarWeekRule.FirstDay, (DayOfWeek)(dateFirst - 1)).ToString();
                    break;
                // Counts days from the configured first weekday; when both values lie in 1 to 7,
                // so does the result. For example, dateFirst 2 (datefirst 1) with weekday 1 gives
                // 1 - 2 + 1 + 7 = 7, and weekday 3 gives 3 - 2 + 1 = 2. The + 7 branch covers
                // weekdays numbered below dateFirst.
                case 6:
                    weekday = date.n() + 1;
                    ok = weekday < dateFirst;
                    if (!ok)
                    {
                        result = (weekday - dateFirst + 1).ToString();
                    }
                    else
                    {
                        result = (weekday - dateFirst + 1 + 7).ToString();
                    }
                    break;
                case 7:
                    result = date.LX().ToString();
                    break;
                case 8:
                    result = date.LU().ToString();
                    break;
                case 9:
                    result = date.LP().ToString();
                    break;
                case 10:
                    result = date.Lm().ToString();
                    break;
                // Ticks are 100-nanosecond units, so the remainder within the second divided by 10
                // gives microseconds. For example, a fraction of 0.1234567 seconds is 1234567
                // ticks and gives 123456.
                case 11:
                    result = (date.Le().Ticks % TimeSpan.TicksPerSecond / 10).ToString();
                    break;
                // The same remainder times 100 gives nanoseconds at tick resolution: 1234567 ticks
                // give 123456700, so the last two digits are always 00.
                case 12:
                    result = (date.Le().Ticks % TimeSpan.TicksPerSecond * 100).ToString();
                    break;
                // Index 13 can be reached by name but is always rejected.
                case 13:
                    throw FunctionErrors.O(gp.mD(this), "TZoffset is not yet supported.", new object[0]);
                // ISO-style week: when date.n() is 1, 2 or 3, the date is moved three days later
                // before the invariant calendar counts weeks with FirstFourDayWeek and Monday as
                // the first day. Other values of n() use the date as it is, and datefirst has no
                // effect here.
                case 14:
                    result = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date.Le().AddDays(date.n() >= 1 && date.n() <= 3 ? 3 : 0), CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday).ToString();
                    break;
                // Raised through FunctionErrors.V and gO rather than O, so this error carries no
                // function name.
                default:
                    throw new gO(FunctionErrors.V("Invalid date-part string.", new object[0]));
            }
            return result;
        }
    }
    /// <summary>
    /// DATETIME2FROMPARTS: builds a date-time string from eight integers and appends fraction
    /// digits whose count is set by precision.
    /// </summary>
    internal class VAN : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='DATETIME2FROMPARTS(integer_year, integer_month, integer_day, integer_hour, integer_minute, integer_seconds, integer_fractions, integer_precision)' desc='Returns the datetime value for the specified year, month, and day.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='year' desc='The integer expression specifying the year.' req=true/><input name='month' desc='The integer expression specifying the month.' req=true/><input name='day' desc='The integer expression specifying the day.' req=true/><input name='hour' desc='The integer expression specifying the hour.' req=true/><input name='minute' desc='The integer expression specifying the minute.' req=true/><input name='seconds' desc='The integer expression specifying the seconds.' req=true/><input name='fractions' desc='The integer expression specifying the fractions of the second.' req=true/><input name='precision' desc='The integer expression specifying the precision of the fraction.' req=true/><output desc='The datetime value for the specified date and time and with the specified precision.' xs:type='datetime'/></mirorel:info>";
        }
        /// <summary>
        /// Each argument is parsed in order, and the first failure stops with a message naming that
        /// field, so later fields are not checked.
        /// </summary>
        public override string cM(string[] args)
        {
            int year;
            int month;
            int day;
            int hour;
            int minute;
            int second;
            int fraction;
            int precision;
            // Exactly eight arguments are required, and the count is checked before any parse.
            bool ok = args.Length == 8;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "Eight parameters are required.", new object[0]);
            }
            try
            {
                year = int.Parse(args[0]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Year is not a valid value.", new object[0]);
            }
            try
            {
                month = int.Parse(args[1]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Month is not a valid value.", new object[0]);
            }
            try
            {
                day = int.Parse(args[2]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Day is not a valid value.", new object[0]);
            }
            try
            {
                hour = int.Parse(args[3]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Hour is not a valid value.", new object[0]);
            }
            try
            {
                minute = int.Parse(args[4]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Minutes is not a valid value.", new object[0]);
            }
            try
            {
                second = int.Parse(args[5]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Seconds is not a valid value.", new object[0]);
            }
            try
            {
                fraction = int.Parse(args[6]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Fraction is not valid.", new object[0]);
            }
            try
            {
                precision = int.Parse(args[7]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Precision parameter is not valid.", new object[0]);
            }
            // The values are passed to the up constructor unchecked; any range error it raises is
            // not caught in this method.
            up dateTime = new up(year, month, day, hour, minute, second);
            string text = dateTime.vR("yyyy-MM-dd HH:mm:ss");
            // The fraction digits come from the integer's decimal text, so leading zeros typed by
            // the caller are already gone: 007 parses to 7.
            string digits = fraction.ToString();
            // Three cases follow. A precision greater than the digit count pads zeros on the left
            // (fraction 5 with precision 3 gives 005). A precision of 0 or less drops the
            // fraction. Otherwise the digits go through TextHelper.w with start 0 and precision.
            ok = precision <= digits.Length;
            if (!ok)
            {
                // Gives the number of zeros to add on the left: precision 7 with digits 123 gives
                // 4, producing 0000123.
                int missing = precision - digits.Length;
                while (missing > 0)
                {
                    digits = "0" + digits;
                    missing--;
                }
            }
            else
            {
                ok = precision > 0;
                if (!ok)
                {
                    digits = "";
                }
                else
                {
                    digits = TextHelper.w(digits, 0, precision);
                }
            }
            // The dot is written only when there are digits, so precision 0 gives just the
            // seconds-level text with no trailing dot.
            ok = digits.Length > 0;
            if (ok)
            {
                text = text + "." + digits;
            }
            return text;
        }
    }
    /// <summary>
    /// DATETIMEFROMPARTS: turns seven integers into a date-time string with a fixed three-digit
    /// millisecond field.
    /// </summary>
    internal class VAO : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='DATETIMEFROMPARTS(integer_year, integer_month, integer_day, integer_hour, integer_minute, integer_seconds, integer_milliseconds)' desc='Returns the datetime value for the specified year, month, and day.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='year' desc='The integer expression specifying the year.' req=true/><input name='month' desc='The integer expression specifying the month.' req=true/><input name='day' desc='The integer expression specifying the day.' req=true/><input name='hour' desc='The integer expression specifying the hour.' req=true/><input name='minute' desc='The integer expression specifying the minute.' req=true/><input name='seconds' desc='The integer expression specifying the seconds.' req=true/><input name='milliseconds' desc='The integer expression specifying the milliseconds.' req=true/><output desc='The datetime value for the specified date and time.' xs:type='datetime'/></mirorel:info>";
        }
        /// <summary>
        /// Parses the seven fields in order and stops at the first one that fails int.Parse, with a
        /// message naming it; range checks are left to the up constructor.
        /// </summary>
        public override string cM(string[] args)
        {
            int year;
            int month;
            int day;
            int hour;
            int minute;
            int second;
            int millisecond;
            bool ok = args.Length == 7;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "You must set seven parameters.", new object[0]);
            }
            try
            {
                year = int.Parse(args[0]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Year is not a valid value.", new object[0]);
            }
            try
            {
                month = int.Parse(args[1]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Month is not a valid value.", new object[0]);
            }
            try
            {
                day = int.Parse(args[2]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Day is not a valid value.", new object[0]);
            }
            try
            {
                hour = int.Parse(args[3]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Hour is not a valid value.", new object[0]);
            }
            try
            {
                minute = int.Parse(args[4]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Minutes is not a valid value.", new object[0]);
            }
            try
            {
                second = int.Parse(args[5]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Seconds is not a valid value.", new object[0]);
            }
            try
            {
                millisecond = int.Parse(args[6]);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "Milliseconds are not a valid value.", new object[0]);
            }
            // The fff pattern always writes three digits, unlike VAN, where the width follows
            // precision.
            return new up(year, month, day, hour, minute, second, millisecond).vR("yyyy-MM-dd HH:mm:ss.fff");
        }
    }
    /// <summary>
    /// DAY: checks for exactly one argument and returns whatever the shared NmA formatter produces
    /// for it.
    /// </summary>
    internal class DayFunction : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='DAY(date)' desc='Returns the integer that specifies the day component of the specified date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='date' desc='The datetime string that specifies the date.' req=true/><output desc='The integer that specifies the day of the specified date.' xs:type='int'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 1;
            if (!ok)
            {
                // Uses the literal name DAY instead of gp.mD(this), as DEGREES, EXP, EXPR, FLOOR
                // and FROM_UNIXTIME also do.
                throw FunctionErrors.O("DAY", "You must set one parameter.", new object[0]);
            }
            // An empty extra-argument array is passed, so NmA receives only the date text.
            return DayFormatter.eu(args[0], new string[0]);
        }
        /// <summary>
        /// Static, so one formatter instance serves every DayFunction; it is created when the class
        /// is first used.
        /// </summary>
        private static NmA DayFormatter = new NmA();
    }
    /// <summary>
    /// DEGREES: parses one number as a double and returns NumberParser.G of it as text.
    /// </summary>
    internal class DegreesFunction : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='DEGREES ( numeric_expression )' desc='Returns the angle in degrees for the angle specified in radians.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='numeric_expression' desc='The angle in radians, an expression of an indeterminate numeric data type except for the bit data type.' required='true' /><output desc='The angle in degrees for the angle specified in radians.' xs:type='double'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 1;
            if (!ok)
            {
                throw FunctionErrors.O("DEGREES", "You must set one parameter.", new object[0]);
            }
            // A one-element array is passed to NumberParser.J, and its first element is read for
            // the result.
            double[] values = new double[1];
            ok = NumberParser.J(args[0], values);
            if (!ok)
            {
                NumberParser.L("DEGREES", args[0]);
            }
            // Convert.ToString on a double uses the current culture, so the decimal separator
            // follows the host's settings.
            return Convert.ToString(NumberParser.G(values[0]));
        }
    }
    /// <summary>
    /// ENDSWITH: passes the text to the shared NKg formatter along with the suffix and the strings
    /// 1 and 0, which the description gives as the results for a match and no match.
    /// </summary>
    internal class VAR : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='ENDSWITH(character_expression, character_suffix)' desc='Returns 1 if character_expression ends with character_suffix; otherwise, 0.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='character_expression' desc='The character expression.' req='true'/><input name='character_suffix' desc='The character suffix to search for.' req='true'/><output desc='Returns 1 if character_expression ends with character_suffix; otherwise, 0.' xs:type='int'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 2;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "Two parameters are required.", new object[0]);
            }
            string result = EndsWithFormatter.eu(args[0], new string[]
            {
                args[1],
                "1",
                "0"
            });
            return result;
        }
        /// <summary>
        /// A shared static instance, created once with the class.
        /// </summary>
        private static NKg EndsWithFormatter = new NKg();
    }
    /// <summary>
    /// EOMONTH: takes a date and an optional month offset and returns the result formatted as
    /// yyyy-MM-dd.
    /// </summary>
    internal class VAg : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='EOMONTH(start_date [, integer_month_to_add ])' desc='Returns the last day of the month that contains the specified date with an optional offset.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='start_date' desc='The datetime expression specifying the date for which to return the last day of the month.' req=true /><input name='month_to_add' desc='The optional integer expression specifying the number of months to add to start_date.' /><output desc='The date of the last day of the month.' xs:type='date'/></mirorel:info>";
        }
        /// <summary>
        /// The checks run in order: count, non-empty start date, date parse, then offset parse,
        /// each with its own message.
        /// </summary>
        public override string cM(string[] args)
        {
            bool b = args.Length >= 1;
            if (!b)
            {
                throw FunctionErrors.O(gp.mD(this), "At least one parameter is required.", new object[0]);
            }
            b = args.Length <= 2;
            if (!b)
            {
                throw FunctionErrors.O(gp.mD(this), "You must set two parameters.", new object[0]);
            }
            string text = args[0];
            string text2 = "";
            b = (args.Length > 1);
            if (b)
            {
                text2 = args[1];
            }
            // The offset defaults to 0 when the second argument is absent, null or empty.
            int num = 0;
            // A null or empty date is rejected before parsing, with the same message as an
            // unparsable one.
            b = (text == null || text.Length <= 0);
            if (b)
            {
                throw FunctionErrors.O(gp.mD(this), "The value for start_date is not a valid date.", new object[0]);
            }
            up upVar;
            try
            {
                upVar = up.L(text);
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "The value for start_date is not a valid date.", new object[0]);
            }
            try
            {
                b = (text2 != null && text2.Length > 0);
                if (b)
                {
                    // Any int.Parse failure, including overflow, gives the month_to_add message.
                    num = int.Parse(text2);
                }
            }
            catch (Exception)
            {
                throw FunctionErrors.O(gp.mD(this), "The value for month_to_add must be an integer.", new object[0]);
            }
            // K is called with num + 1, so an offset of 0 still passes 1. After that, a new up is
            // built from T() and h() with 1 as the third argument, and Q(-1) is applied to it
            // before formatting.
            upVar.K(num + 1);
            up upVar2 = new up(upVar.T(), upVar.h(), 1);
            upVar2.Q(-1);
            return upVar2.vR("yyyy-MM-dd");
        }
    }
    /// <summary>
    /// EXP: parses one value as a float and raises the constant e to it.
    /// </summary>
    internal class ExpFunction : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='EXP ( float_expression )' desc='Returns the exponential value of the specified float expression. For example, EXP(LOG(20)) is 20.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression.' req=true /><output desc='The exponent of the float expression.' xs:type='float''/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 1;
            if (!ok)
            {
                throw FunctionErrors.O("EXP", "You must set one parameter.", new object[0]);
            }
            // The input is held as a float, so it keeps about seven significant digits before it
            // is widened to double for Math.Pow.
            float[] values = new float[1];
            ok = NumberParser.h(args[0], values);
            if (!ok)
            {
                NumberParser.i("EXP", args[0]);
            }
            // Uses Math.Pow with the double literal for e; the result text follows the current
            // culture's number format.
            return Convert.ToString(Math.Pow(2.718281828459045, (double)values[0]));
        }
    }
    /// <summary>
    /// EXPR: parses an expression with RN.K, caches the parsed RN under its exact text, and
    /// evaluates it with the remaining arguments.
    /// </summary>
    internal class ExprFunction : FunctionBase, IFunctionInfo
    {
        /// <summary>
        /// A per-instance cache keyed by expression text. Only expressions that parsed without
        /// error are stored, so a failing text is parsed again on every call.
        /// </summary>
        private NjI<string, RN> cache = new NjI<string, RN>();
        public string ck()
        {
            return "<mirorel:info title='EXPR ( expression )' desc='Evaluates the expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='expression' desc='The expression. Operators allowed are +, -, *, /, ==, !=, >, <, >=, and <=.' required='true' /><output desc='The value of the expression.' xs:type='string'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            // At least one argument is needed, and any number of extra arguments is passed
            // through.
            bool b = args.Length >= 1;
            if (!b)
            {
                throw FunctionErrors.O("EXPR", "You must set one parameter.", new object[0]);
            }
            string expr = args[0];
            RN rN = null;
            // The lookup uses the exact string, so expressions that differ only in spacing are
            // parsed and cached separately.
            b = this.cache.ContainsKey(expr);
            if (b)
            {
                rN = this.cache.F(expr);
            }
            else
            {
                try
                {
                    rN = RN.K(expr);
                    this.cache.eZ(expr, rN);
                }
                catch (Exception ex)
                {
                    // Parse errors of any type are wrapped in uT with the EXPR name and the text
                    // from gp.mh.
                    throw new uT("EXPR", gp.mh(ex));
                }
            }
            // The arguments after the expression are copied into array in order; when only the
            // expression is given, array is empty.
            string[] array = new string[args.Length - 1];
            NDg.K(args, 1, array, 0, args.Length - 1);
            string result;
            try
            {
                result = rN.G(array);
            }
            catch (RB expressionNotFoundException)
            {
                throw new uT("EXPR", gp.mh(expressionNotFoundException));
            }
            return result;
        }
    }
    /// <summary>
    /// FLOOR: parses one double, applies Math.Floor, and passes the result through the
    /// NumberParser.J overload that takes a double.
    /// </summary>
    internal class FloorFunction : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='FLOOR ( numeric_expression )' desc='Returns the largest integer less than or equal to the numeric expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='numeric_expression' desc='The expression of an indeterminate numeric data type except for the bit data type.' required='true' /><output desc='The largest integer less than or equal to the specified number.' xs:type='int'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 1;
            if (!ok)
            {
                throw FunctionErrors.O("FLOOR", "You must set one parameter.", new object[0]);
            }
            double[] values = new double[1];
            ok = NumberParser.J(args[0], values);
            if (!ok)
            {
                NumberParser.L("FLOOR", args[0]);
            }
            // For example, 2.7 floors to 2 and -2.3 floors to -3 before the NumberParser.J step.
            return Convert.ToString(NumberParser.J(Math.Floor(values[0])));
        }
    }
    /// <summary>
    /// FORMAT: formats the value as a date if up.L accepts it, otherwise as a decimal, and
    /// otherwise returns it unchanged.
    /// </summary>
    internal class VAX : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='FORMAT(value, format)' desc='Returns the value formatted with the specified format.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='value' desc='The string to format.' req='true' /><input name='format' desc='The string specifying the syntax of the date format.' req='true'/><output desc='The formatted string.'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            // A null array is rejected here as well; the other functions in this file read
            // args.Length directly.
            bool b = args != null && args.Length == 2;
            if (!b)
            {
                throw FunctionErrors.O(gp.mD(this), "Two parameters are required.", new object[0]);
            }
            string text = args[0];
            string text2 = args[1];
            string result;
            // Both the date parse and the date formatting sit inside this try, so an exception
            // from either one falls through to the number path.
            try
            {
                up upVar = up.L(text);
                result = upVar.vR(text2);
            }
            catch (Exception)
            {
                decimal num;
                // Number parsing uses NumberStyles.Any and the invariant culture, so input such as
                // 1,234.5 or (12) is accepted whatever the host culture. num.ToString then formats
                // with the current culture, and an invalid format string throws FormatException,
                // which is not caught here.
                b = decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out num);
                if (b)
                {
                    result = num.ToString(text2);
                }
                else
                {
                    // The text is neither a date nor a number, so the original text is returned as
                    // it is.
                    result = text;
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Holds pairs of English messages and their translations, and exposes helpers that pass the
    /// shared instance y to gV.K when building error text and exceptions.
    /// </summary>
    internal class FunctionErrors : Nq
    {
        /// <summary>
        /// The keys are the exact English texts that the functions pass as messages; a message with
        /// no key here stays in English.
        /// </summary>
        private NjI<string, string> translations = null;
        /// <summary>
        /// A shared instance created when the class initializes; V and O both pass this one.
        /// </summary>
        public static FunctionErrors y = new FunctionErrors();
        protected internal FunctionErrors()
        {
            // Keys that contain {0} keep the placeholder in their translation as well.
            this.translations = new NjI<string, string>();
            this.translations.eZ("You must set one parameter.", "1つのパラメータを設定する必要があります。");
            this.translations.eZ("You must provide an integer. Provided [{0}].", "整数を設定する必要があります。[{0}]が提供されています。");
            this.translations.eZ("Invalid date part string [{0}].", "datepartの文字列が無効です。[{0}]。");
            this.translations.eZ("At least one parameter is required.", "少なくとも1つのパラメータを設定する必要があります。");
            this.translations.eZ("You must set three parameters.", "3つのパラメータを設定する必要があります。");
            this.translations.eZ("The value is not a valid datetime. Provided [{0}].", "値は有効な日時ではありません。[{0}]が提供されています。");
            this.translations.eZ("Year is not yet supported.", "年はまだサポートされていません。");
            this.translations.eZ("Quarter is not yet supported.", "四半期はまだサポートされていません。");
            this.translations.eZ("Month is not yet supported.", "月はまだサポートされていません。");
            this.translations.eZ("Dayofyear is not yet supported.", "年間積算日はまだサポートされていません。");
            this.translations.eZ("Week is not yet supported.", "週はまだサポートされていません。");
            this.translations.eZ("Weekday is not yet supported.", "曜日はまだサポートされていません。");
            this.translations.eZ("Microsecond is not yet supported.", "マイクロ秒はまだサポートされていません。");
            this.translations.eZ("Nanosecond is not yet supported.", "ナノ秒はまだサポートされていません。");
            this.translations.eZ("Year is not a valid value.", "年の値が無効です。");
            this.translations.eZ("Month is not a valid value.", "月の値が無効です。");
            this.translations.eZ("Day is not a valid value.", "日付の値が無効です。");
            this.translations.eZ("TZoffset is not yet supported.", "TZoffsetはまだサポートされていません。");
            this.translations.eZ("The date part cannot be null.", "datepartの値をnullにすることはできません。");
            this.translations.eZ("Invalid date-time string.", "値は有効な日時文字列ではありません！");
            this.translations.eZ("Invalid date-part string.", "datepartの文字列が無効です！");
            this.translations.eZ("You must set at least two parameters.", "少なくとも2つのパラメータを設定する必要があります。");
            this.translations.eZ("You can set at most three parameters.", "最大で3つのパラメータを設定することができます。");
            this.translations.eZ("The datefirst parameter must be an integer from 1 to 7.", "datefirstパラメータの値は、1～7間の整数値である必要があります。");
            this.translations.eZ("Precision parameter is not valid.", "有効桁数の値が無効です。");
            this.translations.eZ("Fraction is not valid.", "小数部分の値が無効です。");
            this.translations.eZ("Seconds is not a valid value.", "秒の値が無効です。");
            this.translations.eZ("Minutes is not a valid value.", "分の値が無効です。");
            this.translations.eZ("Hour is not a valid value.", "時間の値が無効です。");
            this.translations.eZ("Eight parameters are required.", "8つのパラメータを設定する必要があります。");
            this.translations.eZ("Milliseconds are not a valid value.", "ミリ秒の値が無効です！");
            this.translations.eZ("You must set seven parameters.", "7つのパラメータを設定する必要があります。");
            this.translations.eZ("The value for month_to_add must be an integer.", "month_to_addは整数値である必要があります。");
            this.translations.eZ("tart_date is not a valid date.", "tart_dateは有効な日付ではありません。");
            this.translations.eZ("The value for start_date is not a valid date.", "start_dateは有効な日付ではありません。");
            this.translations.eZ("You must set two parameters.", "最大で2つのパラメータを設定することができます。");
            this.translations.eZ("The count value requires a positive number.", "集計する値に正数を設定する必要があります。");
            this.translations.eZ("Unable to cast [{0}] to a float.", "[{0}]を浮動小数点数にキャストできません。");
            this.translations.eZ("Unable to cast [{0}] to an integer.", "[{0}]を整数にキャストできません。");
            this.translations.eZ("Unable to cast [{0}] to number.", "[{0}]を数値にキャストできません。");
            this.translations.eZ("This argument requires a positive number. Provided: [{0}].", "この引数に正数を設定する必要があります。[{0}]が提供されています。");
            this.translations.eZ("You must provide a positive number for the repeat count.", "繰り返して集計するために正数を設定する必要があります。");
            this.translations.eZ("You must provide a positive number for the characters to count.", "集計する文字の値に正数を設定する必要があります。");
            this.translations.eZ("You must set five parameters.", "5つのパラメータを設定する必要があります。");
            this.translations.eZ("You must provide a positive number for the decimal parameter.", "小数のパラメータの値に正数を設定する必要があります。");
            this.translations.eZ("You must provide a number to convert.", "変換する数値を設定する必要があります。");
            this.translations.eZ("You must specify an integer for the start position.", "開始位置の値に整数を指定する必要があります。");
            this.translations.eZ("You must specify an integer for the length.", "長さの値に整数を指定する必要があります。");
            this.translations.eZ("You must specify a positive number for the length.", "長さの値に正数を指定する必要があります。");
            this.translations.eZ("No parameters are accepted.", "引数はありません。");
            this.translations.eZ("Two parameters are required.", "2つのパラメータを設定する必要があります。");
        }
        /// <summary>
        /// Returns the message unchanged unless language equals gV.aom and the stored translation
        /// does not satisfy gp.Va. A null language throws NullReferenceException from Equals.
        /// </summary>
        public string Y(string language, string message)
        {
            string text = message;
            bool flag = language.Equals(gV.aom);
            if (flag)
            {
                string text2 = this.translations.F(message);
                flag = gp.Va(text2);
                if (!flag)
                {
                    text = text2;
                }
            }
            return text;
        }
        /// <summary>
        /// Builds message text through gV.K with the shared instance; VAV uses it to build a gO
        /// that has no function name.
        /// </summary>
        public static string V(string message, params object[] args)
        {
            return gV.K(y, message, args);
        }
        /// <summary>
        /// Returns a uT rather than throwing it. Callers write throw FunctionErrors.O(...), so
        /// leaving out throw would let execution continue.
        /// </summary>
        public static uT O(string function, string message, params object[] args)
        {
            return gV.K(y, function, message, args);
        }
    }
    /// <summary>
    /// FROM_UNIXTIME: turns an epoch count into a date-time string. By default the count is in
    /// seconds and the pattern is yyyy-MM-dd HH:mm:ss.
    /// </summary>
    internal class FromUnixTimeFunction : FunctionBase, IFunctionInfo
    {
        public string ck()
        {
            return "<mirorel:info title='FROM_UNIXTIME(time, format, issecond)' desc='Returns a representation of the unix_timestamp argument as a value in 'YYYY-MM-DD HH:MM:SS' or YYYYMMDDHHMMSS format.  The default format value is expressed in the current time zone'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='time' desc='The time stamp value from epoch time, milliseconds is accepted.' required='true'/><input name='format' desc='The format of output.'/><input name='issecond' desc='Indicate the time stamp value is milliseconds to epoch time.'/><output desc='Returns a representation of the unix_timestamp argument as a value in 'YYYY-MM-DD HH:MM:SS' or YYYYMMDDHHMMSS format.' xsi:type='string'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool b = args.Length >= 1;
            if (!b)
            {
                throw FunctionErrors.O("FROM_UNIXTIME", "You must set at least one parameter.", new object[0]);
            }
            long num = gp.vE(args[0], -1L);
            string text = "";
            b = (args.Length > 1);
            if (b)
            {
                text = args[1];
            }
            // The third argument, read through gp.vb with true as its second argument, decides the
            // unit. flag starts true, so calls with one or two arguments multiply by 1000.
            bool flag = true;
            b = (args.Length > 2);
            if (b)
            {
                flag = gp.vb(args[2], true);
            }
            b = flag;
            if (b)
            {
                // Converts seconds to milliseconds for t: 1,600,000,000 becomes 1,600,000,000,000.
                num *= 1000L;
            }
            up upVar = this.t(num);
            // When gp.Va(text) is true the fixed pattern is used; otherwise the caller's format
            // string goes to vR.
            b = gp.Va(text);
            string result;
            if (b)
            {
                result = upVar.vR("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                result = upVar.vR(text);
            }
            return result;
        }
        /// <summary>
        /// Offsets the UTC epoch start by the given milliseconds and wraps the resulting DateTime
        /// in up. AddMilliseconds throws ArgumentOutOfRangeException when the result leaves
        /// DateTime's range, and that exception, like any other, is wrapped in gO.
        /// </summary>
        public up t(long milliseconds)
        {
            up result;
            try
            {
                // The epoch value is created with DateTimeKind.Utc, so the shifted value's Kind is
                // Utc when it reaches the up constructor.
                DateTime value = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                result = new up(value.AddMilliseconds((double)milliseconds));
            }
            catch (Exception inner)
            {
                throw new gO(inner);
            }
            return result;
        }
    }
    /// <summary>
    /// GETDATE: supplies only its description; argument handling and the returned value come from
    /// CurrentTimestampFunctionBase.
    /// </summary>
    internal class GetDateFunction : CurrentTimestampFunctionBase, IFunctionInfo
    {
        public override string ck()
        {
            return "<mirorel:info title='GETDATE()' desc='Returns the current time stamp of the database system as a datetime value. This value is equal to CURRENT_TIMESTAMP and SYSDATETIME.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><output desc='Returns current time stamp of the database system.' xs:type='datetime'/></mirorel:info>";
        }
    }
    /// <summary>
    /// SYSUTCDATETIME: takes no arguments and returns the current UTC time as text. ck is virtual
    /// so that VAq can replace the description while reusing cM.
    /// </summary>
    internal class VAE : FunctionBase, IFunctionInfo
    {
        public virtual string ck()
        {
            return "<mirorel:info title='SYSUTCDATETIME()' desc='Returns the current system date and time as a UTC datetime value. It is equal to GETUTCDATE.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><output desc='The current system date formatted as specified.' xs:type='datetime'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool ok = args.Length == 0;
            if (!ok)
            {
                throw FunctionErrors.O(gp.mD(this), "No parameters are accepted.", new object[0]);
            }
            // DateTime.ToString() with no format uses the current culture's general pattern, so
            // unlike the other date functions the layout depends on host settings.
            return DateTime.UtcNow.ToString();
        }
    }
    /// <summary>
    /// GETUTCDATE: evaluates the same way as VAE, with its own description.
    /// </summary>
    internal class VAq : VAE, IFunctionInfo
    {
        public override string ck()
        {
            return "<mirorel:info title='GETUTCDATE()' desc='Returns the current time stamp of the database system formatted as a UTC datetime value. This value is equal to SYSUTCDATETIME.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><output desc='The current time stamp of the database system formatted as a UTC datetime value.' xs:type='datetime'/></mirorel:info>";
        }
    }
    /// <summary>
    /// INDEXOF: forwards the text and one or two extra arguments to the shared NKc formatter; the
    /// description says -1 means not found.
    /// </summary>
    internal class VAm : FunctionBase, IFunctionInfo
    {
        /// <summary>
        /// Static, so one instance is shared by every VAm.
        /// </summary>
        private static NKc IndexFormatter = new NKc();
        public string ck()
        {
            return "<mirorel:info title='INDEXOF(expressionToSearch, expressionToFind [,start_location ])' desc='Returns the starting position of the specified expression in the character string.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='expressionToSearch' desc='The character expression, typically a column, to search.' req=true/><input name='expressionToFind' desc='The character expression to find.' req=true/><input name='start_location' desc='The optional character position to start searching for expressionToFind in expressionToSearch.'/><output desc='The starting position if found. Otherwise, returns -1.' xs:type='int'/></mirorel:info>";
        }
        public override string cM(string[] args)
        {
            bool flag = args.Length >= 2;
            if (!flag)
            {
                throw FunctionErrors.O(gp.mD(this), "You must set at least two parameters.", new object[0]);
            }
            flag = (args.Length <= 3);
            if (!flag)
            {
                throw FunctionErrors.O(gp.mD(this), "You can set at most three parameters.", new object[0]);
            }
            NKc nKc = VAm.IndexFormatter;
            string table = args[0];
            string[] array;
            // With exactly two arguments only the text to find is passed; with three, the start
            // position is passed as well, in the same order.
            flag = (args.Length == 2);
            if (flag)
            {
                array = new string[]
                {
                    args[1]
                };
            }
            else
            {
                array = new string[]
                {
                    args[1],
                    args[2]
                };
            }
            // The first argument, stored in table, is the text that is searched.
            return nKc.eu(table, array);
        }
    }
}
