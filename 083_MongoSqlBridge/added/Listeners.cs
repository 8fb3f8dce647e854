namespace MongoSqlBridge {
	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IBinaryListener {
		void G(int p0, string p1, int p2, string p3, string p4, string p5, int p6);
		void c(int p0, string p1);
		void m(byte[] p0);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IBinaryListener2 {
		void P(string p0);
		void P(string p0, string p1, string p2);
		void W(string p0, string p1, string p2);
		void c();
		void g(string p0, string p1);
		void g(string p0, string p1, int p2, string p3);
		void k(string p0, string p1, string p2);
		void k(string p0, string p1, string p2, string p3);
		void m(int p0, string p1);
		void m(string p0, string p1, int p2, string p3);
		void q(string p0, string p1, string p2, string p3);
		void r(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface ICollectionListener {
		void A(string p0, string p1, string p2, bool p3);
		void E(string p0, string p1, string p2, bool p3);
		void oH(string p0);
		void oL(string p0, string[] p1);
		void oN(string p0);
		void oT(string p0);
		void oV(string p0);
		void oV(string p0, string p1);
		void og(int p0, string p1);
		void oi(string p0);
		void os(string p0);
		void ou(string p0, string p1);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IContainerListener {
		void B(string p0);
		void I(string p0);
		void I(string p0, string[] p1);
		void R(string p0);
		void W(int p0, string p1);
		void W(string p0);
		void f(string p0);
		void f(string p0, string p1);
		void k(string p0, string p1, string p2, bool p3);
		void s(string p0);
		void s(string p0, string p1);
		void t(string p0);
		void t(string p0, string p1, string p2, bool p3);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IEventListener {
		void W();
		void X(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
		void d(string p0, string p1, int p2, string p3);
		void i(string p0, string p1, string p2, string p3);
		void n(string p0, string p1, string p2, string p3);
		void o(string p0, string p1, string p2);
		void r(int p0, string p1);
		void r(string p0, string p1, string p2);
		void w(string p0);
		void w(string p0, string p1);
		void w(string p0, string p1, int p2, string p3);
		void w(string p0, string p1, string p2);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IFieldListener {
		void G();
		void I(int p0, string p1);
		void N(string p0, string p1, string p2, string p3);
		void U(string p0, string p1, int p2, string p3);
		void W(string p0, string p1, string p2);
		void k(string p0, string p1, string p2);
		void p(string p0, string p1, string p2, string p3);
		void r(string p0, string p1, int p2, string p3);
		void s(string p0);
		void t(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
		void t(string p0, string p1, string p2);
		void y(string p0, string p1);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IMessageListener {
		void D(int p0);
		void G(string p0, int p1, string p2);
		void I(int p0, long p1, int p2, byte[] p3);
		void L(string p0, string p1, string p2, string p3, string p4, bool p5);
		void N(int p0, string p1);
		void U(int p0, string p1);
		void V(string p0, bool[] p1);
		void c(int p0);
		void f(byte[] p0, string p1, string p2, string p3, bool[] p4);
		void f(string p0, string p1, string p2, string p3, string p4, string p5);
		void l(string p0, string p1);
		void p(string p0, string p1);
		void r(int p0, string p1);
		void r(string p0);
		void w(string p0, int p1, string p2);
		void y(int p0, string p1, string p2);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IRecordListener {
		void I(string p0, string p1);
		void R(string p0, string p1, string p2, string p3);
		void W(string p0, string p1, string p2, string p3);
		void X();
		void b(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
		void b(string p0);
		void k(string p0, string p1, int p2, string p3);
		void o(string p0, string p1, string p2);
		void r(string p0, string p1, string p2);
		void t(string p0, string p1, int p2, string p3);
		void w(string p0, string p1, string p2);
		void y(int p0, string p1);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IReportListener {
		void I(long p0, int p1);
		void y(int p0, string p1);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IScalarListener {
		void k(string p0, bool p1);
		void r(string p0);
		void t(int p0, string p1);
		void y(long p0, int p1, int p2, bool[] p3);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface IStreamListener {
		void G(string p0);
		void L(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
		void X();
		void b(int p0, string p1);
		void d(string p0, string p1, int p2, string p3);
		void i(string p0, string p1, string p2, string p3);
		void l(string p0, string p1);
		void n(string p0, string p1, string p2, string p3);
		void o(string p0, string p1, string p2);
		void r(string p0, string p1, string p2);
		void w(string p0, string p1, int p2, string p3);
		void w(string p0, string p1, string p2);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface ITextListener {
		void R(byte[] p0);
		void R(int p0, string p1, int p2, string p3, string p4, string p5, int p6);
		void w(int p0, string p1);
	}

	/// <summary>The events of a component the part wraps; nothing in the part listens to them.</summary>
	internal interface ITraceListener {
		void I(string p0, string p1);
		void I(string p0, string p1, string p2);
		void L(int p0, string p1, int p2, string p3, string p4, string p5, string p6, int p7);
		void L(string p0);
		void P();
		void W(string p0, string p1, string p2);
		void X(string p0, string p1, string p2, string p3);
		void b(string p0, string p1, int p2, string p3);
		void l(string p0, string p1, int p2, string p3);
		void r(string p0, string p1, string p2, string p3);
		void s(string p0, string p1, string p2);
		void y(int p0, string p1);
	}

}
