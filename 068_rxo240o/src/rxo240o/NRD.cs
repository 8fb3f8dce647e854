/*
 * Defines three record types that keep their strings in TextBuffer fields next to plain numeric
 * fields, and each implements ICloneable with MemberwiseClone. NRD and NRl reset themselves in
 * place with a method their constructor also calls, so a fresh instance and a reset one are in the
 * same state. NRl reads and writes each field through its own getter and setter, and Ct copies
 * another instance through those same pairs. NRv is filled once through its five-argument
 * constructor and exposes only its third string.
 */
using System;

namespace rxo240o
{
	internal sealed class NRD : ICloneable
	{
        /// <summary>
        /// Field initializers run before this body, so o() finds all nine TextBuffers already
        /// created and can call G() on each.
        /// </summary>
        public NRD()
        {
            o();
		}

		/// <summary>
		/// Resets the record in place; the TextBuffer instances are cleared, not replaced, so they stay
		/// the same objects.
		/// </summary>
		public void o()
		{
			// Nothing else in the class assigns these fields, so after o() they only change
			// through whatever q() and Clone() pass on.
			longValue1 = 0;
			intValue1 = 0;
			intValue2 = 0;
			longValue2 = 0;
			longValue3 = 0;
			text1.G();
			text2.G();
			text3.G();
			text4.G();
			text5.G();
			text6.G();
			text7.G();
			text8.G();
			text9.G();
		}

		/// <summary>
		/// The only accessor NRD has: it returns longValue1, which is 0 after construction or o().
		/// </summary>
		public long q()
		{
			long retval = longValue1;
			return retval;
		}

		/// <summary>
		/// MemberwiseClone is shallow: the copy shares its TextBuffer instances with the source, so a
		/// later o() on either one also clears the other's strings.
		/// </summary>
		public object Clone()
		{
			object retval = MemberwiseClone();
			return retval;
		}

		private long longValue1;
		private int intValue1;
		private int intValue2;
		private long longValue2;
		private long longValue3;
		private TextBuffer text1 = new TextBuffer();
		private TextBuffer text2 = new TextBuffer();
		private TextBuffer text3 = new TextBuffer();
		private TextBuffer text4 = new TextBuffer();
		private TextBuffer text5 = new TextBuffer();
		private TextBuffer text6 = new TextBuffer();
		private TextBuffer text7 = new TextBuffer();
		private TextBuffer text8 = new TextBuffer();
		private TextBuffer text9 = new TextBuffer();
	}

	
	internal sealed class NRl : ICloneable
	{
		/// <summary>
		/// Like NRD, the constructor reuses the reset method, so q() must keep setting every field
		/// to its start value.
		/// </summary>
		public NRl()
		{
			q();
		}

		/// <summary>
		/// This parameterless q() resets the whole record, while the q(String) overload only writes
		/// text8; the two are easy to confuse.
		/// </summary>
		public void q()
		{
			number1 = 0;
			flag1 = false;
			flag2 = false;
			longValue = 0;
			number2 = 0;
			flag3 = false;
			number3 = 0;
			text1.G();
			text2.G();
			text3.G();
			text4.G();
			text5.G();
			text6.G();
			text7.G();
			text8.G();
			text9.G();
			text10.G();
			text11.G();
			text12.G();
			text13.G();
			text14.G();
			text15.G();
			text16.G();
			text17.G();
			text18.G();
			text19.G();
			text20.G();
			text21.G();
		}

		/// <summary>
		/// Getters and setters of one field do not share a name: t() reads text1, but the setter
		/// for text1 is y(String).
		/// </summary>
		public String t()
		{
			String retval = text1.m();
			return retval;
		}

		public void y(String value)
		{
			text1.p(value);
		}

		public String n()
		{
			String retval = text2.m();
			return retval;
		}

		public void X(String value)
		{
			text2.p(value);
		}

		public String j()
		{
			String retval = text3.m();
			return retval;
		}

		public void a(String value)
		{
			text3.p(value);
		}

		public String s()
		{
			String retval = text4.m();
			return retval;
		}

		public void k(String value)
		{
			text4.p(value);
		}

		public String G()
		{
			String retval = text5.m();
			return retval;
		}

		/// <summary>
		/// s(String) writes text5, while s() reads text4.
		/// </summary>
		public void s(String value)
		{
			text5.p(value);
		}

		public String r()
		{
			String retval = text6.m();
			return retval;
		}

		public void m(String value)
		{
			text6.p(value);
		}

		/// <summary>
		/// y() reads text7, while y(String) writes text1, not text7.
		/// </summary>
		public String y()
		{
			String retval = text7.m();
			return retval;
		}

		public void o(String value)
		{
			text7.p(value);
		}

		public String L()
		{
			String retval = text8.m();
			return retval;
		}

		public void q(String value)
		{
			text8.p(value);
		}

		public String d()
		{
			String retval = text9.m();
			return retval;
		}

		public void b(String value)
		{
			text9.p(value);
		}

		/// <summary>
		/// k() reads text10, while k(String) writes text4.
		/// </summary>
		public String k()
		{
			String retval = text10.m();
			return retval;
		}

		public void V(String value)
		{
			text10.p(value);
		}

		/// <summary>
		/// I() reads text11, while I(String) writes text12. In the same way n() reads text2 and
		/// n(String) writes text11.
		/// </summary>
		public String I()
		{
			String retval = text11.m();
			return retval;
		}

		public void n(String value)
		{
			text11.p(value);
		}

		public String H()
		{
			String retval = text12.m();
			return retval;
		}

		public void I(String value)
		{
			text12.p(value);
		}

		public String xq()
		{
			String retval = text13.m();
			return retval;
		}

		public void u(String value)
		{
			text13.p(value);
		}

		public String xx()
		{
			String retval = text14.m();
			return retval;
		}

		/// <summary>
		/// t(String) writes text14, while t() reads text1.
		/// </summary>
		public void t(String value)
		{
			text14.p(value);
		}

		public String xt()
		{
			String retval = text15.m();
			return retval;
		}

		public void z(String value)
		{
			text15.p(value);
		}

		public String xn()
		{
			String retval = text16.m();
			return retval;
		}

		public void Cy(String value)
		{
			text16.p(value);
		}

		public int xj()
		{
			int retval = number1;
			return retval;
		}

		public void CX(int value)
		{
			number1 = value;
		}

		public bool xs()
		{
			bool retval = flag1;
			return retval;
		}

		public void Ca(bool value)
		{
			flag1 = value;
		}

		public String xG()
		{
			String retval = text17.m();
			return retval;
		}

		public void Ck(String value)
		{
			text17.p(value);
		}

		public String xr()
		{
			String retval = text18.m();
			return retval;
		}

		public void Cs(String value)
		{
			text18.p(value);
		}

		public bool xy()
		{
			bool retval = flag2;
			return retval;
		}

		public void Cm(bool value)
		{
			flag2 = value;
		}

		public long xL()
		{
			long retval = longValue;
			return retval;
		}

		public void Co(long value)
		{
			longValue = value;
		}

		public int xB()
		{
			int retval = number2;
			return retval;
		}

		public void Cq(int value)
		{
			number2 = value;
		}

		public String xd()
		{
			String retval = text19.m();
			return retval;
		}

		public void Cb(String value)
		{
			text19.p(value);
		}

		public bool xk()
		{
			bool retval = flag3;
			return retval;
		}

		public void CV(bool value)
		{
			flag3 = value;
		}

		public String xI()
		{
			String retval = text20.m();
			return retval;
		}

		public void Cn(String value)
		{
			text20.p(value);
		}

		public int xH()
		{
			int retval = number3;
			return retval;
		}

		public void CI(int value)
		{
			number3 = value;
		}

		public String xO()
		{
			String retval = text21.m();
			return retval;
		}

		public void Cu(String value)
		{
			text21.p(value);
		}

		/// <summary>
		/// Shallow copy: the clone shares its TextBuffer instances with the original, so changing a string
		/// through one shows in the other; use Ct for a field-by-field copy.
		/// </summary>
		public object Clone()
		{
			object retval = MemberwiseClone();
			return retval;
		}

		/// <summary>
		/// Copies every field from other through the setters, so this instance keeps its own TextBuffer
		/// objects; a field added to the class must also be added here, or it will not be copied.
		/// </summary>
		public void Ct(NRl other)
		{
			// Each line pairs the getter and setter of one field: 21 strings, three ints, three
			// bools and one long, 28 lines in all. Because of the crossed names, check the field
			// behind both calls when editing a line.
			y(other.t());
			X(other.n());
			a(other.j());
			k(other.s());
			s(other.G());
			m(other.r());
			o(other.y());
			q(other.L());
			b(other.d());
			V(other.k());
			n(other.I());
			I(other.H());
			u(other.xq());
			t(other.xx());
			z(other.xt());
			Cy(other.xn());
			CX(other.xj());
			Ca(other.xs());
			Ck(other.xG());
			Cs(other.xr());
			Cm(other.xy());
			Co(other.xL());
			Cq(other.xB());
			Cb(other.xd());
			CV(other.xk());
			Cn(other.xI());
			CI(other.xH());
			Cu(other.xO());
		}

		private int number1;
		private bool flag1;
		private bool flag2;
		private long longValue;
		private int number2;
		private bool flag3;
		private int number3;
		private TextBuffer text1 = new TextBuffer();
		private TextBuffer text2 = new TextBuffer();
		private TextBuffer text3 = new TextBuffer();
		private TextBuffer text4 = new TextBuffer();
		private TextBuffer text5 = new TextBuffer();
		private TextBuffer text6 = new TextBuffer();
		private TextBuffer text7 = new TextBuffer();
		private TextBuffer text8 = new TextBuffer();
		private TextBuffer text9 = new TextBuffer();
		private TextBuffer text10 = new TextBuffer();
		private TextBuffer text11 = new TextBuffer();
		private TextBuffer text12 = new TextBuffer();
		private TextBuffer text13 = new TextBuffer();
		private TextBuffer text14 = new TextBuffer();
		private TextBuffer text15 = new TextBuffer();
		private TextBuffer text16 = new TextBuffer();
		private TextBuffer text17 = new TextBuffer();
		private TextBuffer text18 = new TextBuffer();
		private TextBuffer text19 = new TextBuffer();
		private TextBuffer text20 = new TextBuffer();
		private TextBuffer text21 = new TextBuffer();
	}

	
	internal sealed class NRv : ICloneable
	{
        /// <summary>
        /// The parameterless constructor leaves the three strings as new, unset TextBuffer instances.
        /// </summary>
        public NRv() { flag = false; number = 0; }

        /// <summary>
        /// The field initializers have already created text1 to text3 when p is called here; the
        /// first and second strings and the flag and number have no getter in this class.
        /// </summary>
        public NRv(String first, String second, bool flagValue, long numberValue, String third)
        {
            text1.p(first);
            text2.p(second);
            flag = flagValue;
            number = numberValue;
            text3.p(third);
        }

		/// <summary>
		/// The only getter: it returns the third constructor string, and for the parameterless
		/// constructor whatever a fresh TextBuffer yields.
		/// </summary>
		public String L()
		{
			String retval = text3.m();
			return retval;
		}

		/// <summary>
		/// Shallow copy: the clone shares its three TextBuffer instances with the original.
		/// </summary>
		public object Clone()
		{
			object retval = MemberwiseClone();
			return retval;
		}

		/// <summary>
		/// Clone copies number and flag by value, but the three TextBuffer references are shared.
		/// </summary>
		private long number;
		private bool flag;
		private TextBuffer text1 = new TextBuffer();
		private TextBuffer text2 = new TextBuffer();
		private TextBuffer text3 = new TextBuffer();
	}
}
