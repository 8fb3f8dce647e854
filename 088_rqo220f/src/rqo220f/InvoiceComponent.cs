using System;

namespace rqo220f {
    /// <summary>
    /// Wraps a InvoiceTxn instance. Setters and actions turn InvoiceTxn's ComponentException errors into ComponentWrapperException. Getters pass
    /// through without translation.
    /// </summary>
    internal class InvoiceComponent : Kuf, XzK, v, IDisposable {
        internal static char[] clm;
        public InvoiceComponent() : this(null) {
        }
        public InvoiceComponent(nGu listener) : this(listener, null) {
        }
        private InvoiceTxn inner = null;
        private nGu listener = null;
        /// <summary>
        /// When owner is null, this wrapper is passed to InvoiceTxn as its owner. The listener may be
        /// null, and every callback then does nothing.
        /// </summary>
        public InvoiceComponent(nGu listener, object owner) {
            this.listener = listener;
            try {
                this.inner = new InvoiceTxn(this, owner == null ? this : owner);
                // Resets every setting to an empty string, zero or false in one pass, so a new
                // wrapper starts from a known state.
                this.inner.M("");
                this.inner.S("");
                ((KRu)this.inner).e("");
                this.inner.N("");
                this.inner.dc("");
                ((KRu)this.inner).M("");
                this.inner.c("");
                this.inner.k("");
                this.inner.D(0);
                this.inner.c(false);
                this.inner.i(false);
                this.inner.dw(false);
                this.inner.H("");
                this.inner.J("");
                this.inner.P("");
                this.inner.gJ("");
                this.inner.M(0);
                this.inner.b("");
                this.inner.ds("");
                this.inner.dV("");
                this.inner.T("");
                ((KRu)this.inner).L("");
                this.inner.G("");
                this.inner.r("");
                ((KRu)this.inner).a("");
                this.inner.Q("");
                this.inner.a("");
                this.inner.L("");
                this.inner.v("");
                this.inner.e("");
                this.inner.U("");
            } catch (ComponentException) {
            }
        }
        /// <summary>
        /// Safe to call more than once. inner is cleared after the first call, and later calls do
        /// nothing.
        /// </summary>
        public void Dispose() {
            // After Dispose, every accessor fails because inner is null.
            bool disposed = this.inner == null;
            if (!disposed) {
                this.inner.Dispose();
                this.inner = null;
            }
        }
        public string P() {
            string result = this.inner.P();
            return result;
        }
        public string f() {
            string result = this.inner.r();
            return result;
        }
        /// <summary>
        /// The setter name does not match the inner member it calls. Check each pair against the
        /// getter before reordering.
        /// </summary>
        public void U(string value) {
            try {
                this.inner.M(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string i() {
            string result = ((KRf)this.inner).b();
            return result;
        }
        public void b(string value) {
            try {
                this.inner.S(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string U() {
            string result = this.inner.b();
            return result;
        }
        public string M() {
            string result = this.inner.N();
            return result;
        }
        public void Q(string value) {
            try {
                ((KRu)this.inner).e(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string a() {
            string result = this.inner.f();
            return result;
        }
        public void M(string value) {
            try {
                this.inner.N(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string v() {
            string result = this.inner.ef();
            return result;
        }
        public void S(string value) {
            try {
                this.inner.dc(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string c() {
            string result = this.inner.ej();
            return result;
        }
        public void Y(string value) {
            try {
                ((KRu)this.inner).M(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string H() {
            string result = this.inner.e();
            return result;
        }
        public void G(string value) {
            try {
                this.inner.c(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string e() {
            string result = this.inner.Q();
            return result;
        }
        public void N(string value) {
            try {
                this.inner.k(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public int S() {
            int result = this.inner.T();
            return result;
        }
        public void v(int value) {
            try {
                this.inner.D(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public bool G() {
            bool result = ((KGM)this.inner).O();
            return result;
        }
        public void c(bool value) {
            try {
                this.inner.c(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public bool k() {
            bool result = this.inner.Y();
            return result;
        }
        public bool qP() {
            bool result = this.inner.L();
            return result;
        }
        public void P(bool value) {
            try {
                this.inner.i(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public bool qf() {
            bool result = this.inner.ec();
            return result;
        }
        public void e(bool value) {
            try {
                this.inner.dw(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The index is passed straight to the inner list. Nothing here checks its range, and a
        /// range error is not translated into ComponentWrapperException.
        /// </summary>
        public void X(int index) {
            this.inner.xA().RemoveAt(index);
        }
        public void qi() {
            this.inner.xA().Clear();
        }
        /// <summary>
        /// Appends a new, empty InvoiceLine entry. Fill it afterwards through the indexed setters, using
        /// index qM() - 1.
        /// </summary>
        public void qU() {
            this.inner.xA().Add(new InvoiceLine());
        }
        public int qM() {
            int result = this.inner.xA().Count;
            return result;
        }
        /// <summary>
        /// The indexed getters cast the entry to one of several interfaces. Every entry must be a
        /// InvoiceLine that implements them, or the cast throws.
        /// </summary>
        public string i(int index) {
            string result = ((KGu)(InvoiceLine)this.inner.xA()[index]).S();
            return result;
        }
        /// <summary>
        /// Only ComponentException from the entry is wrapped. Index and cast errors propagate unchanged.
        /// </summary>
        public void U(int index, string value) {
            try {
                ((KGu)(InvoiceLine)this.inner.xA()[index]).b(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UA(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).f();
            return result;
        }
        public void b(int index, string value) {
            try {
                ((KGP)(InvoiceLine)this.inner.xA()[index]).i(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UU(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).J();
            return result;
        }
        public void Q(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).G(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UR(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).T();
            return result;
        }
        public void M(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).Y(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Ub(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).b();
            return result;
        }
        public void S(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).M(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Ut(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).Sp();
            return result;
        }
        public void Y(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).vX(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UQ(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).Se();
            return result;
        }
        public void G(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).vv(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UM(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).e();
            return result;
        }
        public void N(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).X(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string US(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).S();
            return result;
        }
        public void v(int index, string value) {
            try {
                ((KGP)(InvoiceLine)this.inner.xA()[index]).v(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Uj(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).G();
            return result;
        }
        public void c(int index, string value) {
            try {
                ((KGf)(InvoiceLine)this.inner.xA()[index]).Y(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UY(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).T();
            return result;
        }
        public void P(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).L(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UG(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).e();
            return result;
        }
        public void e(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).r(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UF(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).X();
            return result;
        }
        public void X(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).J(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UN(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).Q();
            return result;
        }
        public void i(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).P(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void UA(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).vj(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void UU(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).e(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void UR(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).np(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void Ub(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).nC(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Uh(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).W();
            return result;
        }
        public void Ut(int index, string value) {
            try {
                ((KGP)(InvoiceLine)this.inner.xA()[index]).c(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UK(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).J();
            return result;
        }
        public void UQ(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).nA(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Uv(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).c();
            return result;
        }
        public void UM(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).nl(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Uc(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).O();
            return result;
        }
        public void US(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).v(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string UP(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).Z();
            return result;
        }
        public void Uj(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).b(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Ue(int index) {
            string result = ((KGP)(InvoiceLine)this.inner.xA()[index]).Q();
            return result;
        }
        public void UY(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).O(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Uw(int index) {
            string result = ((InvoiceLine)this.inner.xA()[index]).L();
            return result;
        }
        public void UG(int index, string value) {
            try {
                ((InvoiceLine)this.inner.xA()[index]).S(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Counts a separate list from the one that qM() counts. Indexes into the two lists are not
        /// interchangeable.
        /// </summary>
        public int qa() {
            int result = this.inner.U().Count;
            return result;
        }
        /// <summary>
        /// These entries are read-only through this wrapper: there are no setters or add and remove
        /// methods for them.
        /// </summary>
        public string Ud(int index) {
            string result = ((KiY)this.inner.U()[index]).S();
            return result;
        }
        public string Ul(int index) {
            string result = ((KiY)this.inner.U()[index]).T();
            return result;
        }
        public string UX(int index) {
            string result = ((KiY)this.inner.U()[index]).D();
            return result;
        }
        public string Ui(int index) {
            string result = ((KiY)this.inner.U()[index]).H();
            return result;
        }
        public string Uo(int index) {
            string result = ((KiY)this.inner.U()[index]).a();
            return result;
        }
        public string Uz(int index) {
            string result = ((KiY)this.inner.U()[index]).W();
            return result;
        }
        public string qv() {
            string result = this.inner.W();
            return result;
        }
        public void RU(string value) {
            try {
                this.inner.H(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string qc() {
            string result = this.inner.ee();
            return result;
        }
        public void RR(string value) {
            try {
                this.inner.J(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string qH() {
            string result = ((KRf)this.inner).G();
            return result;
        }
        public void Rb(string value) {
            try {
                this.inner.P(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string qe() {
            string result = this.inner.xx();
            return result;
        }
        public void Rl(string value) {
            try {
                this.inner.gJ(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// The handlers pass this value to Z in their finally blocks, so it must be readable even
        /// after a failed call.
        /// </summary>
        public string Rq() {
            string result = this.inner.KY();
            return result;
        }
        public void RC(int value) {
            try {
                this.inner.M(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string Rw() {
            string result = this.inner.KK();
            return result;
        }
        public void Rp(string value) {
            try {
                this.inner.sd(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string qS() {
            string result = this.inner.xn();
            return result;
        }
        public void Ru(string value) {
            try {
                this.inner.sE(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string qG() {
            string result = this.inner.a();
            return result;
        }
        public string qk() {
            string result = this.inner.c();
            return result;
        }
        public void Rt(string value) {
            try {
                this.inner.b(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fP() {
            string result = this.inner.eg();
            return result;
        }
        public void RQ(string value) {
            try {
                this.inner.ds(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fq() {
            string result = this.inner.eB();
            return result;
        }
        public void RM(string value) {
            try {
                this.inner.dV(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string ff() {
            string result = this.inner.ea();
            return result;
        }
        public string fB() {
            string result = this.inner.O();
            return result;
        }
        public void RS(string value) {
            try {
                this.inner.T(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fw() {
            string result = this.inner.S();
            return result;
        }
        public void RY(string value) {
            try {
                ((KRu)this.inner).L(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fi() {
            string result = ((KRu)this.inner).U();
            return result;
        }
        public void RG(string value) {
            try {
                this.inner.G(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fR() {
            string result = ((KRu)this.inner).Y();
            return result;
        }
        public void RF(string value) {
            try {
                this.inner.r(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fy() {
            string result = ((KRu)this.inner).L();
            return result;
        }
        public string fU() {
            string result = ((KRu)this.inner).T();
            return result;
        }
        public void RN(string value) {
            try {
                ((KRu)this.inner).a(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fM() {
            string result = this.inner.k();
            return result;
        }
        public void Rh(string value) {
            try {
                this.inner.Q(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fa() {
            string result = this.inner.X();
            return result;
        }
        public void RK(string value) {
            try {
                this.inner.a(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fd() {
            string result = this.inner.G();
            return result;
        }
        public void Rv(string value) {
            try {
                this.inner.L(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fj() {
            string result = ((KRf)this.inner).X();
            return result;
        }
        public void Rc(string value) {
            try {
                this.inner.v(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fv() {
            string result = this.inner.v();
            return result;
        }
        public void RP(string value) {
            try {
                this.inner.e(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public string fc() {
            string result = ((KRu)this.inner).W();
            return result;
        }
        public void Re(string value) {
            try {
                this.inner.U(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void fx() {
            try {
                this.inner.nw();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Takes a command string, such as the "WarningCodes=500" the handlers send before each
        /// lookup, and returns the inner result. ComponentException is wrapped as ComponentWrapperException.
        /// </summary>
        public string Rj(string command) {
            try {
                return ((KYO)this.inner).U(command);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void fl() {
            try {
                this.inner.KX();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void Rw(string value) {
            try {
                this.inner.sm(value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// Passes a name and value pair through to the inner object. Only ComponentException is wrapped.
        /// </summary>
        public void UF(string name, string value) {
            try {
                this.inner.v(name, value);
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        public void fo() {
            try {
                this.inner.nt();
            } catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        /// <summary>
        /// This and the following callbacks are virtual, so a subclass can override them. The base
        /// versions forward to the listener only when one was given.
        /// </summary>
        public virtual void wK(int code, string text) {
            bool missing = listener == null;
            if (!missing) {
                listener.oz(code, text);
            }
        }
        /// <summary>
        /// The arrays are passed by reference, so changes the listener makes to them are visible to
        /// the caller.
        /// </summary>
        public virtual void A(byte[] data, string first, string second, string third, bool[] flags) {
            bool missing = listener == null;
            if (!missing) {
                listener.lB(data, first, second, third, flags);
            }
        }
        public virtual void A(string text) {
            bool missing = listener == null;
            if (!missing) {
                listener.Fs(text);
            }
        }
        public virtual void RA(string text) {
            bool missing = listener == null;
            if (!missing) {
                listener.Fn(text);
            }
        }
        public virtual void wF(int code, string text) {
            bool missing = listener == null;
            if (!missing) {
                listener.EA(code, text);
            }
        }
    }
}
