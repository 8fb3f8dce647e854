/*
 * Wraps a KRM model behind the interfaces KXQ, XzK and v, and forwards callbacks to an optional
 * nYb command. The constructor builds the model, passes this object as the first argument and as
 * the owner unless another owner is given, and then seeds the model's values with empty strings,
 * "0", true and 0. Getters read directly from the model or from the object returned by model.Q().
 * Setters and parameterless actions call the matching model method and rewrap any
 * ComponentException as ComponentWrapperException. Dispose releases the model, and the callbacks
 * at the end reach the command only when one was supplied.
 */
namespace rqo220f
{
	using System;
	using XnL;

	/// <summary>
	/// Apart from the model and command fields this class holds no state of its own, and every
	/// getter and setter is a single pass-through call, so the stored values live in the model.
	/// </summary>
	internal class KXM : KXQ, XzK, v, IDisposable {
		public string S() {
			// Getters have no try block, so a ComponentException raised while reading reaches the
			// caller unwrapped, unlike with the setters below.
			string result = model.ir();
			return result;
		}

		/// <summary>
		/// Every setter turns a ComponentException from the model into an ComponentWrapperException, so callers of this class only ever
		/// see ComponentWrapperException.
		/// </summary>
		public void S(string value) {
			try {
				model.mC(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string H() {
			string result = model.a();
			return result;
		}

		public void M(string value) {
			try {
				model.S(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}
		
		public string D() {
			string result = model.Z();
			return result;
		}

		public void P(string value) {
			try {
				model.mv(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string e() {
			string result = model.iL();
			return result;
		}
		
		/// <summary>
		/// This Q() is a string getter on this class and is not the model.Q() used for the nested
		/// properties further down.
		/// </summary>
		public string Q() {
			string result = model.M();
			return result;
		}

		public void v(string value) {
			try {
				model.mw(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string N() {
			string result = model.L();
			return result;
		}

		public void e(string value) {
			try {
				model.X(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string O() {
			string result = model.N();
			return result;
		}

		public void i(string value) {
			try {
				model.H(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string i() {
			// The members from here to lM reach one level deeper: model.Q() is called again on
			// every access and its result is not kept, so each read or write acts on whatever
			// object Q() returns at that moment.
			string result = model.Q().X();
			return result;
		}

		public void f(string value) {
			try {
				// Q() runs inside the try here, so a ComponentException from Q() itself is wrapped
				// as well, whereas in the getter i() it is not.
				model.Q().T(value);
			} catch (ComponentException ex) { 
				throw new ComponentWrapperException(ex);
			}
		}

		public int G() {
			// The int members G, a, Y and O pass values through untouched; this class does no
			// range check, so any limits are the model's.
			int result = model.Q().Y();
			return result;
		}

		public void a(int value) {
			try {
				model.Q().e(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public int Y() {
			int result = model.Q().T();
			return result;
		}

		public void O(int value) {
			try {
				model.Q().b(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string v() {
			string result = model.Q().H();
			return result;
		}

		public void Z(string value) {
			try {
				model.Q().r(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string L() {
			string result = model.Q().N();
			return result;
		}

		public void lS(string value) {
			try {
				model.Q().Q(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string a() {
			string result = model.Q().W();
			return result;
		}

		public void lM(string value) {
			try {
				model.Q().D(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string r() {
			// The setter lP below writes model.mJ, the one string the constructor seeds with "0"
			// instead of an empty string.
			string result = model.iC();
			return result;
		}

		public void lP(string value) {
			try {
				model.mJ(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BF() {
			string result = model.v();
			return result;
		}

		public void lv(string value) {
			try {
				model.P(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BB() {
			string result = model.iY();
			return result;
		}

		public void le(string value) {
			try {
				model.mU(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BS() {
			string result = model.ig();
			return result;
		}

		public void li(string value) {
			try {
				model.mI(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bw() {
			string result = model.ii();
			return result;
		}

		public void lf(string value) {
			try {
				model.mX(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BH() {
			string result = model.iQ();
			return result;
		}

		public void la(string value) {
			try {
				model.mq(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public bool Bx() {
			// Bx reads model.P(), and the adjacent setter lO writes model.L(bool), which the
			// constructor seeds with true.
			bool result = model.P();
			return result;
		}

		public void lO(bool value) {
			try {
				model.L(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BK() {
			string result = model.it();
			return result;
		}

		public void lZ(string value) {
			try {
				model.ma(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BD() {
			string result = model.O();
			return result;
		}

		public void ny(string value) {
			try {
				model.v(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Be() {
			string result = model.U();
			return result;
		}

		public void nl(string value) {
			try {
				model.N(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BQ() {
			string result = model.f();
			return result;
		}

		public void nn(string value) {
			try {
				model.mN(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Rl(string value) {
			try {
				model.gJ(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Rq() {
			string result = model.KY();
			return result;
		}

		/// <summary>
		/// The int goes unchanged to model.M(int), which the constructor seeds with 0.
		/// </summary>
		public void RC(int value) {
			try {
				model.M(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Rw() {
			string result = model.KK();
			return result;
		}

		public void Rp(string value) {
			try {
				model.sd(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bt() {
			string result = model.xn();
			return result;
		}

		public void Ru(string value) {
			try {
				model.sE(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bm() {
			string result = model.i();
			return result;
		}

		public string BN() {
			string result = model.iO();
			return result;
		}

		public void nS(string value) {
			try {
				model.mt(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BO() {
			string result = model.iM();
			return result;
		}

		public void nC(string value) {
			try {
				model.mo(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bi() {
			string result = model.ia();
			return result;
		}

		public void ng(string value) {
			try {
				model.mY(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BG() {
			string result = model.b();
			return result;
		}

		public void nu(string value) {
			try {
				model.mL(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bp() {
			string result = model.iP();
			return result;
		}

		public void nt(string value) {
			try {
				model.md(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BY() {
			string result = model.ih();
			return result;
		}

		public void nK(string value) {
			try {
				model.mR(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bv() {
			string result = model.ij();
			return result;
		}

		public void nM(string value) {
			try {
				model.mK(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string Bj() {
			string result = model.iU();
			return result;
		}

		public void nd(string value) {
			try {
				model.mF(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BL() {
			string result = model.iw();
			return result;
		}

		public void nB(string value) {
			try {
				model.mS(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public string BC() {
			string result = model.iN();
			return result;
		}

		public void nP(string value) {
			try {
				model.mH(value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Ba() {
			try {
				// Ba, Br and Bu are parameterless actions: each forwards one call to the model and
				// rewraps a ComponentException in the same way as the setters.
				model.nw();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>
		/// The cast means this throws InvalidCastException, not ComponentWrapperException, if the model is ever not a
		/// KYO.
		/// </summary>
		public string Rj(string propertyName) {
			try {
				return ((KYO)model).U(propertyName);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Br() {
			try {
				model.KX();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void nh(string attrName) {
			try {
				// nh and nv forward an attribute name to model.sm and model.sB without any checks,
				// so null or unknown names are left to the model.
				model.sm(attrName);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void nv(string attrName) {
			try {
				model.sB(attrName);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void S(string propertyName, string value) {
			try {
				// This two-argument overload of S writes by property name through model.v(string,
				// string), which differs from ny, where the one-argument model.v(string) is
				// called.
				model.v(propertyName, value);
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		public void Bu() {
			try {
				model.nt();
			} catch (ComponentException ex) {
				throw new ComponentWrapperException(ex);
			}
		}

		/// <summary>Constructor.</summary>
		public KXM()
			: this(null) {
		}

		/// <summary>Constructor.</summary>
		/// <param name="command">The command this object belongs to.</param>
		public KXM(nYb command)
			: this(command, null) {
		}
		/// <summary>
		/// Created in the three-argument constructor and reset to null by Dispose; it also stays
		/// null if the KRM constructor throws ComponentException, because that exception is
		/// swallowed.
		/// </summary>
		private KRM model = null;
		/// <summary>
		/// May be null, since the two shorter constructors pass null, so every callback below
		/// checks it before use.
		/// </summary>
		private nYb command = null;

		/// <summary>Constructor.</summary>
		/// <param name="command">The command this object belongs to.</param>
		/// <param name="anOwner">The owner passed to the underlying model; this object is used when null.</param>
		public KXM(nYb command, object anOwner) {
			// Assigned before the model is created, so the command is already in place if the
			// model calls back into this object while it is being constructed.
			this.command = command;
			try {
				// When anOwner is null, this object serves as both the first argument and the
				// owner, so the one-argument constructor gives a model owned by its own wrapper.
				this.model = new KRM(this, anOwner == null ? this : anOwner);
				// The seeding calls run in a fixed order inside one try block; if any of them
				// throws ComponentException, the remaining calls are skipped and construction
				// still completes with the model only partly seeded.
				this.model.mC("");
				this.model.S("");
				this.model.mv("");
				this.model.mw("");
				this.model.X("");
				this.model.H("");
				this.model.mJ("0");
				this.model.P("");
				this.model.mU("");
				this.model.mI("");
				this.model.mX("");
				this.model.mq("");
				this.model.L(true);
				this.model.ma("");
				this.model.v("");
				this.model.N("");
				this.model.mN("");
				this.model.gJ("");
				this.model.M(0);
				this.model.mt("");
				this.model.mo("");
				this.model.mY("");
				this.model.mL("");
				this.model.md("");
				this.model.mR("");
				this.model.mK("");
				this.model.mF("");
				this.model.mS("");
				this.model.mH("");
			} catch (ComponentException) { }
		}

		/// <summary>Release the underlying model.</summary>
		public void Dispose() {
			// The null check makes repeated Dispose calls harmless; after the first call, getters
			// and setters dereference a null model and throw NullReferenceException rather than
			// ComponentWrapperException.
			if (model != null) {
				model.Dispose();
				model = null;
			}
		}

		/// <summary>
		/// Each virtual callback passes its arguments unchanged to one method on the command; with
		/// no command it returns without effect, and a subclass can override it.
		/// </summary>
		public virtual void wK(int type, string val) {
			if (command != null) {
				command.ox(type, val);
			}
		}

		public virtual void A(byte[] data, string evdefen, string elname, string path, bool[] array) {
			if (command != null) {
				// The byte and bool arrays are passed as references, so the command sees the
				// caller's own arrays and any change it makes to them.
				command.lx(data, evdefen, elname, path, array);
			}
		}

		public virtual void A(string result) {
			if (command != null) {
				command.Fw(result);
			}
		}

		public virtual void RA(string prop) {
			if (command != null) {
				command.Ft(prop);
			}
		}

		/// <summary>
		/// wF has the same shape as wK but forwards to command.od instead of command.ox.
		/// </summary>
		public virtual void wF(int type, string val) {
			if (command != null) {
				command.od(type, val);
			}
		}
	}
}
