/*
 * Wraps a TpJ proxy and exposes its operations as public read, write and action methods, turning
 * TbH failures from calls that take arguments or perform actions into ErJ, while argument-free
 * reads go straight through. The constructor builds the proxy from this instance and an optional
 * caller, then pushes a fixed set of starting values through the same proxy methods the public
 * mutators use. The virtual methods at the end forward codes and messages to an optional EFv
 * listener and do nothing when there is none. Dispose releases the proxy and clears the field, so
 * every other member depends on construction having created the proxy and on Dispose not having
 * run yet.
 */
using System;

namespace bao220o
{
    class VendorComponentBase : TDJ, aZT, G, IDisposable {

        public VendorComponentBase() :
                this(null) {
        }

        /// <summary>
        /// Created in the constructor and cleared by Dispose; every member except Dispose uses it
        /// without a null check, so the rest of the class may be used only after the proxy exists
        /// and before Dispose.
        /// </summary>
        private TpJ proxy = null;

        /// <summary>
        /// Optional receiver for the virtual notification methods; null is allowed and turns them
        /// into no-ops, and it is assigned only in the constructor.
        /// </summary>
        private EFv listener = null;

        public VendorComponentBase(EFv listener) :
                this(listener, null) {
        }

        /// <summary>
        /// Both shorter constructors end here, passing null for whatever they omit.
        /// </summary>
        public VendorComponentBase(EFv listener, object caller) {
            this.listener = listener;
            // Any TbH thrown during setup is swallowed, so construction never fails with TbH; the
            // calls after the failing one are skipped, and if TpJ's own constructor throws, the
            // proxy field stays null.
            try
            {
                // Without a caller this instance fills both arguments, so TpJ always receives a
                // non-null second argument.
                this.proxy = new TpJ(this, caller == null ? this : caller);
                // Starting values go through the proxy methods the public mutators call, in the
                // order those mutators appear below: empty strings for most, "0" for the one
                // behind c, false for Q, true for Z and 0 for Ck; the methods behind Cr, Cp, Ym
                // and Yc are not called here.
                proxy.QF("");
                proxy.l("");
                proxy.D("");
                proxy.X("");
                proxy.v("");
                proxy.i("");
                proxy.QQ("0");
                proxy.K(false);
                proxy.h("");
                proxy.c("");
                proxy.U(true);
                proxy.E("");
                proxy.Qv("");
                proxy.S("");
                proxy.Uy("");
                // Same name as the earlier string call, but this is the int overload, the one Ck
                // forwards to.
                proxy.i(0);
                proxy.t("");
                proxy.QU("");
                proxy.QA("");
                proxy.A("");
                proxy.QR("");
                proxy.Qn("");
            }
            catch (TbH)
            {
            }
        }

        /// <summary>
        /// A second call finds the field null and does nothing.
        /// </summary>
        public void Dispose() {
            if (this.proxy != null)
            {
                this.proxy.Dispose();
                this.proxy = null;
            }
        }

        /// <summary>
        /// Argument-free reads like this one have no try block, so a TbH from the proxy reaches the
        /// caller as TbH, not ErJ.
        /// </summary>
        public string Y() {
            return this.proxy.Z();
        }

        /// <summary>
        /// Every mutator follows this shape: forward the value, and rethrow a TbH as a new ErJ
        /// built from it, while exceptions of other types pass through unchanged. The read and
        /// write named Y reach different proxy methods, Z and QF.
        /// </summary>
        public void Y(string value) {
            try
            {
                this.proxy.QF(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string b() {
            return this.proxy.U();
        }

        public void v(string value) {
            try
            {
                this.proxy.l(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string G() {
            return this.proxy.M();
        }

        public void t(string value) {
            try
            {
                this.proxy.D(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string W() {
            return this.proxy.l();
        }

        public void R(string value) {
            try
            {
                this.proxy.X(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string t() {
            return this.proxy.R();
        }

        public string X() {
            return this.proxy.P();
        }

        public void U(string value) {
            try
            {
                this.proxy.v(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string l() {
            return this.proxy.D();
        }

        public void E(string value) {
            try
            {
                this.proxy.i(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string P() {
            return this.proxy.Tk();
        }

        public void c(string value) {
            try
            {
                this.proxy.QQ(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// j and n are the only bool reads; Q and Z are the bool mutators, whose starting values
        /// false and true come from the constructor.
        /// </summary>
        public bool j() {
            return this.proxy.Q();
        }

        public void Q(bool value) {
            try
            {
                this.proxy.K(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string v() {
            return this.proxy.j();
        }

        public void K(string value) {
            try
            {
                this.proxy.h(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string i() {
            return this.proxy.S();
        }

        public void o(string value) {
            try
            {
                this.proxy.c(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public bool n() {
            return this.proxy.A();
        }

        public void Z(bool value) {
            try
            {
                this.proxy.U(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string K() {
            return this.proxy.E();
        }

        public void YI(string value) {
            try
            {
                this.proxy.E(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string Fe() {
            return this.proxy.TA();
        }

        public void YY(string value) {
            try
            {
                this.proxy.Qv(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string FF() {
            return this.proxy.W();
        }

        public void Yv(string value) {
            try
            {
                this.proxy.S(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void CH(string value) {
            try
            {
                this.proxy.Uy(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string CN() {
            return this.proxy.K();
        }

        /// <summary>
        /// The only int mutator; the constructor gives it 0 as its starting value.
        /// </summary>
        public void Ck(int value) {
            try
            {
                this.proxy.i(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string Ce() {
            // The explicit cast selects the Z reached through TrZ rather than the one Y calls
            // directly; if the proxy does not implement TrZ, this throws InvalidCastException, and
            // nothing here wraps exceptions.
            return ((TrZ)this.proxy).Z();
        }

        /// <summary>
        /// Cr, Cp, Ym and Yc forward to proxy methods the constructor never calls, so this class
        /// gives them no starting value.
        /// </summary>
        public void Cr(string value) {
            try
            {
                this.proxy.gs(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void Cp(string value) {
            try
            {
                this.proxy.gO(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string FH() {
            return this.proxy.Y();
        }

        public string Fm() {
            return this.proxy.v();
        }

        public void YF(string value) {
            try
            {
                this.proxy.t(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string FY() {
            return this.proxy.To();
        }

        public void Yt(string value) {
            try
            {
                this.proxy.QU(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string Fb() {
            return this.proxy.TC();
        }

        public void Yx(string value) {
            try
            {
                this.proxy.QA(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string FG() {
            return this.proxy.o();
        }

        public void YR(string value) {
            try
            {
                this.proxy.A(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string FW() {
            return this.proxy.TY();
        }

        public void YU(string value) {
            try
            {
                this.proxy.QR(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string Fs() {
            return this.proxy.TT();
        }

        public void YE(string value) {
            try
            {
                this.proxy.Qn(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// Fq, FC, Ft and FX pass no value and only invoke a proxy operation, with the same
        /// TbH-to-ErJ wrapping as the mutators.
        /// </summary>
        public void Fq() {
            try
            {
                this.proxy.xe();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// The only read that takes an argument and is wrapped, so a TbH arrives as ErJ; a failed
        /// cast to TrH raises InvalidCastException, which the catch does not handle.
        /// </summary>
        public string CB(string value) {
            try
            {
                return ((TrH)this.proxy).E(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void FC() {
            try
            {
                this.proxy.XX();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void Ym(string value) {
            try
            {
                this.proxy.gT(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void Yc(string value) {
            try
            {
                this.proxy.gu(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void Ft() {
            try
            {
                this.proxy.xw();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// Passes both strings in order to the two-argument Q, which is a different overload from
        /// the argument-free bool Q behind j.
        /// </summary>
        public void n(string first, string second) {
            try
            {
                this.proxy.Q(first, second);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public void FX() {
            try
            {
                this.proxy.xm();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// The five virtual methods share this shape: with no listener they return at once,
        /// otherwise each passes its arguments unchanged to one listener method. Subclasses can
        /// override them to replace or extend the forwarding.
        /// </summary>
        public virtual void ea(int code, string message) {
            bool noListener = listener == null;
            if (!noListener)
                listener.dr(code, message);
        }

        /// <summary>
        /// Arrays are reference types, so the listener receives the same buffer and flags objects
        /// the caller holds and any change it makes is visible to the caller.
        /// </summary>
        public virtual void J(byte[] buffer, string first, string second, string third, bool[] flags) {
            bool noListener = listener == null;
            if (!noListener)
                listener.kV(buffer, first, second, third, flags);
        }

        /// <summary>
        /// This overload takes a single string and goes to IF, while the five-argument J goes to
        /// kV.
        /// </summary>
        public virtual void J(string message) {
            bool noListener = listener == null;
            if (!noListener)
                listener.IF(message);
        }

        public virtual void CJ(string message) {
            bool noListener = listener == null;
            if (!noListener)
                listener.Is(message);
        }

        /// <summary>
        /// Takes the same code and message pair as ea, but forwards it to dp instead of dr.
        /// </summary>
        public virtual void eu(int code, string message) {
            bool noListener = listener == null;
            if (!noListener)
                listener.dp(code, message);
        }
    }
}
