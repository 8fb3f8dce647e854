/*
 * Wraps one TpG instance t, exposing its values through getter and setter methods and passing
 * callbacks on to an optional EFI. Each setter, and each of CB, o, A and Z, calls one TpG member
 * inside a try and rethrows a TbH as a new ErJ built from it. The parameterless getters call t
 * with no catch, so their exceptions pass through unchanged. The constructor stores the EFI,
 * creates t, and writes starting values through it. After Dispose, t is null, and any getter or
 * setter then throws NullReferenceException, while the callback forwarders keep working.
 */
using System;

namespace bao220o
{
    class TimeTrackingComponentBase : Tqp, aZT, G, IDisposable
    {
        /// <summary>
        /// Chains to the EFI constructor with null, which in turn chains to the main constructor
        /// with a null object, so e stays null and the callbacks do nothing.
        /// </summary>
        public TimeTrackingComponentBase()
            : this(null)
        {
        }

        public TimeTrackingComponentBase(EFI d)
            : this(d, null)
        {
        }
        /// <summary>
        /// The one TpG that every getter and setter uses. It stays null if TpG's constructor throws
        /// TbH, and it is null again after Dispose.
        /// </summary>
        private TpG t = null;
        /// <summary>
        /// The optional EFI for callbacks. When it is null, ea, both J overloads, CJ and eu return
        /// without doing anything.
        /// </summary>
        private EFI e = null;

        public TimeTrackingComponentBase(EFI d, object f)
        {
            e = d;
            // A TbH from any call in this block is caught and dropped. Construction then succeeds
            // with the remaining starting calls skipped, and if the TbH comes from the TpG
            // constructor itself, t stays null.
            try
            {
                // With f null, this is passed in both places; otherwise f takes the second place.
                t = new TpG(this, (f == null) ? this : f);
                // The starting values go through the same fourteen TpG members that the setters
                // Y(int), U, l, Q, M, K, b, o, R, CH, Ck, X, A and D(string) call, in that order.
                // The two int members get 0 and the rest get "". Cr, Cp, Z(string) and l(string,
                // string) have no starting call.
                t.R(0);
                t.P("");
                t.v("");
                t.Y("");
                t.Q("");
                t.U("");
                t.i("");
                t.X("");
                t.h("");
                t.Uy("");
                ((TrZ)t).i(0);
                t.G("");
                t.b("");
                t.n("");
            }
            catch (TbH)
            {
            }

        }

        public void Dispose()
        {
            // A second call finds t null and does nothing, so Dispose can be repeated.
            bool h = t == null;
            if (!h)
            {
                t.Dispose();
                t = null;
            }
        }

        public int n()
        {
            // Like every parameterless getter here, this reads t directly, so any exception from
            // VG escapes without being turned into an ErJ.
            int d = t.VG();
            return d;
        }

        /// <summary>
        /// This is the pattern every setter below repeats: one TpG call, with a TbH rethrown as an
        /// ErJ built from it, so callers see ErJ rather than TbH.
        /// </summary>
        public void Y(int d)
        {
            try
            {
                t.R(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string l()
        {
            string d = t.Vo();
            return d;
        }

        public void U(string d)
        {
            try
            {
                t.P(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string i()
        {
            string d = t.c();
            return d;
        }

        public void l(string d)
        {
            try
            {
                t.v(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string b()
        {
            string d = t.Vt();
            return d;
        }

        public void Q(string d)
        {
            try
            {
                t.Y(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string D()
        {
            string d = t.G();
            return d;
        }

        public void M(string d)
        {
            try
            {
                t.Q(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string j()
        {
            string d = t.f();
            return d;
        }

        public void K(string d)
        {
            try
            {
                t.U(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string M()
        {
            string d = t.Vf();
            return d;
        }

        public void b(string d)
        {
            try
            {
                t.i(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string G()
        {
            string d = t.h();
            return d;
        }

        public void o(string d)
        {
            try
            {
                t.X(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string Y()
        {
            string d = t.i();
            return d;
        }

        public void R(string d)
        {
            try
            {
                t.h(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public void CH(string d)
        {
            try
            {
                t.Uy(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string CN()
        {
            // The value is read through a cast to TrZ, while W calls K on t as a TpG.
            string d = ((TrZ)t).K();
            return d;
        }

        /// <summary>
        /// This int setter also goes through the TrZ cast, and the constructor starts it at 0.
        /// </summary>
        public void Ck(int d)
        {
            try
            {
                ((TrZ)t).i(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string Ce()
        {
            string d = t.Z();
            return d;
        }

        /// <summary>
        /// Cr and Cp forward to gs and gO, which the constructor never initialises.
        /// </summary>
        public void Cr(string d)
        {
            try
            {
                t.gs(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public void Cp(string d)
        {
            try
            {
                t.gO(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string Q()
        {
            string d = t.o();
            return d;
        }

        public string W()
        {
            string d = t.K();
            return d;
        }

        public void X(string d)
        {
            try
            {
                t.G(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string U()
        {
            string d = t.l();
            return d;
        }

        public void A(string d)
        {
            try
            {
                t.b(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public string c()
        {
            string d = t.t();
            return d;
        }

        public void D(string d)
        {
            try
            {
                t.n(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public void o()
        {
            try
            {
                t.xe();
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        /// <summary>
        /// Returns whatever t.E gives for the string and, unlike the getters, turns a TbH into an
        /// ErJ.
        /// </summary>
        public string CB(string d)
        {
            try
            {
                return t.E(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }


        /// <summary>
        /// The parameterless actions o, A and Z share the setters' TbH-to-ErJ handling.
        /// </summary>
        public void A()
        {
            try
            {
                t.XX();
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        public void Z(string d)
        {
            try
            {
                t.gT(d);
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }

        /// <summary>
        /// Passes both strings to t.Q in the same order; the one-argument l calls t.v instead.
        /// </summary>
        public void l(string d, string f)
        {
            try
            {
                t.Q(d, f);
            }
            catch (TbH g)
            {
                throw new ErJ(g);
            }
        }

        public void Z()
        {
            try
            {
                t.xm();
            }
            catch (TbH e)
            {
                throw new ErJ(e);
            }
        }



        /// <summary>
        /// Each forwarder checks e first and is virtual, so a subclass can replace it. This one
        /// passes its int and string unchanged to e.dH.
        /// </summary>
        public virtual void ea(int d, string f)
        {
            bool g = e == null;
            if (!g)
            {
                e.dH(d, f);
            }
        }




        /// <summary>
        /// All five arguments, including the bool array, go to e.kw unchanged.
        /// </summary>
        public virtual void J(byte[] d, string f, string g, string h, bool[] k)
        {
            bool m = e == null;
            if (!m)
            {
                e.kw(d, f, g, h, k);
            }
        }



        /// <summary>
        /// Forwards the single string to e.Ig when an EFI was supplied.
        /// </summary>
        public virtual void J(string d)
        {
            bool f = e == null;
            if (!f)
            {
                e.Ig(d);
            }
        }



        /// <summary>
        /// Forwards its string to e.Ix under the same null check.
        /// </summary>
        public virtual void CJ(string d)
        {
            bool f = e == null;
            if (!f)
            {
                e.Ix(d);
            }
        }


        /// <summary>
        /// Passes its int and string to e.dk, mirroring ea's shape with a different EFI member.
        /// </summary>
        public virtual void eu(int d, string f)
        {
            bool g = e == null;
            if (!g)
            {
                e.dk(d, f);
            }
        }



    }
}
