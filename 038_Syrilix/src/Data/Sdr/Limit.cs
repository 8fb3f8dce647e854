/*
 * Wraps a length limit where -1 means unrestricted and other values are bounds. Values come in
 * through implicit conversions from long or int and go out as int or long. The | operator merges
 * two limits into the tighter one.
 */
using System;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Data.Sdr
{
	public struct Limit
	{
		private readonly long _value;

		private Limit(long value)
		{
			_value = value;
		}

		public static implicit operator Limit(long value) 
		{
			if (value < -1)
			{
				throw ErrorHandling.CreateException(
					"The integer-value '{0}' is not allowed for a limit. Allowed values are positive integers and -1 for unrestricted!",
					value
				);
			}

			return new Limit(value);
		}

		public static implicit operator Limit(int value) 
		{
			return new Limit(value);
		}

		public static implicit operator int(Limit value)
		{
			return (int)value._value;
		}

		public static implicit operator long(Limit value)
		{
			return value._value;
		}

		public static Limit operator |(Limit itemLimit1, Limit itemLimit2)
		{
			if (itemLimit1.IsRestricted && itemLimit2.IsRestricted)
			{
				// Example: 10 | 20 gives 10, 10 | Unrestricted gives 10, and Unrestricted |
				// Unrestricted gives Unrestricted.
				return (Limit)Math.Min((int)itemLimit1, (int)itemLimit2);
			}
			if (itemLimit1.IsRestricted)
			{
				return itemLimit1;
			}
			return itemLimit2;
		}

		public override string ToString()
		{
			if (!IsRestricted)
			{
				return "Unrestricted";
			}
			return _value.ToString();
		}

		public bool IsRestricted
		{
			get { return (_value != Unrestricted); }
		}

		public static Limit Unrestricted
		{
			get { return (Limit)(-1); }
		}
	}
}
