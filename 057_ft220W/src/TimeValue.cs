/*
 * Stores a time as one millisecond count. The oCh overrides derive every component from that count
 * by division and remainder, and it also drives formatting, hashing and comparison.
 */
namespace ft220W
{
	using System;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal sealed class TimeValue : oCh
	{
		protected internal long totalMilliseconds;
		protected internal TimeValue(int days, int hours, int minutes, int seconds, int milliseconds)
		{
			// Days are multiplied as long. Example: 1 d 2 h 3 m 4 s 5 ms gives (86400 + 7200 + 180
			// + 4) * 1000 + 5 = 93784005.
			totalMilliseconds = (days * 24L * 3600 + hours * 3600 + minutes * 60 + seconds) * 1000 + milliseconds;
		}

		public override int SZ()
		{
			return (int)(totalMilliseconds / 24 / 3600 / 1000);
		}

		public override int qI()
		{
			return (int)(totalMilliseconds / 3600 / 1000 % 24);
		}

		public override int qU()
		{
			return (int)(totalMilliseconds / 60L / 1000L) % 60;
		}

		public override int qN()
		{
			return (int)(totalMilliseconds / 1000L) % 60;
		}

		public override int qb()
		{
			return (int)(totalMilliseconds % 1000);
		}

		public override long qc()
		{
			// The millisecond part expressed in nanoseconds, so 5 ms gives 5000000.
			return totalMilliseconds % 1000L * 1000000L;
		}

		public override TimeSpan qr()
		{
			return TimeSpan.FromMilliseconds(totalMilliseconds);
		}

		public override string Mo(BE settings) 
		{
			// A format from settings.Y wins; by default the fraction is shown only when the
			// millisecond part is nonzero.
			string format = settings.Y;
			if (format == null)
			{
				if (qb() == 0)
				{
					format = "HH:mm:ss";
				}
				else
				{
					format = "HH:mm:ss.fff";
				}
			}
			// Multiplying by 10000 turns milliseconds into 100-ns ticks, so the DateTime's
			// time-of-day carries the value.
			return DateTime.FromBinary(totalMilliseconds * 10000L).ToString(format);
		}

		public override int GetHashCode()
		{
			long value = totalMilliseconds;
			// Folds the high 32 bits into the low ones.
			return (int)value ^ (int)(value >> 32);
		}

        public override int Mp(oCh other)
		{
			if (other is TimeValue)
			{
				TimeValue time = (TimeValue)other;
				long difference = totalMilliseconds - time.totalMilliseconds;
				if (difference > 0L)
				{
					return 1;
				}
				if (difference < 0L)
				{
					return -1;
				}
				return 0;
			}
			return base.Mp(other);
		}

		public override int Mp(oCo other)
		{
			int days = 0;
			int hours = other.vt();
			int minutes = other.vE();
			int seconds = other.vm();
			int milliseconds = other.vP();
			// Combined with the constructor's weights, days fixed at zero, in int arithmetic.
			long otherMilliseconds = (days * 24 * 3600 + hours * 3600 + minutes * 60 + seconds) * 1000 + milliseconds;
			if (totalMilliseconds == otherMilliseconds)
			{
				return 0;
			}
			if (totalMilliseconds > otherMilliseconds)
			{
				return 1;
			}
			return -1;
		}
	}
}
