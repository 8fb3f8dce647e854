/*
 * Wraps one raw CLR value with a kind chosen from its runtime type, and routes all cross-type
 * arithmetic, comparison and conversion through a 13 by 13 table of operator singletons that hold
 * no state: the left kind picks the row and the right kind picks the column. The static entry
 * points H, m, SK and D settle null operands first, so the operator table is reached only when no
 * side reports null through UW. Most mixed pairs are written once, and the mirrored pair
 * subclasses that class, swapping the operands and negating Subtract and Compare. Pairs with a
 * string side parse the string into the other side's type and pass the parsed result to FX on that
 * operand before using it. Conversion reads the row of the source kind and the column of the
 * target kind, and b takes that column from the kind of q's shared default value for a SQL type
 * code.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Globalization;
using System.Reflection;

namespace dlo220J
{
	/// <summary>
	/// Base for single typed values in the SQL engine. Each instance keeps a raw value plus a kind
	/// (ValueKind) picked from the value's runtime type, and all mixed-kind arithmetic, comparison and
	/// conversion is dispatched through the static operators table by the pair of kinds.
	/// </summary>
	abstract internal class TypedValue : IEvaluatorValue
	{
		// classification of types.
		public sealed class ValueKind : IComparable<ValueKind>
		{
			/// <summary>
			/// Each new kind takes the next value of the shared counter, so indexes follow the
			/// declaration order of the static fields below: F gets 0 and P gets 12. The operator
			/// table and DescribeType both depend on this order, so inserting or reordering a field
			/// shifts every kind after it and misroutes every dispatch.
			/// </summary>
			private ValueKind() { index = nextIndex++; }
            /// <summary>
            /// Kinds are ordered by index alone. The subtraction cannot overflow because every
            /// index lies between 0 and 12.
            /// </summary>
            public int CompareTo(ValueKind other) { return index - other.index; }
            
            /// <summary>
            /// The instance initializer runs before the constructor body, which then overwrites
            /// this 0 with the counter value.
            /// </summary>
            private int index = 0;
			/// <summary>
			/// Static initializers run in text order, so the counter is declared above the kind
			/// fields and already holds 0 when F is created.
			/// </summary>
			private static int nextIndex = 0;
			/// <summary>
			/// ClassifyType gives this kind to byte values; index 0 makes it the first row and the
			/// first column of the operator table.
			/// </summary>
			public static readonly ValueKind F = new ValueKind();
			public static readonly TypedValue.ValueKind C = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind J = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind b = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind R = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind D = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind W = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind K = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind Q = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind O = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind Y = new TypedValue.ValueKind();
			public static readonly TypedValue.ValueKind X = new TypedValue.ValueKind();
			/// <summary>
			/// The last kind created, index 12. ClassifyType gives it to null and to every runtime
			/// type that it does not list, and its whole row and column in the operator table hold
			/// DefaultOperator.
			/// </summary>
			public static readonly TypedValue.ValueKind P = new TypedValue.ValueKind();
			/// <summary>
			/// The index is used directly as an array subscript into operators through UO, so it
			/// must stay within 0..12 for dispatch to work.
			/// </summary>
			public int k() { return index; }
			
		}

		/// <summary>
		/// One shared default value per SQL type code, handed out by q. Each is built once when the
		/// class initializes, so every caller of q gets the same instance. Within this file, b
		/// reads only the kind of the returned value, not its payload.
		/// </summary>
		private sealed class DefaultValues
		{
			public static readonly IEvaluatorValue ByteValue = new PlainValue((byte)0);
			public static readonly IEvaluatorValue ShortValue = new PlainValue((short)0);
			public static readonly IEvaluatorValue IntValue = new PlainValue(0);
			public static readonly IEvaluatorValue LongValue = new PlainValue(0L);
			public static readonly IEvaluatorValue FloatValue = new PlainValue(0f);
			public static readonly IEvaluatorValue DoubleValue = new PlainValue(0d);
			public static readonly IEvaluatorValue StringValue = new PlainValue("");
			public static readonly IEvaluatorValue BooleanValue = new PlainValue(true);
			/// <summary>
			/// DateTime.Now is read only once, at type initialization, so this value keeps that
			/// moment rather than the time of each call.
			/// </summary>
			public static readonly IEvaluatorValue DateValue = new PlainValue(System.DateTime.Now);
			public static readonly IEvaluatorValue DecimalValue = new PlainValue(new Decimal(0));
			/// <summary>
			/// A one-element zero array is enough here, because b uses only the kind (binary) of
			/// this value.
			/// </summary>
			public static readonly IEvaluatorValue BinaryValue = new PlainValue(new byte[1]);
			public static readonly IEvaluatorValue TimeValue = new PlainValue(TimeOfDayValue.p(0,0,0,0));
			/// <summary>
			/// A null payload classifies as kind P, whose column is all DefaultOperator. So b with
			/// an unmapped type code returns the input value unchanged.
			/// </summary>
			public static readonly IEvaluatorValue NullValue = new PlainValue((Object)null);
		}

		/// <summary>
		/// storedType and storedValue are written only together, in Assign, so the kind used for
		/// dispatch always matches the current raw value.
		/// </summary>
		private ValueKind storedType;
		private object storedValue = null;

		/// <summary>
		/// Date and string operators pass another operand's US result as the SQL type code when
		/// they parse a string literal.
		/// </summary>
		public abstract int US();
		
		/// <summary>
		/// Operators cast this result straight to the CLR type implied by the kind, so the raw
		/// value's type must match the kind chosen for it.
		/// </summary>
		public virtual object Uc() { return storedValue; }
		/// <summary>
		/// Replacing the value through Assign also reclassifies it, so UO reflects the new type
		/// right after this call.
		/// </summary>
		public virtual void FQ(object value) { Assign(value); }
		/// <summary>
		/// Operators pass each parsed or reduced value to FX on the operand they parsed. On this
		/// base class the call has no effect unless a subclass overrides it.
		/// </summary>
		public virtual void FX(object value)
		{
		}

		public override int GetHashCode()
		{
			// Every null value hashes to -1. Otherwise the hash comes from the raw value alone, so
			// two wrappers with equal raw values hash the same.
			return (UW() ) ? -1 : storedValue.GetHashCode();
		}

		public virtual bool C(IEvaluatorValue other, EvaluationContext context)
		{
			// Equality means SK returns 0, so it follows the cross-kind rules. For example, int 5
			// and the string "5" are equal, because IntStringOperator parses the string before
			// comparing.
			return SK(other, context) == 0;
		}

		public virtual bool UW()
		{
			return storedValue == null;
		}

		public virtual int SK(IEvaluatorValue other, EvaluationContext context)
		{
			// Any exception thrown during dispatch is caught and rethrown with both type names: a
			// parse failure, an invalid cast, or an incompatible pair.
			try
			{
				// When the other side is null: the result is 0 if this side is null too, and
				// int.MaxValue otherwise. When only this side is null, the result is
				// -int.MaxValue. Nulls therefore sort below every value. Only when both sides have
				// values does the code index the table, with this kind as the row and the other
				// kind as the column. -int.MaxValue negates back to int.MaxValue without overflow.
				return (((other == null) || other.UW() ) ? ((UW() ) ? 0 : int.MaxValue) : ((UW() ) ? -int.MaxValue : operators[UO()][other.UO()].Compare(this, other, context)));
			}
			catch (System.Exception ex)
			{
				string thisType = TypedValue.DescribeType(this);
				string otherType = TypedValue.DescribeType(other);
				// The message names the other operand's type first and this one's second. The
				// original exception is attached as the inner exception.
				throw new System.Exception(new StringBuilder("Cannot compare data type of ").Append(otherType).Append(" to ").Append(thisType).Append(" [").Append(ex.Message).Append("]").ToString(), ex);
			}
		}
		
		private static TypedValue.ValueKind ClassifyType(object value)
		{
			// Each type test is exclusive, so their order only affects speed. Null and every
			// unlisted type, such as char, uint or Guid, get P. A uint compared with an int
			// therefore lands in DefaultOperator and fails its type check.
			return ((value != null) ? ((value is long) ? TypedValue.ValueKind.b : ((value is int) ? TypedValue.ValueKind.J : ((value is double) ? TypedValue.ValueKind.D : ((value is float) ? TypedValue.ValueKind.R : ((value is bool) ? TypedValue.ValueKind.K : ((value is string) ? TypedValue.ValueKind.W : ((value is System.DateTime) ? TypedValue.ValueKind.Q : ((value is short) ? TypedValue.ValueKind.C : ((value is byte) ? TypedValue.ValueKind.F : ((value is System.Decimal) ? TypedValue.ValueKind.O : ((value is byte[]) ? TypedValue.ValueKind.Y : ((value is TimeOfDayValue) ? TypedValue.ValueKind.X : TypedValue.ValueKind.P)))))))))))) : TypedValue.ValueKind.P);
		}

		public static IEvaluatorValue H(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
		{
			// When either side reports null, the result is a new null value and no operator runs.
			// Otherwise Add's result is wrapped in a new PlainValue and classified by its own
			// runtime type. For example, byte 200 plus byte 100 gives int 300, because C# promotes
			// byte addition to int. Operators whose Add returns null (date, time, binary and the
			// default pairs) also produce a null value.
			return ((left.UW() || right.UW()) ? ((IEvaluatorValue)new PlainValue(null)) : new PlainValue(operators[left.UO()][right.UO()].Add(left, right, context)));
		}

		public static IEvaluatorValue m(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
		{
			// Same null rule as H. Numeric pairs give a true difference, but the date, time,
			// binary and default pairs return their comparison result from Subtract, so m of two
			// dates yields an int whose sign orders them, not a duration.
			return ((left.UW() || right.UW()) ? ((IEvaluatorValue)new PlainValue(null)) : new PlainValue(operators[left.UO()][right.UO()].Subtract(left, right, context)));
		}

		public static IEvaluatorValue T(IEvaluatorValue value, long divisor)
		{
			// A null value, a null wrapper or a zero divisor gives SqlNullValue.c instead of throwing.
			if ((value == null) || value.UW() || divisor == 0)
			{
				return SqlNullValue.c;
			}
			// The raw value is read only after the null checks above, so every cast below works on
			// a boxed non-null value.
			object raw = value.Uc();
			if (raw is System.Single)
			{
				// Float and the integral kinds are widened to double before dividing, so there is
				// no integer division: int 7 divided by 2 gives 3.5 as a double.
				return new PlainValue(((double)(System.Single)raw / divisor));
			}
			if (raw is System.Double)
			{
				return new PlainValue(((System.Double)raw / divisor));
			}
			if (raw is System.Int16)
			{
				return new PlainValue(((double)(System.Int16)raw / divisor));
			}
			if (raw is System.Int32)
			{
				return new PlainValue(((double)(System.Int32)raw / divisor));
			}
			if (raw is System.Int64)
			{
				return new PlainValue(((double)(System.Int64)raw / divisor));
			}
			if (raw is System.Byte)
			{
				return new PlainValue(((double)(System.Byte)raw / divisor));
			}
			if (raw is System.Decimal)
			{
				// Decimal stays decimal; the long divisor converts implicitly, so 1m divided by 4
				// gives 0.25m.
				return new PlainValue(((System.Decimal)raw / divisor));
			}
			// Non-numeric kinds such as string, date or binary also give SqlNullValue.c.
			return SqlNullValue.c;
		}
		
		public static IEvaluatorValue q(int sqlType, EvaluationContext context)
		{
			// Code 2 is tested twice. The first test also requires context.tp(), so swapping the
			// two tests would make TimeValue unreachable. Because && short-circuits, context is
			// touched only for code 2, and any other code works with a null context. Codes 5, 6
			// and 17 share DateValue, and codes 7 and 21 share DecimalValue. Any unmapped code
			// gets NullValue.
			return ((sqlType == 2 && context.tp()) ? TypedValue.DefaultValues.TimeValue
				: ((sqlType == 2) ? TypedValue.DefaultValues.ByteValue
				: ((sqlType == 16) ? TypedValue.DefaultValues.StringValue
				: ((sqlType == 11) ? TypedValue.DefaultValues.IntValue
				: ((sqlType == 12) ? TypedValue.DefaultValues.LongValue
				: ((sqlType == 10) ? TypedValue.DefaultValues.ShortValue
				: ((sqlType == 3) ? TypedValue.DefaultValues.BooleanValue
				: ((sqlType == 15) ? TypedValue.DefaultValues.FloatValue
				: ((sqlType == 8) ? TypedValue.DefaultValues.DoubleValue
				: (((sqlType == 7) || (sqlType == 21)) ? TypedValue.DefaultValues.DecimalValue
				: ((sqlType == 6) ? TypedValue.DefaultValues.DateValue
				: ((sqlType == 5) ? TypedValue.DefaultValues.DateValue
				: ((sqlType == 17) ? TypedValue.DefaultValues.DateValue
				: ((sqlType == 1) ? TypedValue.DefaultValues.BinaryValue
				: TypedValue.DefaultValues.NullValue))))))))))))));
		}

		public static IEvaluatorValue D(IEvaluatorValue value, int targetKind, int sqlType, EvaluationContext context)
		{
			try
			{
				// A null reference or a value reporting null through UW is returned as the same
				// instance. Otherwise the source kind picks the row and targetKind the column.
				// Example: string "42" with target 2 reaches StringIntOperator.ConvertValue and
				// becomes int 42. An int with target 6 reaches IntStringOperator.ConvertValue,
				// which returns it unchanged, so it stays an int. A targetKind outside 0..12
				// throws IndexOutOfRangeException, which is wrapped below.
				return ((value == null || value.UW()) ? value : operators[value.UO()][targetKind].ConvertValue(value, sqlType, context));
			}
			catch (System.Exception ex)
			{
				// value is not null here, because null input returns before dispatch.
				string typeName = TypedValue.DescribeType(value);
				throw new System.Exception(new StringBuilder("Cannot convert value of type ").Append(typeName).Append(" [").Append(ex.Message).Append("]").ToString(), ex);
			}
		}

		public static IEvaluatorValue b(IEvaluatorValue value, int sqlType, EvaluationContext context)
		{
			// Trace for code 6 with a string operand: q gives DateValue of kind 8, operators[6][8]
			// is StringDateOperator, and it parses the string with code 6. With code 1 and a byte
			// array, operators[10][10] is BinaryBinaryOperator, which converts the bytes to an int
			// hash. With an unmapped code, column 12 returns the input unchanged.
			return D(value, q(sqlType, context).UO(), sqlType, context);
		}

		public int UO()
		{
			// Reads the stored kind's index, which Assign keeps in step with the value.
			return storedType.k();
		}

		/// <summary>
		/// DateTimeValue values are normalized before classification, so no stored value is ever of type DateTimeValue.
		/// </summary>
		protected TypedValue(object value, bool preferTime)
		{
			// Assign must receive the normalized value: a raw DateTimeValue would classify as P
			// and route every operation through DefaultOperator.
			value = NormalizeValue(value, preferTime);
			this.Assign(value);
		}

		
		private void Assign(object value)
		{
			// The kind is computed from the same object that is stored next. This is the only
			// place either field is written.
			storedType = ClassifyType(value);
			storedValue = value;
		}

		
		/// <summary>
		/// Adjusts a DateTimeValue in place for the target SQL type code. Code 6 leaves it unchanged, code 17
		/// calls Cs(2), code 5 calls Cs(1), and any other code leaves it unchanged.
		/// </summary>
		public static void m(dlo220J.DateTimeValue dateValue, int sqlType)
		{
			if (sqlType == 6)
			{
				return;
			}
			if (sqlType == 17)
			{
				dateValue.Cs(2);
			}
			else if (sqlType == 5)
			{
				dateValue.Cs(1);
			}
		}

		
		/// <summary>
		/// A DateTimeValue becomes a TimeOfDayValue when preferTime is set and dc() returns 2. Every other DateTimeValue becomes a
		/// DateTime through dN(). Values that are not DateTimeValue pass through unchanged.
		/// </summary>
		private static object NormalizeValue(object value, bool preferTime)
		{
			object result;
			if (!(value is dlo220J.DateTimeValue))
			{
				result = value;
			}
			else
			{
				dlo220J.DateTimeValue dateValue = (dlo220J.DateTimeValue)value;
				// The cast to object gives the two branches (TimeOfDayValue and DateTime) a common
				// type for the conditional expression.
				result = ((preferTime && dateValue.dc() == 2) ? ToTime(dateValue) : (object)dateValue.dN());
			}
			return result;
		}

		
		/// <summary>
		/// Builds a TimeOfDayValue from the four parts of the DateTimeValue, in the order dv, dy, dk, dm.
		/// </summary>
		private static TimeOfDayValue ToTime(dlo220J.DateTimeValue dateValue)
		{
			return TimeOfDayValue.p(dateValue.dv(), dateValue.dy(), dateValue.dk(), dateValue.dm());
		}

		
		private static string DescribeType(IEvaluatorValue value)
		{
			// The kind index is matched against each ValueKind in turn to produce the short type
			// names used in error messages.
			int kind = value.UO();
			string result;
			if (kind == TypedValue.ValueKind.F.k())
			{
				result = "byte";
			}
			else if (kind == TypedValue.ValueKind.C.k())
			{
				result = "short";
			}
			else if (kind == TypedValue.ValueKind.J.k())
			{
				result = "integer";
			}
			else if (kind == TypedValue.ValueKind.b.k())
			{
				result = "long";
			}
			else if (kind == TypedValue.ValueKind.R.k())
			{
				result = "float";
			}
			else if (kind == TypedValue.ValueKind.D.k())
			{
				result = "double";
			}
			else if (kind == TypedValue.ValueKind.W.k())
			{
				result = "string";
			}
			else if (kind == TypedValue.ValueKind.K.k())
			{
				result = "boolean";
			}
			else if (kind == TypedValue.ValueKind.Q.k())
			{
				result = "date";
			}
			else if (kind == TypedValue.ValueKind.O.k())
			{
				result = "decimal";
			}
			else if (kind == TypedValue.ValueKind.Y.k())
			{
				result = "binary";
			}
			else if (kind == TypedValue.ValueKind.X.k())
			{
				result = "time";
			}
			else
			{
				// Kind P falls back to the CLR type name of the raw value, for example
				// "System.Guid" for a Guid.
				result = value.Uc().GetType().ToString();
			}
			return result;
		}

		
		/// <summary>
		/// Built once when the type initializes. Every cell holds a singleton with no instance
		/// fields, so all per-call data arrives through parameters.
		/// </summary>
		private static TypedValue.TypeOperator[][] operators = CreateOperators();

		
		/// <summary>
		/// Builds a 13 by 13 table: the row is the left kind and the column is the right kind, in
		/// ValueKind index order (byte, short, int, long, float, double, string, bool, date, decimal,
		/// binary, time, other).
		/// </summary>
		private static TypedValue.TypeOperator[][] CreateOperators()
		{
			// The size 13 must equal the number of ValueKind fields, or indexing by UO will go out of
			// range.
			TypedValue.TypeOperator[][] array = new TypedValue.TypeOperator[13][];
			// Row 0, byte on the left: explicit operators for the numeric, string and bool
			// columns. Date, binary, time and other fall to DefaultOperator, which accepts only
			// values of assignable CLR types.
			array[0] = new TypedValue.TypeOperator[]
			{
				TypedValue.ByteByteOperator.Instance,
				TypedValue.ByteShortOperator.Instance,
				TypedValue.ByteIntOperator.Instance,
				TypedValue.ByteLongOperator.Instance,
				TypedValue.ByteFloatOperator.Instance,
				TypedValue.ByteDoubleOperator.Instance,
				TypedValue.ByteStringOperator.Instance,
				TypedValue.ByteBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.ByteDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 1, short on the left. Each cell either mirrors the byte row's class
			// (ShortByteOperator subclasses ByteShortOperator) or is the primary class for short.
			array[1] = new TypedValue.TypeOperator[]
			{
				TypedValue.ShortByteOperator.Instance,
				TypedValue.ShortShortOperator.Instance,
				TypedValue.ShortIntOperator.Instance,
				TypedValue.ShortLongOperator.Instance,
				TypedValue.ShortFloatOperator.Instance,
				TypedValue.ShortDoubleOperator.Instance,
				TypedValue.ShortStringOperator.Instance,
				TypedValue.ShortBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.ShortDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 2, int on the left. Cells before the diagonal are mirrored subclasses; cells
			// after it are primary classes.
			array[2] = new TypedValue.TypeOperator[]
			{
				TypedValue.IntByteOperator.Instance,
				TypedValue.IntShortOperator.Instance,
				TypedValue.IntIntOperator.Instance,
				TypedValue.IntLongOperator.Instance,
				TypedValue.IntFloatOperator.Instance,
				TypedValue.IntDoubleOperator.Instance,
				TypedValue.IntStringOperator.Instance,
				TypedValue.IntBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.IntDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 3, long on the left. The byte, short and int cells are mirrors of the
			// corresponding *Long operators.
			array[3] = new TypedValue.TypeOperator[]
			{
				TypedValue.LongByteOperator.Instance,
				TypedValue.LongShortOperator.Instance,
				TypedValue.LongIntOperator.Instance,
				TypedValue.LongLongOperator.Instance,
				TypedValue.LongFloatOperator.Instance,
				TypedValue.LongDoubleOperator.Instance,
				TypedValue.LongStringOperator.Instance,
				TypedValue.LongBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.LongDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 4, float on the left. Every numeric cell except the diagonal and decimal mirrors
			// an integral *Float class.
			array[4] = new TypedValue.TypeOperator[]
			{
				TypedValue.FloatByteOperator.Instance,
				TypedValue.FloatShortOperator.Instance,
				TypedValue.FloatIntOperator.Instance,
				TypedValue.FloatLongOperator.Instance,
				TypedValue.FloatFloatOperator.Instance,
				TypedValue.FloatDoubleOperator.Instance,
				TypedValue.FloatStringOperator.Instance,
				TypedValue.FloatBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.FloatDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 5, double on the left. The float cell mirrors DoubleFloatOperator the other way
			// round: DoubleFloatOperator is the primary class and FloatDoubleOperator subclasses
			// it.
			array[5] = new TypedValue.TypeOperator[]
			{
				TypedValue.DoubleByteOperator.Instance,
				TypedValue.DoubleShortOperator.Instance,
				TypedValue.DoubleIntOperator.Instance,
				TypedValue.DoubleLongOperator.Instance,
				TypedValue.DoubleFloatOperator.Instance,
				TypedValue.DoubleDoubleOperator.Instance,
				TypedValue.DoubleStringOperator.Instance,
				TypedValue.DoubleBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DoubleDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 6, string on the left: the only row with a date cell and a time cell besides the
			// date and time rows, so only strings can be parsed into dates or times.
			// String-to-string uses StringStringOperator.
			array[6] = new TypedValue.TypeOperator[]
			{
				TypedValue.StringByteOperator.Instance,
				TypedValue.StringShortOperator.Instance,
				TypedValue.StringIntOperator.Instance,
				TypedValue.StringLongOperator.Instance,
				TypedValue.StringFloatOperator.Instance,
				TypedValue.StringDoubleOperator.Instance,
				TypedValue.StringStringOperator.Instance,
				TypedValue.StringBoolOperator.Instance,
				TypedValue.StringDateOperator.Instance,
				TypedValue.StringDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.StringTimeOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 7, bool on the left. Bool against bool uses DefaultOperator; both values are
			// bool, which is IComparable, so false orders below true.
			array[7] = new TypedValue.TypeOperator[]
			{
				TypedValue.BoolByteOperator.Instance,
				TypedValue.BoolShortOperator.Instance,
				TypedValue.BoolIntOperator.Instance,
				TypedValue.BoolLongOperator.Instance,
				TypedValue.BoolFloatOperator.Instance,
				TypedValue.BoolDoubleOperator.Instance,
				TypedValue.BoolStringOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.BoolDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 8, date on the left: only the string, date and time columns have dedicated
			// operators. A date against a number reaches DefaultOperator and throws because the
			// CLR types are unrelated.
			array[8] = new TypedValue.TypeOperator[]
			{
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DateStringOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DateDateOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DateAndTimeOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 9, decimal on the left. Every mixed class here derives from
			// DecimalDecimalOperator and converts the right side to decimal before the arithmetic.
			array[9] = new TypedValue.TypeOperator[]
			{
				TypedValue.DecimalByteOperator.Instance,
				TypedValue.DecimalShortOperator.Instance,
				TypedValue.DecimalIntOperator.Instance,
				TypedValue.DecimalLongOperator.Instance,
				TypedValue.DecimalFloatOperator.Instance,
				TypedValue.DecimalDoubleOperator.Instance,
				TypedValue.DecimalStringOperator.Instance,
				TypedValue.DecimalBoolOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DecimalDecimalOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 10, binary on the left: only binary against binary is supported. Every other
			// column is DefaultOperator.
			array[10] = new TypedValue.TypeOperator[]
			{
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.BinaryBinaryOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 11, time on the left: string, date and time columns have operators; the rest use
			// DefaultOperator.
			array[11] = new TypedValue.TypeOperator[]
			{
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.TimeStringOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.TimeDateOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.TimeTimeOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			// Row 12, kind P: every cell is DefaultOperator, so values of unlisted types compare
			// only with values of assignable type and always convert to themselves.
			array[12] = new TypedValue.TypeOperator[]
			{
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance,
				TypedValue.DefaultOperator.Instance
			};
			return array;
		}

		
		/// <summary>
		/// The left argument is always of the row kind and the right of the column kind, and
		/// implementations unbox Uc() directly. An entry placed in the wrong cell therefore raises
		/// InvalidCastException at the first use. ConvertValue gets only the value; its row gives
		/// the source kind and its column gives the target.
		/// </summary>
		private abstract class TypeOperator
		{
			public abstract object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context);

			
			public abstract object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context);

			
			public abstract int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context);

			
			public abstract IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context);
		}

		/// <summary>
		/// Fallback for unsupported pairs, and base class for the date, string-string and binary
		/// operators, which inherit its null-returning Add.
		/// </summary>
		private class DefaultOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.DefaultOperator Instance = new TypedValue.DefaultOperator();

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}

			
			/// <summary>
			/// Shared by Subtract and Compare. It succeeds only when one runtime type is assignable
			/// from the other, so a DateTime against an int throws "Impossible to cast type of date
			/// to integer for value '...'".
			/// </summary>
			private int CompareObjects(IEvaluatorValue left, IEvaluatorValue right)
			{
				object leftValue = left.Uc();
				object rightValue = right.Uc();
				if (!(leftValue.GetType().IsAssignableFrom(rightValue.GetType()) || rightValue.GetType().IsAssignableFrom(leftValue.GetType())))
				{
					string leftType = TypedValue.DescribeType(left);
					string rightType = TypedValue.DescribeType(right);
					throw new System.Exception(string.Concat(new string[]
					{
						"Impossible to cast type of ",
						leftType,
						" to ",
						rightType,
						" for value '",
						leftValue.ToString(),
						"'"
					}));
				}
				int result;
				if (leftValue is System.IComparable && rightValue is System.IComparable)
				{
					// Uses the left value's CompareTo, so the order comes from the left operand's
					// type.
					result = ((System.IComparable)leftValue).CompareTo(rightValue);
				}
				else
				{
					// For values that are not IComparable, only the hash codes decide; two values
					// with equal hash codes compare as 0.
					result = leftValue.GetHashCode() - rightValue.GetHashCode();
				}
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Subtract returns the comparison result, boxed as an int, not a difference.
				object result = this.CompareObjects(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = this.CompareObjects(left, right);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Returns the same instance, so any conversion routed here keeps the original
				// kind.
				IEvaluatorValue result = value;
				return result;
			}
		}

	
		/// <summary>
		/// Base for the date-against-string operators, which reuse CompareDates and ParseDate. Add
		/// is inherited from DefaultOperator and yields null.
		/// </summary>
		private class DateDateOperator : TypedValue.DefaultOperator
		{
			
			public static readonly new TypedValue.DateDateOperator Instance = new TypedValue.DateDateOperator();

			
			protected int CompareDates(System.DateTime left, System.DateTime right)
			{
				// Both sides are converted to UTC first. DateTime.ToUniversalTime treats
				// Unspecified kind as local and leaves UTC values unchanged, so a local value and
				// a UTC value for the same instant compare as 0.
				int result = System.DateTime.Compare(left.ToUniversalTime(), right.ToUniversalTime());
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Returns the ordering of the two dates as an int, not a TimeSpan.
				object result = this.Compare(left, right, context);
				return result;
			}

			
			protected System.DateTime ParseDate(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				object raw = value.Uc();
				// Convert.ToString turns the raw value into the literal that gets parsed, so
				// non-string values are parsed through their text form.
				string literal = System.Convert.ToString(raw);
				// Every code other than 17 is parsed as 6; for example, sqlType 5 parses as 6. A
				// result that is not a DateTimeValue raises InvalidCastException, and a null
				// result gives the error below.
				dlo220J.DateTimeValue parsed = (dlo220J.DateTimeValue)context.Lp(true).w(literal, (sqlType == 17) ? 17 : 6, 0);
				if (parsed == null)
				{
					throw new System.Exception("Wrong date/time/timestamp literal.");
				}
				// Only the DateTime from dN is kept; the parsed DateTimeValue itself is discarded.
				System.DateTime result = parsed.dN();
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Both raw values must be DateTime; ParseDate is not used on this path.
				System.DateTime leftDate = (System.DateTime)left.Uc();
				System.DateTime rightDate = (System.DateTime)right.Uc();
				int result = this.CompareDates(leftDate, rightDate);
				return result;
			}
		}

		/// <summary>
		/// String on the left, date on the right. The string is parsed on every comparison, and the
		/// right operand's US value sets the type code.
		/// </summary>
		private sealed class StringDateOperator : TypedValue.DateDateOperator
		{
			
			public static readonly new TypedValue.StringDateOperator Instance = new TypedValue.StringDateOperator();

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The left string is parsed first. If parsing throws, FX is not called and SK
				// wraps the error.
				System.DateTime dateTime = this.ParseDate(left, right.US(), context);
				System.DateTime rightDate = (System.DateTime)right.Uc();
				// The parsed DateTime is passed to the left operand's FX before the comparison
				// runs.
				left.FX(dateTime);
				int result = this.CompareDates(dateTime, rightDate);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The requested sqlType is used, so b with code 17 and b with code 6 parse the
				// same string differently.
				IEvaluatorValue result = new PlainValue(this.ParseDate(value, sqlType, context));
				return result;
			}
		}

		
		/// <summary>
		/// Date on the left and string on the right: the mirror of StringDateOperator, parsing the
		/// right side with the left operand's US value.
		/// </summary>
		private sealed class DateStringOperator : TypedValue.DateDateOperator
		{
			
			public static readonly new TypedValue.DateStringOperator Instance = new TypedValue.DateStringOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				System.DateTime leftDate = (System.DateTime)left.Uc();
				System.DateTime dateTime = this.ParseDate(right, left.US(), context);
				// The parsed right-hand date is passed to the right operand's FX, matching what
				// StringDateOperator does for the left.
				right.FX(dateTime);
				int result = this.CompareDates(leftDate, dateTime);
				return result;
			}


			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a date to the string kind keeps the DateTime unchanged.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are strings. Subtract is inherited from DefaultOperator, so m of two strings
		/// gives the result of string.CompareTo, not the EvaluatorStringComparer ordering used by
		/// Compare.
		/// </summary>
		private sealed class StringStringOperator : TypedValue.DefaultOperator
		{
			
			public static readonly new TypedValue.StringStringOperator Instance = new TypedValue.StringStringOperator();

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Plain concatenation: "ab" plus "cd" gives "abcd". Both raw values must be
				// strings, or the casts throw.
				object result = (string)left.Uc() + (string)right.Uc();
				return result;
			}

			
			/// <summary>
			/// context.tQ() switches between two EvaluatorStringComparer comparison routines, EvaluatorStringComparer.m when it is set and
			/// EvaluatorStringComparer.N when it is not.
			/// </summary>
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = (context.tQ() ) ? EvaluatorStringComparer.m((string)left.Uc(), (string)right.Uc()) : EvaluatorStringComparer.N((string)left.Uc(), (string)right.Uc());
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				string text = System.Convert.ToString(value.Uc());
				// Lower-casing happens only when context.tQ() is true. string.ToLower uses the
				// current culture.
				IEvaluatorValue result = new PlainValue((context.tQ() ) ? text.ToLower() : text);
				return result;
			}
		}

		/// <summary>
		/// Short on the left and float on the right. FloatShortOperator derives from it for the
		/// mirrored pair.
		/// </summary>
		private class ShortFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortFloatOperator Instance = new TypedValue.ShortFloatOperator();

			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// The short widens to float, so the result is a float.
				float result = (System.Int16)left.Uc() - (float)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Gives a boxed float: short 3 plus 0.5f gives 3.5f.
				object result = (System.Int16)left.Uc() + (float)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (System.Int16)left.Uc();
				float rightNumber = (float)right.Uc();
				// Any comparison with NaN is false, so a NaN on either side yields -1 rather than
				// 0.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts a short to a float without loss, because every short value fits exactly
				// in a float.
				IEvaluatorValue result = new PlainValue((System.Single)((System.Int16)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Int on the left and float on the right; FloatIntOperator derives from it.
		/// </summary>
		private class IntFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.IntFloatOperator Instance = new TypedValue.IntFloatOperator();


			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// The int widens to float, which holds integers exactly only up to 2 to the 24th.
				float result = (System.Int32)left.Uc() - (float)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int32)left.Uc() + (float)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (System.Int32)left.Uc();
				float rightNumber = (float)right.Uc();
				// Precision loss affects the result: 16777217 becomes 16777216f, so it compares
				// equal to 16777216f. NaN yields -1.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The same precision limit applies: ints above 2 to the 24th may be rounded.
				IEvaluatorValue result = new PlainValue((System.Single)((System.Int32)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Short on the left and double on the right; the widening is exact. DoubleShortOperator
		/// derives from it.
		/// </summary>
		private class ShortDoubleOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortDoubleOperator Instance = new TypedValue.ShortDoubleOperator();


			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (System.Int16)left.Uc() - (double)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int16)left.Uc() + (double)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (System.Int16)left.Uc();
				double rightNumber = (double)right.Uc();
				// A NaN on the right yields -1, because both equality and greater-than are false.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Double)((System.Int16)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Int on the left and double on the right. Every int is exact in a double, so only NaN
		/// breaks the ordering, yielding -1.
		/// </summary>
		private class IntDoubleOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.IntDoubleOperator Instance = new TypedValue.IntDoubleOperator();

			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (System.Int32)left.Uc() - (double)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int32)left.Uc() + (double)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (System.Int32)left.Uc();
				double rightNumber = (double)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Double)((System.Int32)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Base for the number-against-bool and string-against-bool pairs. Add and Subtract always
		/// throw; each subclass supplies Compare and ConvertValue.
		/// </summary>
		private abstract class IncompatibleOperator : TypedValue.TypeOperator
		{

			/// <summary>
			/// Builds "Cannot cast data type of &lt;left&gt; to &lt;right&gt; for value '&lt;left
			/// value&gt;'". It calls ToString on the left raw value, which H and m have already
			/// checked for null.
			/// </summary>
			private void ThrowIncompatible(IEvaluatorValue left, IEvaluatorValue right)
			{
				string leftType = TypedValue.DescribeType(left);
				string rightType = TypedValue.DescribeType(right);
				throw new System.Exception(string.Concat(new string[]
				{
					"Cannot cast data type of ",
					leftType,
					" to ",
					rightType,
					" for value '",
					left.Uc().ToString(),
					"'"
				}));
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// ThrowIncompatible always throws, so the null below is never returned.
				this.ThrowIncompatible(left, right);
				object result = null;
				return result;
			}

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				this.ThrowIncompatible(left, right);
				object result = null;
				return result;
			}
		}

		/// <summary>
		/// Short on the left and bool on the right. BoolShortOperator derives from it and inherits
		/// the throwing Add and Subtract.
		/// </summary>
		private class ShortBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.ShortBoolOperator Instance = new TypedValue.ShortBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Any non-zero short counts as true: short -3 against true gives 1 - 1 = 0
				// (equal), and 0 against true gives -1.
				int leftFlag = ((System.Int16)left.Uc() != 0) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Only exactly 1 converts to true, so short 2 converts to false even though it
				// compares equal to true.
				IEvaluatorValue result = new PlainValue((System.Boolean)((System.Int16)value.Uc() == 1));
				return result;
			}
		}

		
		/// <summary>
		/// Int on the left and bool on the right: the same flag rule as ShortBoolOperator.
		/// </summary>
		private class IntBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.IntBoolOperator Instance = new TypedValue.IntBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Non-zero means 1, so int 7 against false gives 1 - 0 = 1.
				int leftFlag = ((System.Int32)left.Uc() != 0) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// True only for exactly 1; every other non-zero int converts to false.
				IEvaluatorValue result = new PlainValue((System.Boolean)((System.Int32)value.Uc() == 1));
				return result;
			}
		}


		/// <summary>
		/// Bool on the left and short on the right. Add and Subtract come from IncompatibleOperator
		/// and throw with boolean named first.
		/// </summary>
		private sealed class BoolShortOperator : TypedValue.ShortBoolOperator
		{
			
			public static readonly new TypedValue.BoolShortOperator Instance = new TypedValue.BoolShortOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Swapping the operands lets the base read the short first, and negation restores
				// the order: true against short 0 gives -(0 - 1) = 1.
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a bool to the short kind leaves the bool unchanged.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Bool on the left and int on the right: mirrors IntBoolOperator.
		/// </summary>
		private sealed class BoolIntOperator : TypedValue.IntBoolOperator
		{
			
			public static readonly new TypedValue.BoolIntOperator Instance = new TypedValue.BoolIntOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The bool stays a bool when converted to the int kind.
				IEvaluatorValue result = value;
				return result;
			}
		}


		/// <summary>
		/// Long on the left and bool on the right: the same non-zero flag rule.
		/// </summary>
		private class LongBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.LongBoolOperator Instance = new TypedValue.LongBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftFlag = ((System.Int64)left.Uc() != 0 ) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Only long 1 converts to true.
				IEvaluatorValue result = new PlainValue((System.Boolean)((System.Int64)value.Uc() == 1));
				return result;
			}
		}

		/// <summary>
		/// Bool on the left and long on the right; Compare negates the swapped long-bool
		/// comparison.
		/// </summary>
		private sealed class BoolLongOperator : TypedValue.LongBoolOperator
		{
			
			public static readonly new TypedValue.BoolLongOperator Instance = new TypedValue.BoolLongOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and bool on the right.
		/// </summary>
		private class FloatBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.FloatBoolOperator Instance = new TypedValue.FloatBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// NaN differs from 0, so NaN counts as true here.
				int leftFlag = ((System.Single)left.Uc() != 0) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Requires exact equality with 1f: 0.5f converts to false, although it compares
				// equal to true above.
				IEvaluatorValue result = new PlainValue((System.Boolean)((float)value.Uc() == 1f));
				return result;
			}
		}

		
		/// <summary>
		/// Bool on the left and float on the right: mirrors FloatBoolOperator.
		/// </summary>
		private sealed class BoolFloatOperator : TypedValue.FloatBoolOperator
		{
			
			public static readonly new TypedValue.BoolFloatOperator Instance = new TypedValue.BoolFloatOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Double on the left and bool on the right: the same flag rule as the float version.
		/// </summary>
		private class DoubleBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.DoubleBoolOperator Instance = new TypedValue.DoubleBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftFlag = ((System.Double)left.Uc() != 0) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Only exactly 1.0 converts to true; 0.999 converts to false.
				IEvaluatorValue result = new PlainValue((System.Boolean)((double)value.Uc() == 1.0));
				return result;
			}
		}

		
		/// <summary>
		/// Bool on the left and double on the right; ConvertValue keeps the bool.
		/// </summary>
		private sealed class BoolDoubleOperator : TypedValue.DoubleBoolOperator
		{
			
			public static readonly new TypedValue.BoolDoubleOperator Instance = new TypedValue.BoolDoubleOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

	
		/// <summary>
		/// String on the left and bool on the right. Strings are mapped to a flag by ParseBool, and
		/// text matching neither word list fails through the inherited Subtract.
		/// </summary>
		private class StringBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.StringBoolOperator Instance = new TypedValue.StringBoolOperator();


			/// <summary>
			/// Accepts "true", "t" or "1" as true and "false", "f" or "0" as false, using EvaluatorStringComparer.C for
			/// the match.
			/// </summary>
			private bool ParseBool(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				string text = (string)left.Uc();
				bool isTrue = EvaluatorStringComparer.C(text, "true") || EvaluatorStringComparer.C(text, "t") || EvaluatorStringComparer.C(text, "1");
				if (!isTrue)
				{
					bool isFalse = (EvaluatorStringComparer.C(text, "false") || EvaluatorStringComparer.C(text, "f") || EvaluatorStringComparer.C(text, "0"));
					if (!isFalse)
					{
                        // For text in neither list, IncompatibleOperator.Subtract always throws,
                        // for example "Cannot cast data type of string to boolean for value
                        // 'yes'".
                        base.Subtract(left, right, context);
					}
				}
				// Text in the false list reaches this point with isTrue false and no exception.
				return isTrue;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				bool flag = this.ParseBool(left, right, context);
				// The parsed flag is passed to the left operand's FX before comparing.
				left.FX(flag);
				int leftFlag = flag ? 1 : 0;
				// The right raw value must be a bool, or the unboxing throws.
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The value is passed as both operands, so an error for unrecognised text names
				// string on both sides.
				IEvaluatorValue result = new PlainValue(this.ParseBool(value, value, context));
				return result;
			}
		}

		
		/// <summary>
		/// Bool on the left and string on the right. Compare swaps the operands so the string side
		/// is parsed; Add and Subtract throw.
		/// </summary>
		private sealed class BoolStringOperator : TypedValue.StringBoolOperator
		{
			
			public static readonly new TypedValue.BoolStringOperator Instance = new TypedValue.BoolStringOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Negation restores the caller's order: true against "f" gives -(0 - 1) = 1.
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Short on the left and string on the right: the string side is parsed as a short.
		/// StringShortOperator derives from it.
		/// </summary>
		private class ShortStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortStringOperator Instance = new TypedValue.ShortStringOperator();


			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// Short minus parsed short, computed as an int, so it cannot overflow.
				int result = (System.Int16)left.Uc() - this.ParseShort(right);
				return result;
			}

			
			protected short ParseShort(IEvaluatorValue value)
			{
				try
				{
					// Int16.Parse with the current culture and integer style. "40000" overflows
					// and is reported as "Error parsing '40000' as short: ..."; only the original
					// message is kept.
					short number = System.Int16.Parse(value.Uc().ToString());
					// FX runs only after a successful parse.
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Concat(new object[]
					{
						"Error parsing '",
						value.Uc(),
						"' as short: ",
						ex.Message
					}));
				}
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The sum is an int: short 30000 plus "10000" gives 40000 with no short overflow.
				object result = (System.Int16)left.Uc() + this.ParseShort(right);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a short to the string kind leaves the short unchanged.
				IEvaluatorValue result = value;
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Returns the raw difference, not -1/0/1: short 5 against "2" gives 3.
				int result = this.Difference(left, right);
				return result;
			}
		}

		/// <summary>
		/// Int on the left and string on the right: the string is parsed as an int.
		/// StringIntOperator derives from it.
		/// </summary>
		private class IntStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.IntStringOperator Instance = new TypedValue.IntStringOperator();


			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// An int difference that wraps in C#'s default unchecked arithmetic when it
				// exceeds the int range.
				int result = (System.Int32)left.Uc() - this.ParseInt(right);
				return result;
			}

			
			protected int ParseInt(IEvaluatorValue value)
			{
				try
				{
					// Int32.Parse with the current culture; "4.2" and "abc" fail and are rewrapped
					// as "Error parsing '...' as integer: ...".
					int number = System.Int32.Parse(value.Uc().ToString());
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Concat(new object[]
					{
						"Error parsing '",
						value.Uc(),
						"' as integer: ",
						ex.Message
					}));
				}
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int32)left.Uc() + this.ParseInt(right);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftNumber = (System.Int32)left.Uc();
				int rightNumber = this.ParseInt(right);
				// Unlike ShortStringOperator, this normalizes to -1, 0 or 1 and does not subtract.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
		}

		
		/// <summary>
		/// String on the left and short on the right: the base's right-hand parsing is reused by
		/// swapping the operands.
		/// </summary>
		private sealed class StringShortOperator : TypedValue.ShortStringOperator
		{
			
			public static readonly new TypedValue.StringShortOperator Instance = new TypedValue.StringShortOperator();


			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Addition commutes, so swapping lets the base parse the string side: "7" plus
				// short 2 gives int 9.
				object result = base.Add(right, left, context);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base Compare returns the difference itself, so this gives "7" minus short 2
				// = -(2 - 7) = 5, boxed as an int.
				object result = -base.Compare(right, left, context);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Parses the string into a short; the same overflow and format errors as
				// ParseShort apply.
				IEvaluatorValue result = new PlainValue(this.ParseShort(value));
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Negating the swapped raw difference gives the left-minus-right difference.
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// String on the left and int on the right: mirrors IntStringOperator with swapped
		/// operands.
		/// </summary>
		private sealed class StringIntOperator : TypedValue.IntStringOperator
		{
			
			public static readonly new TypedValue.StringIntOperator Instance = new TypedValue.StringIntOperator();


			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Swapping lets the base parse the string: "40" plus 2 gives 42.
				object result = base.Add(right, left, context);
				return result;
			}

			
			/// <summary>
			/// For int, Subtract gives the negated numeric difference of the swapped operands.
			/// </summary>
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(int)base.Subtract(right, left, context);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to int: "42" gives 42, and any text Int32.Parse rejects throws the
				// wrapped parse error.
				IEvaluatorValue result = new PlainValue(this.ParseInt(value));
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Negating the base's -1/0/1 result restores the caller's order.
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		
		/// <summary>
		/// Long on the left and string on the right; StringLongOperator derives from it.
		/// </summary>
		private class LongStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.LongStringOperator Instance = new TypedValue.LongStringOperator();


			private long Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// A long difference that wraps in C#'s default unchecked arithmetic at the long
				// limits.
				long result = (System.Int64)left.Uc() - this.ParseLong(right);
				return result;
			}

			
			protected long ParseLong(IEvaluatorValue value)
			{
				try
				{
					// Int64.Parse with the current culture; failures are rewrapped with " as long:
					// ".
					long number = System.Int64.Parse(value.Uc().ToString());
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Concat(new object[]
					{
						"Error parsing '",
						value.Uc(),
						"' as long: ",
						ex.Message
					}));
				}
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The sum is a long and is passed to H as the new value.
				object result = (System.Int64)left.Uc() + this.ParseLong(right);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				long leftNumber = (System.Int64)left.Uc();
				long rightNumber = this.ParseLong(right);
				// Normalized to -1, 0 or 1, so extreme values cannot overflow the int result.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
		}

		/// <summary>
		/// String on the left and long on the right, swapping operands into LongStringOperator.
		/// </summary>
		private sealed class StringLongOperator : TypedValue.LongStringOperator
		{
			
			public static readonly new TypedValue.StringLongOperator Instance = new TypedValue.StringLongOperator();


			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base returns a boxed long, so it must be unboxed as long before negating;
				// unboxing as int would throw.
				object result = -(long)base.Subtract(right, left, context);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to long through ParseLong.
				IEvaluatorValue result = new PlainValue(this.ParseLong(value));
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and string on the right; StringFloatOperator derives from it.
		/// </summary>
		private class FloatStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.FloatStringOperator Instance = new TypedValue.FloatStringOperator();

			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// A float difference; the parsed text is rounded to float precision first.
				float result = (float)left.Uc() - this.ParseFloat(right);
				return result;
			}

			
			protected float ParseFloat(IEvaluatorValue value)
			{
				try
				{
					// Single.Parse uses the current culture, so whether "1.5" or "1,5" is read as
					// one and a half depends on that culture's decimal separator.
					float number = System.Single.Parse(value.Uc().ToString());
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Concat(new object[]
					{
						"Error parsing '",
						value.Uc(),
						"' as float: ",
						ex.Message
					}));
				}
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (float)left.Uc() + this.ParseFloat(right);
				return result;
			}

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}

			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (float)left.Uc();
				float rightNumber = this.ParseFloat(right);
				// A NaN from either side yields -1.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
		}

		/// <summary>
		/// String on the left and float on the right, mirroring FloatStringOperator.
		/// </summary>
		private sealed class StringFloatOperator : TypedValue.FloatStringOperator
		{
			
			public static readonly new TypedValue.StringFloatOperator Instance = new TypedValue.StringFloatOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base returns a boxed float, which is unboxed as float before negating.
				object result = -(float)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to float with the current culture.
				IEvaluatorValue result = new PlainValue(this.ParseFloat(value));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Double on the left and string on the right; StringDoubleOperator derives from it.
		/// </summary>
		private class DoubleStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.DoubleStringOperator Instance = new TypedValue.DoubleStringOperator();

			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (double)left.Uc() - this.ParseDouble(right);
				return result;
			}

			
			protected double ParseDouble(IEvaluatorValue value)
			{
				try
				{
					// Double.Parse uses the current culture's separators; failures become "Error
					// parsing '...' as double: ...".
					double number = System.Double.Parse(value.Uc().ToString());
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Concat(new object[]
					{
						"Error parsing '",
						value.Uc(),
						"' as double: ",
						ex.Message
					}));
				}
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (double)left.Uc() + this.ParseDouble(right);
				return result;
			}

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}

			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (double)left.Uc();
				double rightNumber = this.ParseDouble(right);
				// NaN on either side yields -1.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
		}

		/// <summary>
		/// String on the left and double on the right, mirroring DoubleStringOperator.
		/// </summary>
		private sealed class StringDoubleOperator : TypedValue.DoubleStringOperator
		{
			
			public static readonly new TypedValue.StringDoubleOperator Instance = new TypedValue.StringDoubleOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed double is unboxed as double and negated.
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to double through ParseDouble.
				IEvaluatorValue result = new PlainValue(this.ParseDouble(value));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}
		
		/// <summary>
		/// Long on the left and float on the right; FloatLongOperator derives from it.
		/// </summary>
		private class LongFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.LongFloatOperator Instance = new TypedValue.LongFloatOperator();

			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// The long is rounded to float precision, so large longs lose their low digits
				// before subtracting.
				float result = (System.Int64)left.Uc() - (float)right.Uc();
				return result;
			}

			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int64)left.Uc() + (float)right.Uc();
				return result;
			}

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (System.Int64)left.Uc();
				float rightNumber = (float)right.Uc();
				// Longs beyond 2 to the 24th may round to the float they are compared with and
				// then compare as 0.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Single)((System.Int64)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Long on the left and double on the right; DoubleLongOperator derives from it.
		/// </summary>
		private class LongDoubleOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.LongDoubleOperator Instance = new TypedValue.LongDoubleOperator();

			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (System.Int64)left.Uc() - (double)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int64)left.Uc() + (double)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (System.Int64)left.Uc();
				double rightNumber = (double)right.Uc();
				// Doubles hold integers exactly only up to 2 to the 53rd: 9007199254740993 becomes
				// 9007199254740992 and compares equal to it.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The same rounding applies when converting a long beyond 2 to the 53rd.
				IEvaluatorValue result = new PlainValue((System.Double)((System.Int64)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are short. Arithmetic is done in int, so results can exceed the short range.
		/// </summary>
		private sealed class ShortShortOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortShortOperator Instance = new TypedValue.ShortShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// 30000 plus 30000 gives int 60000 and no short overflow.
				object result = (System.Int16)left.Uc() + (System.Int16)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Returns the raw difference, which lies in -65535..65535, rather than -1/0/1.
				int result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Int16)left.Uc() - (System.Int16)right.Uc();
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are int.
		/// </summary>
		private sealed class IntIntOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.IntIntOperator Instance = new TypedValue.IntIntOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// int.MaxValue plus 1 wraps to int.MinValue in C#'s default unchecked arithmetic.
				object result = (System.Int32)left.Uc() + (System.Int32)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftNumber = (System.Int32)left.Uc();
				int rightNumber = (System.Int32)right.Uc();
				// Compare uses relational tests, not Difference, so the result is always -1, 0 or
				// 1 with no overflow.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Int32)left.Uc() - (System.Int32)right.Uc();
				return result;
			}
		}

		/// <summary>
		/// Short on the left and int on the right; IntShortOperator derives from it.
		/// </summary>
		private class ShortIntOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortIntOperator Instance = new TypedValue.ShortIntOperator();
			
			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Int16)left.Uc() - (System.Int32)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int16)left.Uc() + (System.Int32)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftNumber = (System.Int16)left.Uc();
				int rightNumber = (System.Int32)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the short to an int with no loss.
				IEvaluatorValue result = new PlainValue((System.Int32)((System.Int16)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Short on the left and long on the right; LongShortOperator derives from it.
		/// </summary>
		private class ShortLongOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ShortLongOperator Instance = new TypedValue.ShortLongOperator();

			private long Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				long result = (System.Int16)left.Uc() - (System.Int64)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Int16)left.Uc() + (System.Int64)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				long leftNumber = (System.Int16)left.Uc();
				long rightNumber = (System.Int64)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the short to a long.
				IEvaluatorValue result = new PlainValue((System.Int64)((System.Int16)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Int on the left and short on the right, built on ShortIntOperator with swapped operands.
		/// </summary>
		private sealed class IntShortOperator : TypedValue.ShortIntOperator
		{
			
			public static readonly new TypedValue.IntShortOperator Instance = new TypedValue.IntShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base returns a boxed int, unboxed as int and negated: int 10 minus short 3 =
				// -(3 - 10) = 7.
				object result = -(int)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting an int to the short kind leaves the int unchanged, so no narrowing
				// happens.
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Int on the left and long on the right; LongIntOperator derives from it.
		/// </summary>
		private class IntLongOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.IntLongOperator Instance = new TypedValue.IntLongOperator();


			private long Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				long result = (System.Int32)left.Uc() - (System.Int64)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The int is promoted to long, so the sum is a long.
				object result = (System.Int32)left.Uc() + (System.Int64)right.Uc();
				return result;
			}

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				long leftNumber = (System.Int32)left.Uc();
				long rightNumber = (System.Int64)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the int to a long.
				IEvaluatorValue result = new PlainValue((System.Int64)((System.Int32)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Long on the left and short on the right, reusing ShortLongOperator.
		/// </summary>
		private sealed class LongShortOperator : TypedValue.ShortLongOperator
		{
			
			public static readonly new TypedValue.LongShortOperator Instance = new TypedValue.LongShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed long is unboxed as long before negating.
				object result = -(long)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a long to the short kind keeps the long.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Long on the left and int on the right, reusing IntLongOperator.
		/// </summary>
		private sealed class LongIntOperator : TypedValue.IntLongOperator
		{
			
			public static readonly new TypedValue.LongIntOperator Instance = new TypedValue.LongIntOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Negates the swapped long difference: long 10 minus int 3 = -(3 - 10) = 7.
				object result = -(long)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a long to the int kind keeps the long.
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Both sides are long.
		/// </summary>
		private sealed class LongLongOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.LongLongOperator Instance = new TypedValue.LongLongOperator();


			private long Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				long result = (System.Int64)left.Uc() - (System.Int64)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The sum wraps at the long limits in C#'s default unchecked arithmetic.
				object result = (System.Int64)left.Uc() + (System.Int64)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				long leftNumber = (System.Int64)left.Uc();
				long rightNumber = (System.Int64)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and short on the right, reusing ShortFloatOperator.
		/// </summary>
		private sealed class FloatShortOperator : TypedValue.ShortFloatOperator
		{
			
			public static readonly new TypedValue.FloatShortOperator Instance = new TypedValue.FloatShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed float is unboxed as float and negated.
				object result = -(float)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a float to the short kind leaves the float unchanged.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and int on the right, reusing IntFloatOperator.
		/// </summary>
		private sealed class FloatIntOperator : TypedValue.IntFloatOperator
		{
			
			public static readonly new TypedValue.FloatIntOperator Instance = new TypedValue.FloatIntOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Negates the swapped float difference; the same precision limits as the base
				// apply.
				object result = -(float)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Double on the left and short on the right, reusing ShortDoubleOperator.
		/// </summary>
		private sealed class DoubleShortOperator : TypedValue.ShortDoubleOperator
		{
			
			public static readonly new TypedValue.DoubleShortOperator Instance = new TypedValue.DoubleShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed double is unboxed as double and negated.
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Double on the left and int on the right, reusing IntDoubleOperator.
		/// </summary>
		private sealed class DoubleIntOperator : TypedValue.IntDoubleOperator
		{
			
			public static readonly new TypedValue.DoubleIntOperator Instance = new TypedValue.DoubleIntOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a double to the int kind keeps the double; there is no truncation.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and long on the right, reusing LongFloatOperator.
		/// </summary>
		private sealed class FloatLongOperator : TypedValue.LongFloatOperator
		{
			
			public static readonly new TypedValue.FloatLongOperator Instance = new TypedValue.FloatLongOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(float)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Double on the left and long on the right, reusing LongDoubleOperator.
		/// </summary>
		private sealed class DoubleLongOperator : TypedValue.LongDoubleOperator
		{
			
			public static readonly new TypedValue.DoubleLongOperator Instance = new TypedValue.DoubleLongOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Both sides are float.
		/// </summary>
		private sealed class FloatFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.FloatFloatOperator Instance = new TypedValue.FloatFloatOperator();

			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				float result = (float)left.Uc() - (float)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (float)left.Uc() + (float)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (float)left.Uc();
				float rightNumber = (float)right.Uc();
				// NaN against anything, including another NaN, yields -1.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Double on the left and float on the right; FloatDoubleOperator derives from it.
		/// </summary>
		private class DoubleFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.DoubleFloatOperator Instance = new TypedValue.DoubleFloatOperator();


			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// The float widens to double exactly, but 0.1f widens to about 0.100000001490116.
				double result = (double)left.Uc() - (float)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (double)left.Uc() + (float)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (double)left.Uc();
				double rightNumber = (float)right.Uc();
				// So double 0.1 against float 0.1f is not equal and gives -1, since 0.1 is the
				// smaller.
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Float on the left and double on the right, reusing DoubleFloatOperator.
		/// </summary>
		private sealed class FloatDoubleOperator : TypedValue.DoubleFloatOperator
		{
			
			public static readonly new TypedValue.FloatDoubleOperator Instance = new TypedValue.FloatDoubleOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the float to a double exactly, keeping the float's own rounding.
				IEvaluatorValue result = new PlainValue((System.Double)((System.Single)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are double; NaN yields -1 from Compare.
		/// </summary>
		private sealed class DoubleDoubleOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.DoubleDoubleOperator Instance = new TypedValue.DoubleDoubleOperator();

			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (double)left.Uc() - (double)right.Uc();
				return result;
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (double)left.Uc() + (double)right.Uc();
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}

			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (double)left.Uc();
				double rightNumber = (double)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Both sides are decimal, and base class for every mixed decimal pair, which replace all
		/// four methods.
		/// </summary>
		private class DecimalDecimalOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.DecimalDecimalOperator Instance = new TypedValue.DecimalDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + (decimal)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (decimal)right.Uc();
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (decimal)right.Uc();
				// decimal.CompareTo ignores scale, so 1.0m and 1m compare as 0.
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and long on the right; every long converts to decimal exactly.
		/// LongDecimalOperator derives from it.
		/// </summary>
		private class DecimalLongOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalLongOperator Instance = new TypedValue.DecimalLongOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + (System.Decimal)(System.Int64)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)(System.Int64)right.Uc();
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (decimal)(System.Int64)right.Uc();
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Long on the left and decimal on the right, reusing DecimalLongOperator.
		/// </summary>
		private sealed class LongDecimalOperator : TypedValue.DecimalLongOperator
		{
			
			public static readonly new TypedValue.LongDecimalOperator Instance = new TypedValue.LongDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed decimal is unboxed as decimal before negating.
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts a long to decimal exactly.
				IEvaluatorValue result = new PlainValue((System.Decimal)((System.Int64)value.Uc()));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		
		/// <summary>
		/// Decimal on the left and short on the right; ShortDecimalOperator derives from it.
		/// </summary>
		private class DecimalShortOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalShortOperator Instance = new TypedValue.DecimalShortOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + (System.Decimal)((System.Int16)right.Uc());
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)((System.Int16)right.Uc());
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (System.Decimal)((System.Int16)right.Uc());
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and int on the right; IntDecimalOperator derives from it.
		/// </summary>
		private class DecimalIntOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalIntOperator Instance = new TypedValue.DecimalIntOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + (System.Decimal)((System.Int32)right.Uc());
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)((System.Int32)right.Uc());
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (System.Decimal)((System.Int32)right.Uc());
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Short on the left and decimal on the right, reusing DecimalShortOperator.
		/// </summary>
		private sealed class ShortDecimalOperator : TypedValue.DecimalShortOperator
		{
			
			public static readonly new TypedValue.ShortDecimalOperator Instance = new TypedValue.ShortDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Decimal)((System.Int16)value.Uc()));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Int on the left and decimal on the right, reusing DecimalIntOperator.
		/// </summary>
		private sealed class IntDecimalOperator : TypedValue.DecimalIntOperator
		{
			
			public static readonly new TypedValue.IntDecimalOperator Instance = new TypedValue.IntDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Decimal)((System.Int32)value.Uc()));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and float on the right; FloatDecimalOperator derives from it.
		/// </summary>
		private class DecimalFloatOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalFloatOperator Instance = new TypedValue.DecimalFloatOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The explicit conversion from float to decimal throws OverflowException for NaN,
				// infinity or magnitudes beyond decimal's range; SK wraps that with both type
				// names.
				object result = (decimal)left.Uc() + (System.Decimal)((System.Single)right.Uc());
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)((System.Single)right.Uc());
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (System.Decimal)((System.Single)right.Uc());
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Float on the left and decimal on the right, reusing DecimalFloatOperator.
		/// </summary>
		private sealed class FloatDecimalOperator : TypedValue.DecimalFloatOperator
		{
			
			public static readonly new TypedValue.FloatDecimalOperator Instance = new TypedValue.FloatDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// The same OverflowException applies when converting NaN or infinity to decimal.
				IEvaluatorValue result = new PlainValue((System.Decimal)((System.Single)value.Uc()));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and double on the right; DoubleDecimalOperator derives from it.
		/// </summary>
		private class DecimalDoubleOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalDoubleOperator Instance = new TypedValue.DecimalDoubleOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Converting the double to decimal throws OverflowException for NaN, infinity or
				// values beyond decimal's range.
				object result = (decimal)left.Uc() + (System.Decimal)((System.Double)right.Uc());
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)((System.Double)right.Uc());
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (System.Decimal)((System.Double)right.Uc());
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Double on the left and decimal on the right, reusing DecimalDoubleOperator.
		/// </summary>
		private sealed class DoubleDecimalOperator : TypedValue.DecimalDoubleOperator
		{
			
			public static readonly new TypedValue.DoubleDecimalOperator Instance = new TypedValue.DoubleDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Decimal)((System.Double)value.Uc()));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and string on the right: the string is parsed as a decimal.
		/// StringDecimalOperator derives from it.
		/// </summary>
		private class DecimalStringOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalStringOperator Instance = new TypedValue.DecimalStringOperator();

			protected decimal ParseDecimal(IEvaluatorValue value)
			{
				try
				{
					// Decimal.Parse uses the current culture. On failure, only "Parsing error "
					// plus the original message is rethrown.
					decimal number = System.Decimal.Parse(value.Uc().ToString());
					value.FX(number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception("Parsing error " + ex.Message);
				}
			}

			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + this.ParseDecimal(right);
				return result;
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - this.ParseDecimal(right);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}

			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = this.ParseDecimal(right);
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// String on the left and decimal on the right, reusing DecimalStringOperator.
		/// </summary>
		private sealed class StringDecimalOperator : TypedValue.DecimalStringOperator
		{
			
			public static readonly new TypedValue.StringDecimalOperator Instance = new TypedValue.StringDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to decimal through ParseDecimal.
				IEvaluatorValue result = new PlainValue(this.ParseDecimal(value));
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and bool on the right. Unlike the integral bool pairs, the number
		/// itself is compared with 1 or 0.
		/// </summary>
		private class DecimalBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.DecimalBoolOperator Instance = new TypedValue.DecimalBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				// So 2m against true gives 2.CompareTo(1) = 1, whereas int 2 against true compares
				// as 0.
				decimal rightNumber = (bool)right.Uc() ? new decimal(1) : new decimal(0);
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// decimal.Compare ignores scale, so 1.00m converts to true and 2m converts to
				// false.
				bool isOne = (decimal.Compare((decimal)value.Uc(), new decimal(1)) == 0);
				IEvaluatorValue result = new PlainValue(isOne);
				return result;
			}
		}

		/// <summary>
		/// Bool on the left and decimal on the right: negates the swapped decimal comparison.
		/// </summary>
		private sealed class BoolDecimalOperator : TypedValue.DecimalBoolOperator
		{
			
			public static readonly new TypedValue.BoolDecimalOperator Instance = new TypedValue.BoolDecimalOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are byte. Arithmetic happens in int, so results are ints.
		/// </summary>
		private sealed class ByteByteOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteByteOperator Instance = new TypedValue.ByteByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// 200 plus 100 gives int 300 and no byte wraparound.
				object result = (System.Byte)left.Uc() + (System.Byte)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The raw difference, in -255..255, is returned as the comparison.
				int result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Byte)left.Uc() - (System.Byte)right.Uc();
				return result;
			}
		}

		/// <summary>
		/// Byte on the left and short on the right; ShortByteOperator derives from it.
		/// </summary>
		private class ByteShortOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteShortOperator Instance = new TypedValue.ByteShortOperator();

			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Byte)left.Uc() - (System.Int16)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Both sides promote to int, so the sum is an int.
				object result = (System.Byte)left.Uc() + (System.Int16)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = this.Difference(left, right);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the byte to a short.
				IEvaluatorValue result = new PlainValue((System.Int16)((System.Byte)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Byte on the left and int on the right; IntByteOperator derives from it.
		/// </summary>
		private class ByteIntOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteIntOperator Instance = new TypedValue.ByteIntOperator();

			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				int result = (System.Byte)left.Uc() - (System.Int32)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Byte)left.Uc() + (System.Int32)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftNumber = (System.Byte)left.Uc();
				int rightNumber = (System.Int32)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Widens the byte to an int.
				IEvaluatorValue result = new PlainValue((System.Int32)((System.Byte)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Byte on the left and long on the right; LongByteOperator derives from it.
		/// </summary>
		private class ByteLongOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteLongOperator Instance = new TypedValue.ByteLongOperator();

			private long Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				long result = (System.Byte)left.Uc() - (System.Int64)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Byte)left.Uc() + (System.Int64)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				long leftNumber = (System.Byte)left.Uc();
				long rightNumber = (System.Int64)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Int64)((System.Byte)value.Uc()));
				return result;
			}
		}

		
		/// <summary>
		/// Byte on the left and float on the right; every byte is exact in a float.
		/// </summary>
		private class ByteFloatOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteFloatOperator Instance = new TypedValue.ByteFloatOperator();

			private float Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				float result = (System.Byte)left.Uc() - (float)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Byte)left.Uc() + (float)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				float leftNumber = (System.Byte)left.Uc();
				float rightNumber = (float)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Single)((System.Byte)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Byte on the left and double on the right; DoubleByteOperator derives from it.
		/// </summary>
		private class ByteDoubleOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteDoubleOperator Instance = new TypedValue.ByteDoubleOperator();

			private double Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				double result = (System.Byte)left.Uc() - (double)right.Uc();
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Byte)left.Uc() + (double)right.Uc();
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				double leftNumber = (System.Byte)left.Uc();
				double rightNumber = (double)right.Uc();
				int result = (leftNumber == rightNumber) ? 0 : ((leftNumber > rightNumber) ? 1 : -1);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = new PlainValue((System.Double)((System.Byte)value.Uc()));
				return result;
			}
		}

		/// <summary>
		/// Short on the left and byte on the right, reusing ByteShortOperator.
		/// </summary>
		private sealed class ShortByteOperator : TypedValue.ByteShortOperator
		{
			
			public static readonly new TypedValue.ShortByteOperator Instance = new TypedValue.ShortByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(int)base.Subtract(right, left, context);
				return result;
			}
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base returns a raw difference, so this gives short minus byte rather than
				// -1/0/1: short 10 against byte 3 gives 7.
				int result = -base.Compare(right, left, context);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Int on the left and byte on the right, reusing ByteIntOperator.
		/// </summary>
		private sealed class IntByteOperator : TypedValue.ByteIntOperator
		{
			
			public static readonly new TypedValue.IntByteOperator Instance = new TypedValue.IntByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(int)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Long on the left and byte on the right, reusing ByteLongOperator.
		/// </summary>
		private sealed class LongByteOperator : TypedValue.ByteLongOperator
		{
			
			public static readonly new TypedValue.LongByteOperator Instance = new TypedValue.LongByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(long)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Float on the left and byte on the right, reusing ByteFloatOperator.
		/// </summary>
		private sealed class FloatByteOperator : TypedValue.ByteFloatOperator
		{
			
			public static readonly new TypedValue.FloatByteOperator Instance = new TypedValue.FloatByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(float)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Double on the left and byte on the right, reusing ByteDoubleOperator.
		/// </summary>
		private sealed class DoubleByteOperator : TypedValue.ByteDoubleOperator
		{
			
			public static readonly new TypedValue.DoubleByteOperator Instance = new TypedValue.DoubleByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(double)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		/// <summary>
		/// Decimal on the left and byte on the right; ByteDecimalOperator derives from it.
		/// </summary>
		private class DecimalByteOperator : TypedValue.DecimalDecimalOperator
		{
			
			public static readonly new TypedValue.DecimalByteOperator Instance = new TypedValue.DecimalByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() + (System.Decimal)((System.Byte)right.Uc());
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (decimal)left.Uc() - (System.Decimal)((System.Byte)right.Uc());
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				decimal leftNumber = (decimal)left.Uc();
				decimal rightNumber = (System.Decimal)((System.Byte)right.Uc());
				int result = leftNumber.CompareTo(rightNumber);
				return result;
			}
		}

		/// <summary>
		/// Byte on the left and decimal on the right, reusing DecimalByteOperator.
		/// </summary>
		private sealed class ByteDecimalOperator : TypedValue.DecimalByteOperator
		{
			
			public static readonly new TypedValue.ByteDecimalOperator Instance = new TypedValue.ByteDecimalOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = -(decimal)base.Subtract(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts the byte to decimal exactly.
				decimal number = (System.Decimal)((System.Byte)value.Uc());
				IEvaluatorValue result = new PlainValue(number);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
		}

		
		/// <summary>
		/// Byte on the left and string on the right: the string is parsed as a byte.
		/// StringByteOperator derives from it.
		/// </summary>
		private class ByteStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.ByteStringOperator Instance = new TypedValue.ByteStringOperator();

			private int Difference(IEvaluatorValue left, IEvaluatorValue right)
			{
				// An int difference of the byte and the parsed byte, in -255..255.
				int result = (System.Byte)left.Uc() - this.ParseByte(right);
				return result;
			}
			
			protected byte ParseByte(IEvaluatorValue value)
			{
				try
				{
					// Integer style allows signs and surrounding white space, but "256" and "-1"
					// overflow a byte and are rethrown as "Parsing error ...".
					byte number = System.Byte.Parse(value.Uc().ToString(), System.Globalization.NumberStyles.Integer);
					// The parsed byte is boxed explicitly before being passed to FX.
					value.FX((object)number);
					return number;
				}
				catch (System.Exception ex)
				{
					throw new System.Exception("Parsing error " + ex.Message);
				}
			}
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = (System.Byte)left.Uc() + this.ParseByte(right);
				return result;
			}
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Difference(left, right);
				return result;
			}
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Returns the raw difference: byte 5 against "2" gives 3.
				int result = this.Difference(left, right);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// String on the left and byte on the right, reusing ByteStringOperator.
		/// </summary>
		private sealed class StringByteOperator : TypedValue.ByteStringOperator
		{
			
			public static readonly new TypedValue.StringByteOperator Instance = new TypedValue.StringByteOperator();
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = base.Add(right, left, context);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// The base's boxed int is unboxed and negated: "9" minus byte 4 = -(4 - 9) = 5.
				object result = -(int)base.Subtract(right, left, context);
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converts text to a byte, with the same range rules as ParseByte.
				IEvaluatorValue result = new PlainValue(this.ParseByte(value));
				return result;
			}
		}

		/// <summary>
		/// Byte on the left and bool on the right; BoolByteOperator derives from it.
		/// </summary>
		private class ByteBoolOperator : TypedValue.IncompatibleOperator
		{
			
			public static readonly TypedValue.ByteBoolOperator Instance = new TypedValue.ByteBoolOperator();


			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int leftFlag = ((System.Byte)left.Uc() != 0 ) ? 1 : 0;
				int rightFlag = (bool)right.Uc() ? 1 : 0;
				int result = leftFlag - rightFlag;
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Unlike the other integral bool conversions, any non-zero byte converts to true,
				// so byte 2 gives true.
				IEvaluatorValue result = new PlainValue((System.Boolean)((System.Byte)value.Uc() != 0 ));
				return result;
			}
		}

		
		/// <summary>
		/// Bool on the left and byte on the right; Compare negates the swapped result.
		/// </summary>
		private sealed class BoolByteOperator : TypedValue.ByteBoolOperator
		{
			
			public static readonly new TypedValue.BoolByteOperator Instance = new TypedValue.BoolByteOperator();
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				int result = -base.Compare(right, left, context);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Both sides are byte arrays. Add is inherited from DefaultOperator and returns null;
		/// Subtract returns the comparison.
		/// </summary>
		private sealed class BinaryBinaryOperator : TypedValue.DefaultOperator
		{
			
			public static readonly new TypedValue.BinaryBinaryOperator Instance = new TypedValue.BinaryBinaryOperator();

			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Compare(left, right, context);
				return result;
			}

			/// <summary>
			/// The shorter array orders first regardless of its content: {1, 2} against {1, 2, 3}
			/// gives 2 - 3 = -1.
			/// </summary>
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				byte[] leftBytes = (byte[])left.Uc();
				byte[] rightBytes = (byte[])right.Uc();
				int leftLength = leftBytes.Length;
				int rightLength = rightBytes.Length;
				int result;
				if (leftLength != rightLength)
				{
					result = leftLength - rightLength;
				}
				else
				{
					int difference = 0;
					int index = 0;
					// For equal lengths, the loop stops at the first differing byte; two empty
					// arrays give 0.
					while (difference == 0 && index < leftLength)
					{
						// Bytes promote to int before subtracting, so 1 against 255 gives -254 and
						// does not wrap.
						difference = leftBytes[index] - rightBytes[index];
						index++;
					}
					result = difference;
				}
				return result;
			}

			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting binary to binary gives an int hash of the bytes, not a byte array: b
				// with code 1 on a byte array produces an int.
				byte[] bytes = (byte[])value.Uc();
				int hash = 1;
				foreach (byte item in bytes)
				{
					// Starts at 1 and folds in each byte: {1, 2} gives 31 * 1 + 1 = 32, then 31 *
					// 32 + 2 = 994.
					hash = 31 * hash + item;
				}
				IEvaluatorValue result = new PlainValue(hash);
				return result;
			}
		}

		
		/// <summary>
		/// Time values are ordered by TimeOfDayValue.WS. Add gives null and Subtract returns the comparison
		/// result.
		/// </summary>
		private sealed class TimeTimeOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.TimeTimeOperator Instance = new TypedValue.TimeTimeOperator();

			private int CompareTimes(TimeOfDayValue left, TimeOfDayValue right)
			{
				int result = left.WS(right);
				return result;
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Subtract gives the ordering of the two times, not a duration.
				object result = this.Compare(left, right, context);
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				// Both raw values must already be TimeOfDayValue; nothing is parsed on this path.
				TimeOfDayValue leftTime = (TimeOfDayValue)left.Uc();
				TimeOfDayValue rightTime = (TimeOfDayValue)right.Uc();
				int result = this.CompareTimes(leftTime, rightTime);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Time on the left and string on the right: the string is parsed into a time.
		/// StringTimeOperator derives from it.
		/// </summary>
		private class TimeStringOperator : TypedValue.TypeOperator
		{
			
			public static readonly TypedValue.TimeStringOperator Instance = new TypedValue.TimeStringOperator();

			protected TimeOfDayValue ParseTime(IEvaluatorValue value, EvaluationContext context)
			{
				object raw = value.Uc();
				string literal = System.Convert.ToString(raw);
				// Always parsed with code 17, unlike ParseDate, which takes the code from the
				// other operand. A null result raises the error below, and a non-DateTimeValue
				// result raises InvalidCastException.
				dlo220J.DateTimeValue parsed = (dlo220J.DateTimeValue)context.Lp(true).w(literal, 17, 0);
				if (parsed == null)
				{
					throw new System.Exception("Wrong time literal.");
				}
				// Only the time parts taken by ToTime are kept from the parsed value.
				return ToTime(parsed);
			}

			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Compare(left, right, context);
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				TimeOfDayValue leftTime = (TimeOfDayValue)left.Uc();
				TimeOfDayValue rightTime = this.ParseTime(right, context);
				// The parsed time is passed to the right operand's FX before comparing.
				right.FX(rightTime);
				int result = leftTime.WS(rightTime);
				return result;
			}
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a time to the string kind leaves the time unchanged.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// String on the left and time on the right: parses the left side instead of the right.
		/// </summary>
		private sealed class StringTimeOperator : TypedValue.TimeStringOperator
		{
			
			public static readonly new TypedValue.StringTimeOperator Instance = new TypedValue.StringTimeOperator();
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Compare(left, right, context);
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				TimeOfDayValue leftTime = this.ParseTime(left, context);
				TimeOfDayValue rightTime = (TimeOfDayValue)right.Uc();
				// The parsed time goes to the left operand's FX, mirroring the right-hand case in
				// the base class.
				left.FX(leftTime);
				int result = leftTime.WS(rightTime);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Uses PlainValue's three-argument constructor with 17 and false rather than the
				// one-argument form used elsewhere.
				IEvaluatorValue result = new PlainValue(this.ParseTime(value, context), 17, false);
				return result;
			}
		}

		/// <summary>
		/// Time against date. The date is reduced to its time parts through DateTimeValue and ToTime, so the
		/// calendar date is ignored.
		/// </summary>
		private class TimeDateOperator : TypedValue.TypeOperator
		{
			
			/// <summary>
			/// Shared singleton for the time-date cell of row 11.
			/// </summary>
			public static readonly TypedValue.TimeDateOperator Instance = new TypedValue.TimeDateOperator();

			protected TimeOfDayValue DateToTime(IEvaluatorValue value)
			{
				// The right raw value must be a DateTime.
				System.DateTime dateTime = (System.DateTime)value.Uc();
				// The DateTime is wrapped in a new DateTimeValue only so that ToTime can take its
				// time parts.
				dlo220J.DateTimeValue dateValue = new dlo220J.DateTimeValue(dateTime);
				return ToTime(dateValue);
			}
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Compare(left, right, context);
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				TimeOfDayValue leftTime = (TimeOfDayValue)left.Uc();
				TimeOfDayValue rightTime = this.DateToTime(right);
				// The reduced time is passed to the right operand's FX, so the date operand sees
				// its time-only form.
				right.FX(rightTime);
				int result = leftTime.WS(rightTime);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a time to the date kind leaves the time unchanged.
				IEvaluatorValue result = value;
				return result;
			}
		}

		
		/// <summary>
		/// Date on the left and time on the right, reusing DateToTime for the left side.
		/// </summary>
		private sealed class DateAndTimeOperator : TypedValue.TimeDateOperator
		{
			
			public static readonly new TypedValue.DateAndTimeOperator Instance = new TypedValue.DateAndTimeOperator();
			
			public override object Subtract(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = this.Compare(left, right, context);
				return result;
			}
			
			public override object Add(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				object result = null;
				return result;
			}
			
			public override int Compare(IEvaluatorValue left, IEvaluatorValue right, EvaluationContext context)
			{
				TimeOfDayValue leftTime = this.DateToTime(left);
				TimeOfDayValue rightTime = (TimeOfDayValue)right.Uc();
				// The left date, reduced to its time, is passed to the left operand's FX.
				left.FX(leftTime);
				int result = leftTime.WS(rightTime);
				return result;
			}
			
			public override IEvaluatorValue ConvertValue(IEvaluatorValue value, int sqlType, EvaluationContext context)
			{
				// Converting a date to the time kind drops the calendar date and keeps only the
				// time parts, wrapped through the three-argument PlainValue constructor.
				IEvaluatorValue result = new PlainValue(this.DateToTime(value), 17, false);
				return result;
			}
		}
	}
}
