// The part's own types that no file of part 088 holds and that the path of its tests does not run: the object
// model of the embedded QuickBooks component library (roots KYO/KYe, the object classes KGM, KGS, KRu, KRf, the line
// and aggregate classes AggregateBase, KGf, KGP, ItemLineBase, the field classes FieldBase, Kb*), the script operation bases (Xz*, Kj*, Kv*),
// the feed formatters' base XPS, the Remote Connector server's socket base KeM and their helpers. Each holds the
// members that the part's files call, in the form their calls need: a member takes any arguments and refuses
// (ComponentLibrary.Missing()), since the library is not here; a field holds what is put in it. The types that run
// are written out in Operations.cs, Search.cs, Helpers.cs and ResultSets.cs; partial classes here get their typed
// members there.
using System;
using System.Collections;
using System.Collections.Generic;

namespace XnL { }
namespace nvzTS { }
namespace nTRyX { }
namespace nWeQR { }
namespace nlMky { }
namespace nfytD { }
namespace MelmeTro { }
namespace xqiq { }
namespace rzU220i { }
namespace rzU220n { }
namespace rzH220d { }
namespace rzV220i { }
namespace rzV220n { }
namespace rzU220o { }
namespace rzV220o { }
namespace rzA220o { }
namespace rzK220o { }
namespace r_I220I { }
namespace rAh220o { }
namespace rAk220i { }
namespace rzl220q { }
namespace rAn220q { }
namespace rzj220r { }
namespace sli220i { }
namespace sre220d { }
namespace sre220n { }
namespace r_8220I { }
namespace rto220d { }
namespace rto220i { }
namespace rtu220d { }
namespace rtu220i { }
namespace rtx220i { }
namespace rym220i { }
namespace rqo220f {
	internal partial class A {
		public A(params object[] args) { }
	}
	internal partial class I {
		public I(params object[] args) { }
	}
	internal partial class J {
		public J(params object[] args) { }
	}
	internal partial class KDM {
		public KDM(params object[] args) { }
	}
	internal partial class SalesOrderRecord : QbRecord {
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic VL(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class SalesReceiptRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic SZ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ur(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KDh {
		public KDh(params object[] args) { }
	}
	internal partial class KGA {
		public KGA(params object[] args) { }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class ItemLineBase : KGP {
		public ItemLineBase(params object[] args) { }
		public dynamic A;
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L;
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic R;
		public dynamic S;
		public dynamic Sb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Se(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Sh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Si(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Sp(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic V;
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a;
		public dynamic cye;
		public dynamic cyf;
		public dynamic cyg;
		public dynamic cyh;
		public dynamic cyi;
		public dynamic cyj;
		public dynamic cyk;
		public dynamic d;
		public dynamic g;
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic j;
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic l;
		public dynamic n;
		public dynamic nA(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual void nF() { }
		public virtual string nK() { return default; }
		public dynamic nl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic np(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		internal virtual string ns() { return default; }
		public dynamic o;
		public dynamic p;
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vv(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic y;
	}
	internal partial class FieldBase : KYO {
		public FieldBase(params object[] args) { }
		public dynamic A;
		public dynamic K;
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic cxy;
		public dynamic cxz;
		public dynamic cya;
		public dynamic j;
		internal virtual string nI() { return default; }
		internal virtual bool nR() { return default; }
		internal virtual string ns() { return default; }
		internal virtual int sF(int action) { return default; }
		internal virtual void sK(string value) { }
		internal virtual bool sy(int action) { return default; }
	}
	internal partial class KGM : KYz {
		public KGM(params object[] args) { }
		public dynamic C;
		public dynamic I;
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic R;
		public dynamic X;
		public dynamic cwa;
		public dynamic cyt;
		public dynamic g;
		public dynamic k;
		public dynamic n;
		internal virtual string nA() { return default; }
		protected internal virtual void nj() { }
		protected internal virtual void nq() { }
		public virtual void nw() { }
		internal virtual int ny() { return default; }
		internal virtual int nz() { return default; }
		public dynamic p;
		public virtual void sE(string version) { }
		protected internal virtual string sI(int action) { return default; }
		protected internal virtual string sq(nSO property) { return default; }
		protected internal virtual void ss(KOf request) { }
		protected internal virtual int tp(int T, int tF) { return default; }
	}
	internal partial class KGP : KGu {
		public KGP(params object[] args) { }
		public dynamic A;
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic SA(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic SO(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Sh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Si(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U;
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic p;
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vP(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic vl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KGS : KGM {
		public KGS(params object[] args) { }
		public dynamic I;
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic R;
		public dynamic X;
		public dynamic cwa;
		public dynamic cyt;
		public dynamic f;
		public dynamic g;
		public dynamic k;
		public dynamic n;
		internal virtual string nA() { return default; }
		protected internal virtual void nj() { }
		protected internal virtual void nq() { }
		internal virtual int ny() { return default; }
		internal virtual int nz() { return default; }
		protected internal virtual string sq(nSO property) { return default; }
		public virtual nXA xA() { return default; }
	}
	internal partial class KGY : KGM {
		public KGY(params object[] args) { }
		public dynamic A;
		public dynamic I;
		public dynamic M;
		public dynamic R;
		public dynamic S;
		public dynamic Y;
		public dynamic b;
		public dynamic cwa;
		public dynamic cyt;
		public dynamic czl;
		public dynamic czm;
		public dynamic czn;
		public dynamic d;
		public dynamic f;
		public dynamic g;
		public dynamic h;
		public dynamic n;
		internal virtual string nA() { return default; }
		protected internal virtual void nj() { }
		protected internal virtual void nq() { }
		internal virtual int ny() { return default; }
		internal virtual int nz() { return default; }
		public dynamic w;
		public dynamic x;
		public dynamic y;
	}
	internal partial class KGf : AggregateBase {
		public KGf(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J;
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic V;
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic g;
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public virtual string nB() { return default; }
		protected internal virtual void nF() { }
		public virtual string nK() { return default; }
		public virtual string nd() { return default; }
		public virtual string ng() { return default; }
		public virtual string nm() { return default; }
		public dynamic nn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KGh : FieldBase {
		public KGh(params object[] args) { }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class LineListBase {
		public LineListBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic K;
		public dynamic N;
		public dynamic O;
		public dynamic c;
		internal virtual string ns() { return default; }
		public virtual void nu(string v) { }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic y;
	}
	internal partial class AggregateBase : FieldBase {
		public AggregateBase(params object[] args) { }
		public string FieldValue(string name) { if (P != null) foreach (dynamic f in P) if (f != null && f.Name == name) return (string)f.Value; return null; }
		public dynamic P;
		public dynamic a;
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public virtual string nB() { return default; }
		public virtual string nd() { return default; }
		public virtual string ng() { return default; }
		public virtual string nm() { return default; }
	}
	internal partial class KGu : KGf {
		public KGu(params object[] args) { }
	}
	internal partial class KKA {
		public KKA(params object[] args) { }
	}
	internal partial class KKR {
		public KKR(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KKb {
		public KKb(params object[] args) { }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KOe : FieldBase {
		public KOe(params object[] args) { }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KOf {
		public KOf(params object[] args) { }
		public dynamic JA(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic JG(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic JJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic JQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Jv(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic SQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Sf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KOi {
		public KOi(params object[] args) { }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KOl : KYe {
		public KOl(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic cwl;
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic gV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xH(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xp(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class VendorComponent {
		public VendorComponent(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KQf {
		public KQf(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic XI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KQv {
		public KQv(params object[] args) { }
	}
	internal partial class KRK {
		public KRK(params object[] args) { }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public virtual void nu(string value) { }
		public dynamic y;
	}
	internal partial class KRM : KYe {
		public KRM(params object[] args) { }
		public dynamic Dispose(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iL(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iM(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iN(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iO(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iP(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iU(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ia(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ig(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ih(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ii(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ij(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ir(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic it(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic iw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mF(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mH(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mL(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mN(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mR(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mU(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ma(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic md(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mo(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mv(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sB(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KRS : KYe {
		public KRS(params object[] args) { }
		public dynamic Dispose(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KRX {
		public KRX(params object[] args) { }
	}
	internal partial class KRf : KRu {
		public KRf(params object[] args) { }
		public dynamic A;
		public dynamic B;
		public dynamic C;
		public dynamic Dispose(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic E;
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H;
		public dynamic I;
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic K;
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic R;
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y;
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic cwa;
		public dynamic cyt;
		public dynamic d;
		public dynamic dV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic dae;
		public dynamic daf;
		public dynamic dag;
		public dynamic dah;
		public dynamic dai;
		public dynamic daj;
		public dynamic dak;
		public dynamic dal;
		public dynamic dam;
		public dynamic dan;
		public dynamic dao;
		public dynamic dap;
		public dynamic daq;
		public dynamic dc(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ds(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic dw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic eB(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ea(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ec(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ee(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ef(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic eg(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ej(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic g;
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic j;
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic n;
		internal virtual string nA() { return default; }
		protected internal virtual void nj() { }
		protected internal virtual void nq() { }
		public dynamic nt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		internal virtual int ny() { return default; }
		internal virtual int nz() { return default; }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic s;
		public dynamic sE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual string sq(nSO property) { return default; }
		public dynamic u;
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic w;
		public dynamic x;
		public virtual nXA xA() { return default; }
		public dynamic xn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic xx(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic y;
	}
	internal partial class KRu : KGS {
		public KRu(params object[] args) { }
		public dynamic A;
		public dynamic B;
		public dynamic C;
		public dynamic E;
		public dynamic I;
		public dynamic K;
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P;
		public dynamic R;
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X;
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic cwa;
		public dynamic cyt;
		public dynamic d;
		public dynamic dae;
		public dynamic daf;
		public dynamic dag;
		public dynamic dah;
		public dynamic dai;
		public dynamic daj;
		public dynamic dak;
		public dynamic dal;
		public dynamic dam;
		public dynamic dap;
		public dynamic daq;
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic g;
		public dynamic j;
		public dynamic n;
		internal virtual string nA() { return default; }
		protected internal virtual void nj() { }
		protected internal virtual void nq() { }
		internal virtual int ny() { return default; }
		internal virtual int nz() { return default; }
		public dynamic s;
		public virtual void sE(string version) { }
		protected internal virtual string sq(nSO property) { return default; }
		public dynamic u;
		public dynamic v;
		public dynamic w;
		public dynamic x;
		public virtual nXA xA() { return default; }
		public dynamic y;
	}
	internal partial class KRw : KGf {
		public KRw(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic GG(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic GI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Gn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Gv(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lM(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lP(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KXP {
		public KXP(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KXQ {
		public KXQ(params object[] args) { }
	}
	internal partial class CreditMemoComponent : Khe {
		public CreditMemoComponent(params object[] args) { }
	}
	internal partial class KYO {
		public KYO(params object[] args) { }
		public dynamic Q;
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KYe : KYO {
		public KYe(params object[] args) { }
		public static dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KYz : KYe {
		public KYz(params object[] args) { }
		public dynamic g;
	}
	internal partial class KbG : FieldBase {
		public KbG(params object[] args) { }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KbM {
		public KbM(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KbR {
		public KbR(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KbS : FieldBase {
		public KbS(params object[] args) { }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KbY : FieldBase {
		public KbY(params object[] args) { }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nR(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbc {
		public Kbc(params object[] args) { }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbh : FieldBase {
		public Kbh(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nR(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbj : FieldBase {
		public Kbj(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Db(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Dispose(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hU(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbl {
		public Kbl(params object[] args) { }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbt {
		public Kbt(params object[] args) { }
	}
	internal partial class Kbv : FieldBase {
		public Kbv(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Dispose(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic gJ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nt(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oH(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oL(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oM(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oP(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oT(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oW(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oa(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oi(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ov(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pM(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pT(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pc(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pe(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pr(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sB(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic sm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kbw : FieldBase {
		public Kbw(params object[] args) { }
	}
	internal partial class Kbz : FieldBase {
		public Kbz(params object[] args) { }
	}
	internal partial class KeD {
		public KeD(params object[] args) { }
		public dynamic A;
		public dynamic E;
		public dynamic K;
		public dynamic L;
		public dynamic P;
		public dynamic Q;
		public dynamic S;
		public dynamic c;
		public dynamic dmm;
		public dynamic dmn;
		public dynamic dmo;
		public dynamic f;
		public dynamic g;
		public dynamic k;
		public dynamic n;
		public dynamic s;
		public dynamic u;
		public dynamic w;
		public dynamic x;
	}
	internal partial class KeK {
		public KeK(params object[] args) { }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KeM : KYe {
		public KeM(params object[] args) { }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ng(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nx(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual void pn(string connectionId, byte[] data, bool endOfLine) { }
		protected internal virtual void ps(string connectionId, int statusCode, string description) { }
		protected internal virtual void px(string connectionId, int statusCode, string description) { }
		public dynamic q;
		public dynamic rY(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual string sq(nSO setting) { return default; }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public virtual void xV() { }
		protected internal virtual void xn() { }
	}
	internal partial class KeP {
		public KeP(params object[] args) { }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KeX {
		public KeX(params object[] args) { }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic nR(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kec {
		public Kec(params object[] args) { }
		public dynamic ll(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pF(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic pg(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic py(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ts(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kej {
		public Kej(params object[] args) { }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kev {
		public Kev(params object[] args) { }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KfD {
		public KfD(params object[] args) { }
	}
	internal partial class ReceivePaymentRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal interface Kfn {
	}
	internal partial class PurchaseOrderRecord : QbRecord {
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic RK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic RT(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic VD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Khb {
		public Khb(params object[] args) { }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class StatementChargeRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KiX {
		public KiX(params object[] args) { }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KiY {
		public KiY(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kie {
		public Kie(params object[] args) { }
	}
	internal partial class Kiv {
		public Kiv(params object[] args) { }
		public static dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class InventoryAdjustmentOperationBase {
		public InventoryAdjustmentOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class ItemOperationBase {
		public ItemOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class ReceivePaymentOperationBase {
		public ReceivePaymentOperationBase(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class PurchaseOrderOperationBase {
		public PurchaseOrderOperationBase(params object[] args) { }
		public dynamic KC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class JournalEntryOperationBase {
		public JournalEntryOperationBase(params object[] args) { }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class DepositOperationBase {
		public DepositOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class PriceLevelOperationBase {
		public PriceLevelOperationBase(params object[] args) { }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class ItemReceiptOperationBase {
		public ItemReceiptOperationBase(params object[] args) { }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class SalesOrderOperationBase {
		public SalesOrderOperationBase(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class EstimateOperationBase {
		public EstimateOperationBase(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class InvoiceOperationBase {
		public InvoiceOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class EmployeeOperationBase {
		public EmployeeOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KuA {
		public KuA(params object[] args) { }
	}
	internal partial class KuD {
		public KuD(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic RF(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rv(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic fR(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KuM {
		public KuM(params object[] args) { }
	}
	internal partial class KuQ {
		public KuQ(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class QbSearch {
		public QbSearch(params object[] args) { }
	}
	internal partial class ItemReceiptRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class PriceLevelRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kuf {
		public Kuf(params object[] args) { }
	}
	internal partial class JournalEntryRecord : QbRecord {
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class VendorCreditOperationBase {
		public VendorCreditOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic tC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic tj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic tl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic tu(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wy(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KvG {
		public KvG(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic @do(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KvM {
		public KvM(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KvO {
		public KvO(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class KvS {
		public KvS(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class ChargeOperationBase {
		public ChargeOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kvb {
		public Kvb(params object[] args) { }
	}
	internal partial class Kvc {
		public Kvc(params object[] args) { }
	}
	internal partial class VendorOperationBase {
		public VendorOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class SalesReceiptOperationBase {
		public SalesReceiptOperationBase(params object[] args) { }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KS(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class TimeTrackingOperationBase {
		public TimeTrackingOperationBase(params object[] args) { }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic KK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic WD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic WO(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic WU(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Kvw {
		public Kvw(params object[] args) { }
	}
	internal partial class CheckComponent : Khe {
		public CheckComponent(params object[] args) { }
	}
	internal partial class Me {
		public Me(params object[] args) { }
	}
	internal partial class CacheProviderAccess : EvdeFen.Sql.ProxyIDataAccess {
	}
	internal partial class Ru {
		public Ru(params object[] args) { }
		public static dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XDD {
		public XDD(params object[] args) { }
		public dynamic Em(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hE(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XDf {
		public XDf(params object[] args) { }
	}
	internal partial class KeywordBase {
		public KeywordBase(params object[] args) { }
	}
	internal partial class XMG {
		public XMG(params object[] args) { }
		public static dynamic Iu(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XMR {
		public XMR(params object[] args) { }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XPA {
		public XPA(params object[] args) { }
	}
	internal partial class XPS {
		public XPS(params object[] args) { }
		public static dynamic A;
		public static dynamic B;
		public static dynamic C;
		public static dynamic E;
		protected internal virtual string EE(XQh context) { return default; }
		public virtual void EV(XQh context) { }
		protected internal virtual void Eh(XQh context) { }
		public virtual void Eo(XQh context) { }
		public static dynamic I;
		public dynamic K;
		public dynamic L;
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic R;
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic V;
		public dynamic X;
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a;
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic bub;
		public static dynamic buc;
		public static dynamic bud;
		public static dynamic bue;
		public dynamic bug;
		public dynamic buh;
		public dynamic bui;
		public dynamic buj;
		public dynamic bul;
		public dynamic bum;
		public dynamic bun;
		public dynamic bus;
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic d;
		public static dynamic g;
		public static dynamic h;
		protected internal virtual bool hw() { return default; }
		public static dynamic j;
		public static dynamic l;
		public static dynamic m;
		public static dynamic n;
		public static dynamic o;
		public static dynamic p;
		public virtual void pR(XQh context,Xlj dr) { }
		public static dynamic q;
		public dynamic qq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual void qw(XQh context,ScriptException warning) { }
		public static dynamic s;
		public static dynamic t;
		public static dynamic u;
		public static dynamic w;
		public static dynamic x;
		public dynamic y;
	}
	internal partial class XQc : KeyValueMap<string, object> {
		public XQc(params object[] args) { }
	}
	internal partial class XQf {
		public XQf(params object[] args) { }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XQh {
		public XQh(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic NC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic NW(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic cbl;
		public dynamic cbq;
		public dynamic cbt;
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic j;
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XQi {
		public XQi(params object[] args) { }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XQl {
		public XQl(params object[] args) { }
		public static dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XeD {
		public XeD(params object[] args) { }
		public static dynamic pw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XfK {
		public XfK(params object[] args) { }
		public dynamic M;
		public dynamic S;
		public dynamic U;
		public dynamic o;
	}
	internal partial class XfM {
		public XfM(params object[] args) { }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic y;
	}
	internal partial class XfP : Xff {
		public XfP(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XfQ {
		public XfQ(params object[] args) { }
		public static dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic VM(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic VP(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic VU(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xff {
		public Xff(params object[] args) { }
		public dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xfn {
		public Xfn(params object[] args) { }
		public dynamic K;
		public static dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M;
		public dynamic c;
	}
	internal partial class Xfw {
		public Xfw(params object[] args) { }
		public static dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XhA {
		public XhA(params object[] args) { }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XhM {
		public XhM(params object[] args) { }
		public static dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XhY {
		public XhY(params object[] args) { }
		public dynamic N;
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic bzi;
		public dynamic l;
	}
	internal partial class Xhb {
		public Xhb(params object[] args) { }
		public static dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xlc {
		public Xlc(params object[] args) { }
		public static dynamic P;
		public dynamic R;
		public static dynamic cae;
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic n;
		public dynamic y;
	}
	internal partial class Xlh {
		public Xlh(params object[] args) { }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xli {
		public Xli(params object[] args) { }
		public dynamic w(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xlj {
		public Xlj(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hm(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic qK(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wA(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wl(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wp(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic wu(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XtA {
		public XtA(params object[] args) { }
		public static dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XtP {
		public XtP(params object[] args) { }
		public dynamic cem;
		public dynamic t;
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XtS : ItemList<object> {
		public XtS(params object[] args) { }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xtl {
		public Xtl(params object[] args) { }
		public static dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class Xtw<T0> : ItemList<T0> {
		public Xtw(params object[] args) { }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class BillPaymentOperationBase {
		public BillPaymentOperationBase(params object[] args) { }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XzD {
		public XzD(params object[] args) { }
		public dynamic Kb(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public static dynamic V;
		public static dynamic Wi(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic Ws(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic ckd;
		public static dynamic cki;
		public static dynamic ckk;
		public static dynamic d;
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic j;
		public static dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal interface XzK {
	}
	internal partial class CreditCardCreditOperationBase {
		public CreditCardCreditOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class XzP {
		public XzP(params object[] args) { }
		public dynamic Rj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rq(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Rw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class CreditCardChargeOperationBase {
		public CreditCardChargeOperationBase(params object[] args) { }
		public dynamic D(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class CheckOperationBase {
		public CheckOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic Wf(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class CreditMemoOperationBase {
		public CreditMemoOperationBase(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal interface Xzf {
	}
	internal partial class AccountOperationBase {
		public AccountOperationBase(params object[] args) { }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Ku(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic Wh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic X(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class BillOperationBase {
		public BillOperationBase(params object[] args) { }
		public dynamic Kh(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		protected internal virtual int Rt() { return default; }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Z(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal interface IQbOperation {
		void pz(OperationItem request);
		string uB();
	}
	internal partial class bug {
		public bug(params object[] args) { }
	}
	internal partial class bui {
		public bui(params object[] args) { }
	}
	internal partial class buj {
		public buj(params object[] args) { }
	}
	internal partial class bup {
		public bup(params object[] args) { }
		public static dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class StatusStoreConnection : lt {
		public dynamic Cy(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class dap {
		public dap(params object[] args) { }
	}
	internal partial class daq {
		public daq(params object[] args) { }
	}
	internal partial class lA {
		public lA(params object[] args) { }
		public dynamic CC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class lt {
	}
	internal partial class nGu {
		public nGu(params object[] args) { }
		public dynamic EA(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Fn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Fs(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lB(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic oz(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nKS {
		public nKS(params object[] args) { }
		public dynamic Sc(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nMi {
		public nMi(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nPA {
		public nPA(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic b(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic mw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nPD {
		public nPD(params object[] args) { }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nRM {
		public nRM(params object[] args) { }
		public dynamic CV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kn(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Ks(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hC(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hp(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nRR {
		public nRR(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nRb {
		public nRb(params object[] args) { }
	}
	internal partial class nRc {
		public nRc(params object[] args) { }
		public dynamic Co(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kd(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Kx(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hj(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic hu(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nSO {
		public nSO(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic P(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nSb {
		public nSb(params object[] args) { }
		public static dynamic YX(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic Yp(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic i(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic lD(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic lQ(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic la(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic le(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic vB(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nSz {
		public nSz(params object[] args) { }
		public static dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nXA : ItemList<object> {
		public nXA(params object[] args) { }
		public new int Count { get { return Size(); } }
		public dynamic H(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Q(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic U(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nYb {
		public nYb(params object[] args) { }
		public dynamic Ft(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Fw(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lx(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic od(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ox(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nYf {
		public nYf(params object[] args) { }
		public dynamic J(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic M(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic O(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic W(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Y(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic f(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic r(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nYz {
		public nYz(params object[] args) { }
		public dynamic FV(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic Fo(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic ld(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic og(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic om(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nt {
		public nt(params object[] args) { }
		public static dynamic h(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic lI(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class nui {
		public nui(params object[] args) { }
		public dynamic G(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic L(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic s;
	}
	internal partial class nvu {
		public nvu(params object[] args) { }
		public static dynamic N(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class tj {
		public tj(params object[] args) { }
	}
	internal interface v {
	}
	internal partial class RecordList<T0> : ItemList<T0> {
	}
	internal interface vKt {
	}
	internal partial class vRt {
		public vRt(params object[] args) { }
	}
	internal partial class vfQ {
		public vfQ(params object[] args) { }
		public static dynamic c;
	}
	internal partial class vfc : RowsResultSet {
		public vfc(params object[] args) : base(null) { }
	}
	internal partial class vvD : Me {
		public vvD(params object[] args) { }
	}
	internal partial class vvP {
		public vvP(params object[] args) { }
		public static dynamic S(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public static dynamic c(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic k(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class vvf : Me {
		public vvf(params object[] args) { }
	}
	internal partial class vzS<T0,T1> : KeyValueMap<T0,T1> {
		public vzS(params object[] args) { }
		public dynamic T(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic a(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic e(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
		public dynamic v(params object[] args) { throw global::rqo220f.ComponentLibrary.Missing(); }
	}
	internal partial class zn {
		public zn(params object[] args) { }
	}
}

namespace rqo220f {
	/// <summary>The refusal of the embedded QuickBooks component library's members, which is not here.</summary>
	internal static class ComponentLibrary {
		public static Exception Missing() {
			return new NotSupportedException("The QuickBooks component library that this operation needs is not part of this build.");
		}
	}
}
