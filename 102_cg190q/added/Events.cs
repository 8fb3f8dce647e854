using System.Text;

namespace cg190q {
	/// <summary>An item a script element hands its handler; CS writes it out in a context.</summary>
	internal interface Fw {
		void CS(OperationContext context);
	}

	/// <summary>An item of a formatted output (XO hands it to the writer).</summary>
	internal class Fm : Fw {
		public virtual void CS(OperationContext context) {
			context.OD();
		}
	}

	/// <summary>An item of a report output (XO hands it to the report writer).</summary>
	internal class JAl : Fw {
		public virtual void CS(OperationContext context) {
			context.OD();
		}
	}

	/// <summary>An item of a JSON output (XO hands it to the JSON writer).</summary>
	internal class FQ {
	}

	/// <summary>
	/// The handler of a script element's events: XN(context) starts it in a context (n keeps the context, t), XB begins
	/// the element, XK(text) takes its text, XO(item) an item inside it, UU its characters, XK() ends its start, XN()
	/// ends it and XO() gives its result. N and j are names, v and x name/value settings, o the output, Q the output's
	/// format, a the count of rows written.
	/// </summary>
	internal abstract class Fzo {
		protected internal OperationContext t;
		protected internal object o;
		protected internal ASI<string> N = new ASI<string>();
		protected internal ASI<string> j = new ASI<string>();
		protected internal AVV v = new AVV();
		protected internal AVV x = new AVV();
		protected internal string Q;
		protected internal int a;

		protected Fzo() {
		}

		protected Fzo(OperationContext context) {
			t = context;
		}

		protected internal void n(OperationContext context) {
			t = context;
		}

		public virtual void XB() { }
		public virtual void XK(string text) { }
		public virtual void XN(OperationContext context) { }
		public virtual void XO(object item) { }
		public virtual void XK() { }
		public virtual void UU(char[] buffer, int start, int length) { }
		public virtual void XN() { }
		public virtual string XO() { return null; }
	}

	/// <summary>
	/// A writer of an element's output: s and o take its text, H hands an item to the context, a ends it; Y gives the
	/// text taken. The output (M), names (t) and settings (CK) it is given shape no text of the part's writers.
	/// </summary>
	internal class Fg {
		protected readonly OperationContext context;
		private readonly StringBuilder text = new StringBuilder();

		public Fg(OperationContext context) {
			this.context = context;
		}

		public void M(object output) { }
		public void s(string value) { text.Append(value); }
		public void o(char[] buffer, int start, int length) { text.Append(buffer, start, length); }
		public void H(Fw item) { item.CS(context); }
		public void t(ASI<string> names) { }
		public void CK(AVV settings) { }
		public virtual void a() { }
		public string Y() { return text.ToString(); }
	}

	/// <summary>The writer of an element with settings (Jcc takes it when it has settings).</summary>
	internal class FU : Fg {
		public FU(OperationContext context) : base(context) { }
	}

	/// <summary>The writer JcA uses.</summary>
	internal class FY : Fg {
		public FY(OperationContext context) : base(context) { }
	}

	/// <summary>The writer JcF uses.</summary>
	internal class FT : Fg {
		public FT(OperationContext context) : base(context) { }
	}

	/// <summary>
	/// A report writer: a(item) hands an item to the context; its text (Y, a), names (CX) and settings (CF) make no
	/// output of their own, and Cw ends it.
	/// </summary>
	internal class Jo {
		private readonly OperationContext context;

		public Jo(OperationContext context) {
			this.context = context;
		}

		public void Y(string value) { }
		public void a(char[] buffer, int start, int length) { }
		public void a(Fw item) { item.CS(context); }
		public void CX(ASI<string> names) { }
		public void CF(AVV settings) { }
		public virtual void Cw() { }
	}

	/// <summary>The report writer Jcl uses.</summary>
	internal class Jh : Jo {
		public Jh(OperationContext context) : base(context) { }
	}

	/// <summary>The report writer JcK uses.</summary>
	internal class Jl : Jo {
		public Jl(OperationContext context) : base(context) { }
	}

	/// <summary>
	/// A list writer: a(item) hands an item to the context; its text (Y, x), names (v, CX) and settings (Cl, CF) make
	/// no output of their own, and Cw ends it.
	/// </summary>
	internal class JK {
		private readonly OperationContext context;

		public JK(OperationContext context) {
			this.context = context;
		}

		public void Y(string value) { }
		public void x(string value) { }
		public void a(Fw item) { item.CS(context); }
		public void v(string name) { }
		public void CX(ASI<string> names) { }
		public void Cl(AVV settings) { }
		public void CF(AVV settings) { }
		public void Cw() { }
	}

	/// <summary>
	/// A JSON writer: each item (j) or value (o) or values (T) it writes counts as a row, which i() gives; its options
	/// (M, k), names (v, q), settings (x), format (t) and text (i, L) make no output of their own, and o() ends it.
	/// </summary>
	internal class JR {
		private int rows;

		public JR(OperationContext context) {
		}

		public void M(bool value) { }
		public void k(bool value) { }
		public void v(string name) { }
		public void q(ASI<string> names) { }
		public void x(AVV settings) { }
		public void t(string format) { }
		public void j(FQ item) { rows++; }
		public void i(string value) { }
		public void L(string value) { }
		public void o(AVV values, string name, bool write) { rows++; }
		public void T(AVV values, ASI<string> names, bool write) { rows++; }
		public int i() { return rows; }
		public void o() { }
	}
}
