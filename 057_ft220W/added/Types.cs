// The part's own types that no file of the part holds, with the members its files call, written from their
// callers (each member's types from how it is called); a member not written out in the other files of added/
// refuses with NotSupportedException naming its class and member.
using System;
using System.Collections.Generic;
namespace ft220W {
	internal partial class Bc {
		public static global::ft220W.Bc Base64;
		public static global::ft220W.Bc Plain;
	}
	internal partial class BE {
		public string Y;
	}
	internal partial class Cell {
	}
	internal partial class CJ {
		public static global::ft220W.pm R(global::EvdeFen.Sql.ColumnInfo p0, global::EvdeFen.Sql.ColumnInfo p1) { throw new global::System.NotSupportedException("CJ.R is not part of this build."); }
	}
	internal partial class CN : global::ft220W.TpN {
		public virtual global::EvdeFen.Sql.IDataStatement CreateStatement(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("CN.CreateStatement is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet ExecuteQuery(global::EvdeFen.Sql.IDataStatement p0, object p1, int p2) { throw new global::System.NotSupportedException("CN.ExecuteQuery is not part of this build."); }
	}
	internal partial class Cv {
		public static void E(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1, global::EvdeFen.Sql.SqlTable p2) { throw new global::System.NotSupportedException("Cv.E is not part of this build."); }
		public static void e(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1, global::EvdeFen.Sql.ColumnInfo[] p2, object p3, object p4, global::ft220W.TCB p5) { throw new global::System.NotSupportedException("Cv.e is not part of this build."); }
		public static dynamic j(global::EvdeFen.Sql.ColumnInfo[] p0, int[] p1) { throw new global::System.NotSupportedException("Cv.j is not part of this build."); }
		public static dynamic O(int p0) { throw new global::System.NotSupportedException("Cv.O is not part of this build."); }
		public static int Q(global::EvdeFen.Sql.ColumnInfo[] p0, object p1, object p2) { throw new global::System.NotSupportedException("Cv.Q is not part of this build."); }
		public static bool R(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1) { throw new global::System.NotSupportedException("Cv.R is not part of this build."); }
		public static void s(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1) { throw new global::System.NotSupportedException("Cv.s is not part of this build."); }
		public static void u(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1, global::EvdeFen.Sql.SqlTable p2) { throw new global::System.NotSupportedException("Cv.u is not part of this build."); }
		public static void v(global::ft220W.Yd p0, global::EvdeFen.Sql.SqlTable p1) { throw new global::System.NotSupportedException("Cv.v is not part of this build."); }
	}
	internal partial class dEB {
		public dEB() { }
		public dEB(object p0) { }
		public virtual void D(object p0) { throw new global::System.NotSupportedException("dEB.D is not part of this build."); }
		public virtual int F(string p0) { throw new global::System.NotSupportedException("dEB.F is not part of this build."); }
		public virtual dynamic G(int p0) { throw new global::System.NotSupportedException("dEB.G is not part of this build."); }
		public virtual dynamic i() { throw new global::System.NotSupportedException("dEB.i is not part of this build."); }
		public virtual void i(int p0, int p1, string p2) { throw new global::System.NotSupportedException("dEB.i is not part of this build."); }
		public virtual global::ft220W.dEB lT(object p0) { throw new global::System.NotSupportedException("dEB.lT is not part of this build."); }
		public virtual void Yq(int p0, string p1) { throw new global::System.NotSupportedException("dEB.Yq is not part of this build."); }
	}
	internal partial class dEC {
		public dEC() { }
		public dEC(global::ft220W.dQE p0) { }
		public virtual void eJ() { throw new global::System.NotSupportedException("dEC.eJ is not part of this build."); }
		public virtual int R(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("dEC.R is not part of this build."); }
	}
	internal partial class dEm {
		public static bool D(global::ft220W.ENI p0) { throw new global::System.NotSupportedException("dEm.D is not part of this build."); }
		public static string E(global::ft220W.doo p0, global::ft220W.ENQ p1, bool p2) { throw new global::System.NotSupportedException("dEm.E is not part of this build."); }
		public static void O(global::ft220W.doo p0, global::ft220W.ENQ p1, bool p2, int p3) { throw new global::System.NotSupportedException("dEm.O is not part of this build."); }
		public static void P(global::ft220W.doo p0, global::ft220W.ENQ p1, bool p2) { throw new global::System.NotSupportedException("dEm.P is not part of this build."); }
		public static void R(global::ft220W.ENI p0) { throw new global::System.NotSupportedException("dEm.R is not part of this build."); }
	}
	internal partial class dEo<K, V> {
		public dEo() { }
		public dEo(object p0) { }
		public virtual V bT(K p0) { throw new global::System.NotSupportedException("dEo.bT is not part of this build."); }
		public virtual bool ContainsKey(K p0) { throw new global::System.NotSupportedException("dEo.ContainsKey is not part of this build."); }
		public K[] Keys;
		public virtual void UN(K p0, V p1) { throw new global::System.NotSupportedException("dEo.UN is not part of this build."); }
	}
	internal partial class dEU {
		public static string[] E(string p0, string p1) { throw new global::System.NotSupportedException("dEU.E is not part of this build."); }
		public static string i(global::ft220W.dEB p0, int p1, object p2) { throw new global::System.NotSupportedException("dEU.i is not part of this build."); }
		public static string L(string p0, int p1, object p2) { throw new global::System.NotSupportedException("dEU.L is not part of this build."); }
		public static bool R(object p0, string p1) { throw new global::System.NotSupportedException("dEU.R is not part of this build."); }
		public static string s(object p0, object p1) { throw new global::System.NotSupportedException("dEU.s is not part of this build."); }
		public static string W(global::ft220W.dEB p0, int p1) { throw new global::System.NotSupportedException("dEU.W is not part of this build."); }
	}
	internal partial class doo {
		public virtual object B() { throw new global::System.NotSupportedException("doo.B is not part of this build."); }
		public virtual void G(string p0) { throw new global::System.NotSupportedException("doo.G is not part of this build."); }
		public virtual object gB() { throw new global::System.NotSupportedException("doo.gB is not part of this build."); }
		public virtual object gz() { throw new global::System.NotSupportedException("doo.gz is not part of this build."); }
		public virtual object i() { throw new global::System.NotSupportedException("doo.i is not part of this build."); }
		public virtual void JA(string p0) { throw new global::System.NotSupportedException("doo.JA is not part of this build."); }
		public virtual void JB(string p0) { throw new global::System.NotSupportedException("doo.JB is not part of this build."); }
		public virtual void L(object p0) { throw new global::System.NotSupportedException("doo.L is not part of this build."); }
		public virtual object n() { throw new global::System.NotSupportedException("doo.n is not part of this build."); }
		public virtual void PF(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("doo.PF is not part of this build."); }
		public virtual void PU(string p0) { throw new global::System.NotSupportedException("doo.PU is not part of this build."); }
		public virtual object pv() { throw new global::System.NotSupportedException("doo.pv is not part of this build."); }
		public virtual object py() { throw new global::System.NotSupportedException("doo.py is not part of this build."); }
		public virtual void PY(object p0) { throw new global::System.NotSupportedException("doo.PY is not part of this build."); }
		public virtual object SH() { throw new global::System.NotSupportedException("doo.SH is not part of this build."); }
		public virtual dynamic SQ() { throw new global::System.NotSupportedException("doo.SQ is not part of this build."); }
		public virtual string Sz() { throw new global::System.NotSupportedException("doo.Sz is not part of this build."); }
		public virtual void UA(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("doo.UA is not part of this build."); }
		public virtual void UB(string p0) { throw new global::System.NotSupportedException("doo.UB is not part of this build."); }
		public virtual void UF(string p0) { throw new global::System.NotSupportedException("doo.UF is not part of this build."); }
		public virtual void UP(string p0) { throw new global::System.NotSupportedException("doo.UP is not part of this build."); }
		public virtual dynamic vg() { throw new global::System.NotSupportedException("doo.vg is not part of this build."); }
		public virtual string vK() { throw new global::System.NotSupportedException("doo.vK is not part of this build."); }
		public virtual global::ft220W.dQh vn() { throw new global::System.NotSupportedException("doo.vn is not part of this build."); }
		public virtual dynamic vp() { throw new global::System.NotSupportedException("doo.vp is not part of this build."); }
		public virtual dynamic vr() { throw new global::System.NotSupportedException("doo.vr is not part of this build."); }
		public virtual object vS() { throw new global::System.NotSupportedException("doo.vS is not part of this build."); }
		public static global::ft220W.doo UO(global::ft220W.ENI p0) { throw new global::System.NotSupportedException("doo.UO is not part of this build."); }
		public static global::ft220W.doo Ut(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("doo.Ut is not part of this build."); }
	}
	internal partial class dQE {
		public dQE() { }
		public dQE(string p0) { }
		public virtual bool D() { throw new global::System.NotSupportedException("dQE.D is not part of this build."); }
		public virtual dynamic G() { throw new global::System.NotSupportedException("dQE.G is not part of this build."); }
		public virtual long H() { throw new global::System.NotSupportedException("dQE.H is not part of this build."); }
		public virtual bool m() { throw new global::System.NotSupportedException("dQE.m is not part of this build."); }
		public static dynamic k() { throw new global::System.NotSupportedException("dQE.k is not part of this build."); }
	}
	internal partial class dQk {
		public dynamic this[object key] { get { throw new global::System.NotSupportedException("dQk.this[] is not part of this build."); } set { throw new global::System.NotSupportedException("dQk.this[] is not part of this build."); } }
		public virtual int A() { throw new global::System.NotSupportedException("dQk.A is not part of this build."); }
		public virtual dynamic A(int p0) { throw new global::System.NotSupportedException("dQk.A is not part of this build."); }
		public virtual void Add(object p0) { throw new global::System.NotSupportedException("dQk.Add is not part of this build."); }
		public virtual bool Contains(string p0) { throw new global::System.NotSupportedException("dQk.Contains is not part of this build."); }
		public virtual int IndexOf(string p0) { throw new global::System.NotSupportedException("dQk.IndexOf is not part of this build."); }
	}
	internal partial class dQo : global::System.Collections.Generic.List<object> {
		public dQo() { }
		public dQo(object p0) { }
		public virtual global::ft220W.dQw A() { throw new global::System.NotSupportedException("dQo.A is not part of this build."); }
		public virtual dynamic A(object p0) { throw new global::System.NotSupportedException("dQo.A is not part of this build."); }
		public virtual void Add(object p0) { throw new global::System.NotSupportedException("dQo.Add is not part of this build."); }
		public virtual int B() { throw new global::System.NotSupportedException("dQo.B is not part of this build."); }
		public virtual void C(int p0, object p1) { throw new global::System.NotSupportedException("dQo.C is not part of this build."); }
		public virtual dynamic Clone() { throw new global::System.NotSupportedException("dQo.Clone is not part of this build."); }
		public virtual bool Contains(object p0) { throw new global::System.NotSupportedException("dQo.Contains is not part of this build."); }
		public virtual void D(object p0) { throw new global::System.NotSupportedException("dQo.D is not part of this build."); }
		public virtual void G(int p0, global::ft220W.TNC p1) { throw new global::System.NotSupportedException("dQo.G is not part of this build."); }
		public virtual void P(object p0) { throw new global::System.NotSupportedException("dQo.P is not part of this build."); }
		public virtual void Sort() { throw new global::System.NotSupportedException("dQo.Sort is not part of this build."); }
		public virtual dynamic v(int p0) { throw new global::System.NotSupportedException("dQo.v is not part of this build."); }
	}
	internal partial class Ead {
		public static global::ft220W.Ead File;
		public static global::ft220W.Ead FormData;
		public static global::ft220W.Ead JSONBatchOut;
		public static global::ft220W.Ead JSONInOut;
		public static global::ft220W.Ead JSONInOutArray;
		public static global::ft220W.Ead JSONInOutBatch;
		public static global::ft220W.Ead JSONOut;
		public static global::ft220W.Ead RawOut;
		public static global::ft220W.Ead XML;
		public static global::ft220W.Ead XMLBatchOut;
		public static global::ft220W.Ead XMLInOut;
		public static global::ft220W.Ead XMLInOutArray;
		public static global::ft220W.Ead XMLInOutBatch;
		public static global::ft220W.Ead XMLOut;
	}
	internal partial class EEN {
		public virtual dynamic dd() { throw new global::System.NotSupportedException("EEN.dd is not part of this build."); }
		public virtual int dn() { throw new global::System.NotSupportedException("EEN.dn is not part of this build."); }
		public virtual int hv(global::ft220W.EEN p0) { throw new global::System.NotSupportedException("EEN.hv is not part of this build."); }
		public virtual int P() { throw new global::System.NotSupportedException("EEN.P is not part of this build."); }
	}
	internal partial class EgC {
		public dynamic a;
		public virtual void A(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("EgC.A is not part of this build."); }
		public dynamic b;
		public dynamic cmj;
		public virtual void dT(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("EgC.dT is not part of this build."); }
		public dynamic g;
		public dynamic N;
		public string q;
		public dynamic Q;
		public dynamic T;
		public virtual dynamic Tp(object p0, string p1) { throw new global::System.NotSupportedException("EgC.Tp is not part of this build."); }
		public dynamic w;
		public dynamic Y;
	}
	internal partial class Egd : global::ft220W.ENJ {
		public Egd() { }
		public Egd(global::ft220W.ENQ p0) { }
		public virtual void C(string p0) { throw new global::System.NotSupportedException("Egd.C is not part of this build."); }
		public dynamic cmy;
		public virtual void W(object p0, string p1) { throw new global::System.NotSupportedException("Egd.W is not part of this build."); }
	}
	internal partial class EgE {
	}
	internal partial class EgI {
	}
	internal partial class Egk {
		public static void O(object p0, object p1) { throw new global::System.NotSupportedException("Egk.O is not part of this build."); }
	}
	internal partial class Ego {
	}
	internal partial class EgQ {
	}
	internal partial class EgT {
	}
	internal partial class EgU {
	}
	internal partial class Egw {
	}
	internal partial class EmJ : global::ft220W.ENJ {
		public virtual void aM(object p0) { throw new global::System.NotSupportedException("EmJ.aM is not part of this build."); }
		public global::ft220W.ENQ d;
		public virtual void R(global::System.Type p0, object p1) { throw new global::System.NotSupportedException("EmJ.R is not part of this build."); }
		public virtual void SI() { throw new global::System.NotSupportedException("EmJ.SI is not part of this build."); }
		public static dynamic BA;
	}
	internal partial class Emk {
	}
	internal partial class Emp {
	}
	internal partial class EmT {
	}
	internal partial class Emw {
		public virtual void dg(global::ft220W.ENI p0) { throw new global::System.NotSupportedException("Emw.dg is not part of this build."); }
		public virtual void dw(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("Emw.dw is not part of this build."); }
		public virtual void dX(global::ft220W.ENI p0) { throw new global::System.NotSupportedException("Emw.dX is not part of this build."); }
		public virtual void dY(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("Emw.dY is not part of this build."); }
		public virtual bool MK() { throw new global::System.NotSupportedException("Emw.MK is not part of this build."); }
		public virtual bool MV() { throw new global::System.NotSupportedException("Emw.MV is not part of this build."); }
		public virtual bool MZ() { throw new global::System.NotSupportedException("Emw.MZ is not part of this build."); }
	}
	internal partial class ENa {
	}
	internal partial class ENB {
		public virtual global::ft220W.ENI hl(string p0) { throw new global::System.NotSupportedException("ENB.hl is not part of this build."); }
	}
	internal partial class ENC : global::ft220W.omd {
	}
	internal partial class ENd {
		public virtual dynamic aZ(global::ft220W.TNX p0) { throw new global::System.NotSupportedException("ENd.aZ is not part of this build."); }
		public virtual dynamic dp() { throw new global::System.NotSupportedException("ENd.dp is not part of this build."); }
		public virtual string Tw(global::ft220W.TNX p0, object p1) { throw new global::System.NotSupportedException("ENd.Tw is not part of this build."); }
	}
	internal partial class ENF {
		public virtual string Td(global::ft220W.TNX p0, string[] p1) { throw new global::System.NotSupportedException("ENF.Td is not part of this build."); }
	}
	internal partial class ENg {
	}
	internal partial class ENh {
		public virtual void hd(object p0) { throw new global::System.NotSupportedException("ENh.hd is not part of this build."); }
		public virtual void hp(int p0) { throw new global::System.NotSupportedException("ENh.hp is not part of this build."); }
		public virtual void hq(int p0) { throw new global::System.NotSupportedException("ENh.hq is not part of this build."); }
		public virtual void hS(object p0) { throw new global::System.NotSupportedException("ENh.hS is not part of this build."); }
		public virtual global::ft220W.ENI Mb() { throw new global::System.NotSupportedException("ENh.Mb is not part of this build."); }
		public virtual void Mc() { throw new global::System.NotSupportedException("ENh.Mc is not part of this build."); }
		public virtual bool MU() { throw new global::System.NotSupportedException("ENh.MU is not part of this build."); }
	}
	internal partial class ENI {
		public virtual void be(string p0, object p1, int p2) { throw new global::System.NotSupportedException("ENI.be is not part of this build."); }
		public virtual dynamic de() { throw new global::System.NotSupportedException("ENI.de is not part of this build."); }
		public virtual dynamic dK() { throw new global::System.NotSupportedException("ENI.dK is not part of this build."); }
		public virtual bool dV() { throw new global::System.NotSupportedException("ENI.dV is not part of this build."); }
		public virtual dynamic dZ() { throw new global::System.NotSupportedException("ENI.dZ is not part of this build."); }
		public virtual void hf(object p0) { throw new global::System.NotSupportedException("ENI.hf is not part of this build."); }
		public virtual void hg(bool d = false, bool bGetAutoUpdate = false) { throw new global::System.NotSupportedException("ENI.hg is not part of this build."); }
		public virtual void hJ(object p0) { throw new global::System.NotSupportedException("ENI.hJ is not part of this build."); }
		public virtual dynamic hr(object p0) { throw new global::System.NotSupportedException("ENI.hr is not part of this build."); }
		public virtual int hT(string p0) { throw new global::System.NotSupportedException("ENI.hT is not part of this build."); }
		public virtual string[] hw(string p0) { throw new global::System.NotSupportedException("ENI.hw is not part of this build."); }
		public virtual void hX(object p0) { throw new global::System.NotSupportedException("ENI.hX is not part of this build."); }
		public virtual void hY(object p0) { throw new global::System.NotSupportedException("ENI.hY is not part of this build."); }
		public virtual void Tf(object p0, object p1) { throw new global::System.NotSupportedException("ENI.Tf is not part of this build."); }
		public virtual string TJ(string p0, int p1) { throw new global::System.NotSupportedException("ENI.TJ is not part of this build."); }
	}
	internal interface ENJ {
	}
	internal partial class ENk {
		public static bool Q(string p0) { throw new global::System.NotSupportedException("ENk.Q is not part of this build."); }
	}
	internal partial class ENl {
		public virtual global::System.Type hZ(dynamic p0) { throw new global::System.NotSupportedException("ENl.hZ is not part of this build."); }
	}
	internal partial class ENm {
	}
	internal partial class ENN {
	}
	internal partial class ENp {
		public virtual global::System.Collections.ArrayList hK(string p0) { throw new global::System.NotSupportedException("ENp.hK is not part of this build."); }
		public virtual string Mf() { throw new global::System.NotSupportedException("ENp.Mf is not part of this build."); }
		public virtual string[] MJ() { throw new global::System.NotSupportedException("ENp.MJ is not part of this build."); }
		public virtual void Tq(string p0, object p1) { throw new global::System.NotSupportedException("ENp.Tq is not part of this build."); }
	}
	internal partial class ENQ {
		public virtual dynamic aK(string p0) { throw new global::System.NotSupportedException("ENQ.aK is not part of this build."); }
		public virtual string ao(object p0) { throw new global::System.NotSupportedException("ENQ.ao is not part of this build."); }
		public virtual string aq(string p0) { throw new global::System.NotSupportedException("ENQ.aq is not part of this build."); }
		public virtual int aS(string p0) { throw new global::System.NotSupportedException("ENQ.aS is not part of this build."); }
		public virtual dynamic aV(string p0) { throw new global::System.NotSupportedException("ENQ.aV is not part of this build."); }
		public virtual global::ft220W.ENI[] bp(object p0, global::ft220W.ENI p1, object p2) { throw new global::System.NotSupportedException("ENQ.bp is not part of this build."); }
		public virtual void bS(global::ft220W.ENJ p0, object p1, object p2) { throw new global::System.NotSupportedException("ENQ.bS is not part of this build."); }
		public virtual global::ft220W.ENI dd() { throw new global::System.NotSupportedException("ENQ.dd is not part of this build."); }
		public virtual dynamic dh() { throw new global::System.NotSupportedException("ENQ.dh is not part of this build."); }
		public virtual dynamic dM() { throw new global::System.NotSupportedException("ENQ.dM is not part of this build."); }
		public virtual void dq() { throw new global::System.NotSupportedException("ENQ.dq is not part of this build."); }
		public virtual global::ft220W.ENI dS() { throw new global::System.NotSupportedException("ENQ.dS is not part of this build."); }
		public virtual string rZ(string p0, int p1) { throw new global::System.NotSupportedException("ENQ.rZ is not part of this build."); }
		public virtual global::ft220W.ENI[] Tc(global::ft220W.ENJ p0, global::ft220W.ENI p1) { throw new global::System.NotSupportedException("ENQ.Tc is not part of this build."); }
		public virtual void TI(string p0, object p1) { throw new global::System.NotSupportedException("ENQ.TI is not part of this build."); }
		public virtual void TN(object p0, global::ft220W.ENI p1) { throw new global::System.NotSupportedException("ENQ.TN is not part of this build."); }
		public virtual void Tr(string p0, object p1) { throw new global::System.NotSupportedException("ENQ.Tr is not part of this build."); }
		public virtual global::ft220W.ENh TT(global::ft220W.ENJ p0, dynamic p1) { throw new global::System.NotSupportedException("ENQ.TT is not part of this build."); }
		public virtual void TU(object p0, object p1) { throw new global::System.NotSupportedException("ENQ.TU is not part of this build."); }
		public virtual void Ue(global::ft220W.ENJ p0, object p1, global::ft220W.EaF p2, object p3) { throw new global::System.NotSupportedException("ENQ.Ue is not part of this build."); }
	}
	internal partial class ENR {
		public virtual dynamic bl(string p0, string p1, bool p2) { throw new global::System.NotSupportedException("ENR.bl is not part of this build."); }
		public virtual dynamic bo(string p0, string p1, bool p2) { throw new global::System.NotSupportedException("ENR.bo is not part of this build."); }
		public virtual long hb(string p0) { throw new global::System.NotSupportedException("ENR.hb is not part of this build."); }
		public virtual string hN(string p0) { throw new global::System.NotSupportedException("ENR.hN is not part of this build."); }
	}
	internal partial class ENs {
	}
	internal partial class ENw {
		public virtual string TY(string[] p0, string[] p1) { throw new global::System.NotSupportedException("ENw.TY is not part of this build."); }
	}
	internal partial class ENz {
	}
	internal partial class Eoa {
		public virtual dynamic gI() { throw new global::System.NotSupportedException("Eoa.gI is not part of this build."); }
		public virtual global::ft220W.EoN YK() { throw new global::System.NotSupportedException("Eoa.YK is not part of this build."); }
	}
	internal partial class EoB {
	}
	internal interface EoC {
		EEN Yf();
		EEN Yh();
	}
	internal interface EoF {
	}
	internal interface Eog {
	}
	internal interface Eoh {
	}
	internal interface EoI {
	}
	internal interface EoJ {
	}
	internal partial class Eok {
		public virtual dynamic Ya() { throw new global::System.NotSupportedException("Eok.Ya is not part of this build."); }
		public virtual dynamic Yf() { throw new global::System.NotSupportedException("Eok.Yf is not part of this build."); }
	}
	internal partial class Eol : global::ft220W.EoB {
		public virtual global::ft220W.EEN D() { throw new global::System.NotSupportedException("Eol.D is not part of this build."); }
		public virtual global::ft220W.EEN i() { throw new global::System.NotSupportedException("Eol.i is not part of this build."); }
	}
	internal partial class Eom {
		public virtual global::ft220W.EoN YK() { throw new global::System.NotSupportedException("Eom.YK is not part of this build."); }
		public virtual dynamic YZ() { throw new global::System.NotSupportedException("Eom.YZ is not part of this build."); }
	}
	internal partial class EoN {
		public virtual dynamic Ye() { throw new global::System.NotSupportedException("EoN.Ye is not part of this build."); }
		public virtual dynamic Yl() { throw new global::System.NotSupportedException("EoN.Yl is not part of this build."); }
		public virtual dynamic YV() { throw new global::System.NotSupportedException("EoN.YV is not part of this build."); }
	}
	internal partial class Eop {
		public virtual dynamic Yd() { throw new global::System.NotSupportedException("Eop.Yd is not part of this build."); }
		public virtual dynamic Yf() { throw new global::System.NotSupportedException("Eop.Yf is not part of this build."); }
		public virtual dynamic Yh() { throw new global::System.NotSupportedException("Eop.Yh is not part of this build."); }
		public virtual dynamic YM() { throw new global::System.NotSupportedException("Eop.YM is not part of this build."); }
		public virtual dynamic Yo() { throw new global::System.NotSupportedException("Eop.Yo is not part of this build."); }
		public virtual dynamic Yp() { throw new global::System.NotSupportedException("Eop.Yp is not part of this build."); }
		public virtual dynamic Yq() { throw new global::System.NotSupportedException("Eop.Yq is not part of this build."); }
		public virtual dynamic YS() { throw new global::System.NotSupportedException("Eop.YS is not part of this build."); }
	}
	internal partial class KeyFactory {
		public KeyFactory() { }
		public KeyFactory(object p0) { }
		public virtual global::ft220W.Eoh wg(global::ft220W.EoB p0) { throw new global::System.NotSupportedException("KeyFactory.wg is not part of this build."); }
		public virtual global::ft220W.EoF wY(global::ft220W.EoB p0) { throw new global::System.NotSupportedException("KeyFactory.wY is not part of this build."); }
	}
	internal partial class EoX : global::ft220W.EoB {
		public virtual global::ft220W.EEN B() { throw new global::System.NotSupportedException("EoX.B is not part of this build."); }
		public virtual global::ft220W.EEN D() { throw new global::System.NotSupportedException("EoX.D is not part of this build."); }
		public virtual global::ft220W.EEN E() { throw new global::System.NotSupportedException("EoX.E is not part of this build."); }
		public virtual global::ft220W.EEN F() { throw new global::System.NotSupportedException("EoX.F is not part of this build."); }
		public virtual global::ft220W.EEN j() { throw new global::System.NotSupportedException("EoX.j is not part of this build."); }
		public virtual global::ft220W.EEN Q() { throw new global::System.NotSupportedException("EoX.Q is not part of this build."); }
		public virtual global::ft220W.EEN R() { throw new global::System.NotSupportedException("EoX.R is not part of this build."); }
		public virtual global::ft220W.EEN v() { throw new global::System.NotSupportedException("EoX.v is not part of this build."); }
	}
	internal partial class EoY : global::ft220W.EoB {
		public virtual global::ft220W.EEN D() { throw new global::System.NotSupportedException("EoY.D is not part of this build."); }
		public virtual global::ft220W.EEN j() { throw new global::System.NotSupportedException("EoY.j is not part of this build."); }
	}
	internal interface Esa {
		void aM(global::ft220W.ENI p0);
	}
	internal interface Esd {
	}
	internal partial class EsF {
		public virtual void O(string p0) { throw new global::System.NotSupportedException("EsF.O is not part of this build."); }
	}
	internal interface Esg {
	}
	internal partial class EsJ {
		public EsJ() { }
		public EsJ(global::ft220W.JsonStream p0) { }
		public virtual void B(char[] p0, int p1, int p2) { throw new global::System.NotSupportedException("EsJ.B is not part of this build."); }
		public virtual void H(bool d) { throw new global::System.NotSupportedException("EsJ.H is not part of this build."); }
		public virtual void k() { throw new global::System.NotSupportedException("EsJ.k is not part of this build."); }
		public virtual int L() { throw new global::System.NotSupportedException("EsJ.L is not part of this build."); }
		public virtual void P(string p0) { throw new global::System.NotSupportedException("EsJ.P is not part of this build."); }
		public virtual int t() { throw new global::System.NotSupportedException("EsJ.t is not part of this build."); }
		public virtual int t(int p0) { throw new global::System.NotSupportedException("EsJ.t is not part of this build."); }
		public virtual dynamic W(object p0) { throw new global::System.NotSupportedException("EsJ.W is not part of this build."); }
	}
	internal partial class Esm {
		public Esm() { }
		public Esm(global::ft220W.Esg p0) { }
		public virtual void A(char[] p0, int p1, int p2) { throw new global::System.NotSupportedException("Esm.A is not part of this build."); }
		public virtual int D() { throw new global::System.NotSupportedException("Esm.D is not part of this build."); }
		public virtual void E(bool p0) { throw new global::System.NotSupportedException("Esm.E is not part of this build."); }
		public virtual void EF(string p0) { throw new global::System.NotSupportedException("Esm.EF is not part of this build."); }
		public virtual void ER(string p0) { throw new global::System.NotSupportedException("Esm.ER is not part of this build."); }
		public virtual void il() { throw new global::System.NotSupportedException("Esm.il is not part of this build."); }
		public virtual dynamic L(int p0) { throw new global::System.NotSupportedException("Esm.L is not part of this build."); }
		public virtual string Q(int p0) { throw new global::System.NotSupportedException("Esm.Q is not part of this build."); }
		public virtual void x(bool p0) { throw new global::System.NotSupportedException("Esm.x is not part of this build."); }
	}
	internal partial class EsR {
		public EsR() { }
		public EsR(object p0, global::ft220W.TEQ p1) { }
		public virtual void MM(int p0) { throw new global::System.NotSupportedException("EsR.MM is not part of this build."); }
		public virtual void MZ(string p0) { throw new global::System.NotSupportedException("EsR.MZ is not part of this build."); }
		public virtual void NO(string p0) { throw new global::System.NotSupportedException("EsR.NO is not part of this build."); }
		public virtual object z() { throw new global::System.NotSupportedException("EsR.z is not part of this build."); }
	}
	internal interface Esv {
	}
	internal partial class ETI {
	}
	internal partial class ETz {
		public virtual void D(object p0, int p1) { throw new global::System.NotSupportedException("ETz.D is not part of this build."); }
		public virtual byte[] ec() { throw new global::System.NotSupportedException("ETz.ec is not part of this build."); }
		public virtual void ed() { throw new global::System.NotSupportedException("ETz.ed is not part of this build."); }
		public virtual void eI() { throw new global::System.NotSupportedException("ETz.eI is not part of this build."); }
		public virtual void k(int p0) { throw new global::System.NotSupportedException("ETz.k is not part of this build."); }
		public virtual void pp(string p0) { throw new global::System.NotSupportedException("ETz.pp is not part of this build."); }
	}
	internal interface EXY {
	}
	internal partial class EYo {
		public static byte[] D(byte[] p0) { throw new global::System.NotSupportedException("EYo.D is not part of this build."); }
	}
	internal interface EzB {
	}
	internal interface EzF {
	}
	internal partial class EzI {
	}
	internal partial class EzU {
	}
	internal partial class gg {
		public gg() { }
		public gg(byte[] p0, int p1, int p2, global::System.Security.Cryptography.CipherMode p3, global::System.Security.Cryptography.PaddingMode p4, int p5) { }
		public bool amz;
		public bool ana;
		public dynamic anf;
		public dynamic gB;
		protected virtual void XV() { throw new global::System.NotSupportedException("gg.XV is not part of this build."); }
	}
	internal partial class gm {
		public gm() { }
		public gm(byte[] p0, int p1, int p2, global::System.Security.Cryptography.CipherMode p3, global::System.Security.Cryptography.PaddingMode p4, int p5) { }
		public bool amz;
		public bool ana;
		public dynamic anf;
		public global::System.Security.Cryptography.CipherMode anh;
		public dynamic gB;
		protected virtual void XK() { throw new global::System.NotSupportedException("gm.XK is not part of this build."); }
	}
	internal partial class Ia : global::System.Exception {
		public virtual int A() { throw new global::System.NotSupportedException("Ia.A is not part of this build."); }
		public virtual string G() { throw new global::System.NotSupportedException("Ia.G is not part of this build."); }
	}
	internal partial class k {
		public static int a(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.a is not part of this build."); }
		public static int B(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.B is not part of this build."); }
		public static int c(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.c is not part of this build."); }
		public static int h(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.h is not part of this build."); }
		public static double Q(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.Q is not part of this build."); }
		public static long S(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.S is not part of this build."); }
		public static int w(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.w is not part of this build."); }
		public static float X(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.X is not part of this build."); }
		public static int Y(byte[] p0, int p1) { throw new global::System.NotSupportedException("k.Y is not part of this build."); }
	}
	internal partial class kz {
		public virtual void L(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.ColumnInfo[] p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("kz.L is not part of this build."); }
		public virtual void W(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.ColumnInfo[] p1, global::EvdeFen.Sql.ColumnInfo[] p2, global::ft220W.TCB p3) { throw new global::System.NotSupportedException("kz.W is not part of this build."); }
	}
	internal partial class oaJ {
	}
	internal partial class oaU {
		public string a;
		public int L;
		public string O;
	}
	internal partial class oBa {
		public virtual void G(string p0, global::ft220W.dEB p1, bool p2) { throw new global::System.NotSupportedException("oBa.G is not part of this build."); }
	}
	internal partial class oBC {
		public virtual void Mr(global::ft220W.dEB p0) { throw new global::System.NotSupportedException("oBC.Mr is not part of this build."); }
		public virtual void Tl(global::ft220W.dEB p0, string p1) { throw new global::System.NotSupportedException("oBC.Tl is not part of this build."); }
	}
	internal partial class oBg {
		public oBg() { }
		public oBg(global::ft220W.ENQ p0) { }
		public virtual int B() { throw new global::System.NotSupportedException("oBg.B is not part of this build."); }
		public virtual void B(string p0) { throw new global::System.NotSupportedException("oBg.B is not part of this build."); }
		public virtual void C(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("oBg.C is not part of this build."); }
		public virtual void E(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("oBg.E is not part of this build."); }
		public virtual void F(bool p0) { throw new global::System.NotSupportedException("oBg.F is not part of this build."); }
		public virtual void G(global::ft220W.dQC<string> p0) { throw new global::System.NotSupportedException("oBg.G is not part of this build."); }
		public virtual void H(object p0) { throw new global::System.NotSupportedException("oBg.H is not part of this build."); }
		public virtual void k(global::ft220W.oBp p0) { throw new global::System.NotSupportedException("oBg.k is not part of this build."); }
		public virtual void O(global::ft220W.oBJ p0) { throw new global::System.NotSupportedException("oBg.O is not part of this build."); }
		public virtual void R(global::ft220W.dQh p0, global::ft220W.dQC<string> p1, bool p2) { throw new global::System.NotSupportedException("oBg.R is not part of this build."); }
		public virtual void u(string p0) { throw new global::System.NotSupportedException("oBg.u is not part of this build."); }
		public virtual void wF(bool p0) { throw new global::System.NotSupportedException("oBg.wF is not part of this build."); }
		public virtual void wL(bool p0) { throw new global::System.NotSupportedException("oBg.wL is not part of this build."); }
		public virtual void x() { throw new global::System.NotSupportedException("oBg.x is not part of this build."); }
		public virtual void x(global::ft220W.dQh p0, string p1, bool p2) { throw new global::System.NotSupportedException("oBg.x is not part of this build."); }
		public virtual void y(char[] p0, int p1, int p2) { throw new global::System.NotSupportedException("oBg.y is not part of this build."); }
		public static dynamic csv;
	}
	internal partial class oBI {
		public object crf;
		public virtual void D(string p0) { throw new global::System.NotSupportedException("oBI.D is not part of this build."); }
		public virtual void eI(string p0) { throw new global::System.NotSupportedException("oBI.eI is not part of this build."); }
		public virtual void eT(bool p0) { throw new global::System.NotSupportedException("oBI.eT is not part of this build."); }
		public virtual string ma() { throw new global::System.NotSupportedException("oBI.ma is not part of this build."); }
		public virtual void n(string p0, string p1) { throw new global::System.NotSupportedException("oBI.n is not part of this build."); }
		public virtual void Q(object p0) { throw new global::System.NotSupportedException("oBI.Q is not part of this build."); }
		public virtual void Ql(bool p0) { throw new global::System.NotSupportedException("oBI.Ql is not part of this build."); }
		public virtual void TA(string p0) { throw new global::System.NotSupportedException("oBI.TA is not part of this build."); }
		public virtual void TD(bool p0) { throw new global::System.NotSupportedException("oBI.TD is not part of this build."); }
		public virtual void TQ(string p0) { throw new global::System.NotSupportedException("oBI.TQ is not part of this build."); }
	}
	internal partial class oBJ : global::ft220W.oBC {
		public oBJ() { }
		public oBJ(global::ft220W.ENQ p0) { }
		public virtual global::System.Exception x() { throw new global::System.NotSupportedException("oBJ.x is not part of this build."); }
	}
	internal interface oBl {
	}
	internal interface oBp {
	}
	internal partial class oBQ {
		public oBQ() { }
		public oBQ(object p0, global::ft220W.oBI p1) { }
		public virtual void F(bool p0) { throw new global::System.NotSupportedException("oBQ.F is not part of this build."); }
		public virtual void Q(object p0) { throw new global::System.NotSupportedException("oBQ.Q is not part of this build."); }
		public virtual dynamic x() { throw new global::System.NotSupportedException("oBQ.x is not part of this build."); }
	}
	internal partial class oBR {
		public virtual string O(global::ft220W.ohs p0, string p1, string p2) { throw new global::System.NotSupportedException("oBR.O is not part of this build."); }
	}
	internal partial class oBs {
		public virtual bool C() { throw new global::System.NotSupportedException("oBs.C is not part of this build."); }
		public virtual void F() { throw new global::System.NotSupportedException("oBs.F is not part of this build."); }
		public virtual void F(object p0) { throw new global::System.NotSupportedException("oBs.F is not part of this build."); }
		public virtual bool i() { throw new global::System.NotSupportedException("oBs.i is not part of this build."); }
		public virtual int L() { throw new global::System.NotSupportedException("oBs.L is not part of this build."); }
		public virtual void L(string p0) { throw new global::System.NotSupportedException("oBs.L is not part of this build."); }
		public virtual void ph() { throw new global::System.NotSupportedException("oBs.ph is not part of this build."); }
		public virtual dynamic pi() { throw new global::System.NotSupportedException("oBs.pi is not part of this build."); }
		public virtual dynamic pp() { throw new global::System.NotSupportedException("oBs.pp is not part of this build."); }
		public virtual void pr() { throw new global::System.NotSupportedException("oBs.pr is not part of this build."); }
		public virtual void u(object p0) { throw new global::System.NotSupportedException("oBs.u is not part of this build."); }
		public virtual void W(string p0, string p1) { throw new global::System.NotSupportedException("oBs.W is not part of this build."); }
	}
	internal partial class oBX {
		public virtual void a(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("oBX.a is not part of this build."); }
		public virtual void W(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("oBX.W is not part of this build."); }
	}
	internal interface oBY {
		void dd(global::ft220W.ENQ p0);
	}
	internal partial class oBz {
	}
	internal partial class oCF : global::System.Exception {
		public oCF() { }
		public oCF(global::System.Exception p0) { }
		public virtual int D() { throw new global::System.NotSupportedException("oCF.D is not part of this build."); }
	}
	internal partial class oCh {
		public virtual string Mo(global::ft220W.BE p0) { throw new global::System.NotSupportedException("oCh.Mo is not part of this build."); }
		public virtual int Mp(global::ft220W.oCh p0) { throw new global::System.NotSupportedException("oCh.Mp is not part of this build."); }
		public virtual int Mp(global::ft220W.oCo p0) { throw new global::System.NotSupportedException("oCh.Mp is not part of this build."); }
		public virtual int qb() { throw new global::System.NotSupportedException("oCh.qb is not part of this build."); }
		public virtual long qc() { throw new global::System.NotSupportedException("oCh.qc is not part of this build."); }
		public virtual int qI() { throw new global::System.NotSupportedException("oCh.qI is not part of this build."); }
		public virtual int qN() { throw new global::System.NotSupportedException("oCh.qN is not part of this build."); }
		public virtual global::System.TimeSpan qr() { throw new global::System.NotSupportedException("oCh.qr is not part of this build."); }
		public virtual int qU() { throw new global::System.NotSupportedException("oCh.qU is not part of this build."); }
		public virtual int SZ() { throw new global::System.NotSupportedException("oCh.SZ is not part of this build."); }
	}
	internal partial class oCl {
		public static bool k(string p0, string p1) { throw new global::System.NotSupportedException("oCl.k is not part of this build."); }
	}
	internal partial class oCm {
		public static dynamic A(global::System.Collections.Generic.IList<string> p0, object p1, bool p2) { throw new global::System.NotSupportedException("oCm.A is not part of this build."); }
		public static dynamic AA(string p0) { throw new global::System.NotSupportedException("oCm.AA is not part of this build."); }
		public static dynamic Af(string p0) { throw new global::System.NotSupportedException("oCm.Af is not part of this build."); }
		public static string Aj(object p0) { throw new global::System.NotSupportedException("oCm.Aj is not part of this build."); }
		public static dynamic AL(object p0) { throw new global::System.NotSupportedException("oCm.AL is not part of this build."); }
		public static dynamic Aq(bool p0) { throw new global::System.NotSupportedException("oCm.Aq is not part of this build."); }
		public static string As(string p0) { throw new global::System.NotSupportedException("oCm.As is not part of this build."); }
		public static string AU(object p0) { throw new global::System.NotSupportedException("oCm.AU is not part of this build."); }
		public static string AY(string p0) { throw new global::System.NotSupportedException("oCm.AY is not part of this build."); }
		public static string bj(object p0, object p1) { throw new global::System.NotSupportedException("oCm.bj is not part of this build."); }
		public static bool bL(string p0, bool p1) { throw new global::System.NotSupportedException("oCm.bL is not part of this build."); }
		public static global::System.Exception CU(global::ft220W.ENT p0, global::System.Type p1) { throw new global::System.NotSupportedException("oCm.CU is not part of this build."); }
		public static bool fj(string p0) { throw new global::System.NotSupportedException("oCm.fj is not part of this build."); }
		public static dynamic fR(object p0) { throw new global::System.NotSupportedException("oCm.fR is not part of this build."); }
		public static dynamic fv(object p0) { throw new global::System.NotSupportedException("oCm.fv is not part of this build."); }
		public static void H(object p0, string[] p1, string[] p2, string[] p3, string[] p4, string p5, string[] p6, string[] p7, string p8) { throw new global::System.NotSupportedException("oCm.H is not part of this build."); }
		public static global::ft220W.dQh IE(object p0, string p1) { throw new global::System.NotSupportedException("oCm.IE is not part of this build."); }
		public static bool If(string p0, string p1) { throw new global::System.NotSupportedException("oCm.If is not part of this build."); }
		public static void Iq(object p0, object p1) { throw new global::System.NotSupportedException("oCm.Iq is not part of this build."); }
		public static dynamic Ir(string p0, string p1) { throw new global::System.NotSupportedException("oCm.Ir is not part of this build."); }
		public static dynamic IS(string p0, string p1) { throw new global::System.NotSupportedException("oCm.IS is not part of this build."); }
		public static string Iw(object p0, string[] p1) { throw new global::System.NotSupportedException("oCm.Iw is not part of this build."); }
		public static string Iz(string p0, global::ft220W.dQh p1) { throw new global::System.NotSupportedException("oCm.Iz is not part of this build."); }
		public static string[] m(string p0, bool p1, char[] p2, bool p3, bool p4, bool p5) { throw new global::System.NotSupportedException("oCm.m is not part of this build."); }
		public static string qf(object p0) { throw new global::System.NotSupportedException("oCm.qf is not part of this build."); }
		public static string[] qg(object p0) { throw new global::System.NotSupportedException("oCm.qg is not part of this build."); }
		public static object qh(object p0) { throw new global::System.NotSupportedException("oCm.qh is not part of this build."); }
		public static dynamic qj(string p0) { throw new global::System.NotSupportedException("oCm.qj is not part of this build."); }
		public static string[] qk(string[] p0) { throw new global::System.NotSupportedException("oCm.qk is not part of this build."); }
		public static dynamic qM(global::System.Exception p0) { throw new global::System.NotSupportedException("oCm.qM is not part of this build."); }
		public static string qn(object p0) { throw new global::System.NotSupportedException("oCm.qn is not part of this build."); }
		public static string qU(string p0) { throw new global::System.NotSupportedException("oCm.qU is not part of this build."); }
		public static bool R(string p0) { throw new global::System.NotSupportedException("oCm.R is not part of this build."); }
		public static string R(byte[] p0, int p1, int p2, string p3) { throw new global::System.NotSupportedException("oCm.R is not part of this build."); }
		public static string[] RH(string p0, bool p1, string p2) { throw new global::System.NotSupportedException("oCm.RH is not part of this build."); }
		public static string RI(object p0, string p1, string p2) { throw new global::System.NotSupportedException("oCm.RI is not part of this build."); }
		public static void RJ(object p0, string[] p1, string[] p2) { throw new global::System.NotSupportedException("oCm.RJ is not part of this build."); }
		public static void Rl(object p0, object p1, bool p2) { throw new global::System.NotSupportedException("oCm.Rl is not part of this build."); }
		public static void RM(string p0, bool d, object p2) { throw new global::System.NotSupportedException("oCm.RM is not part of this build."); }
		public static bool RO(string p0, string p1, bool p2) { throw new global::System.NotSupportedException("oCm.RO is not part of this build."); }
		public static dynamic Rp(string p0, string p1, string p2) { throw new global::System.NotSupportedException("oCm.Rp is not part of this build."); }
		public static bool RZ(object p0, string p1, bool d) { throw new global::System.NotSupportedException("oCm.RZ is not part of this build."); }
		public static global::ft220W.dQw UE(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("oCm.UE is not part of this build."); }
		public static string Un(string p0) { throw new global::System.NotSupportedException("oCm.Un is not part of this build."); }
		public static bool Vd(object p0, string p1) { throw new global::System.NotSupportedException("oCm.Vd is not part of this build."); }
		public static string[] VE(object p0, string p1) { throw new global::System.NotSupportedException("oCm.VE is not part of this build."); }
		public static dynamic Vf(string p0, bool p1) { throw new global::System.NotSupportedException("oCm.Vf is not part of this build."); }
		public static string VK(string p0, bool d) { throw new global::System.NotSupportedException("oCm.VK is not part of this build."); }
		public static int Vo(string p0, string p1) { throw new global::System.NotSupportedException("oCm.Vo is not part of this build."); }
		public static dynamic Vq(string p0, char p1) { throw new global::System.NotSupportedException("oCm.Vq is not part of this build."); }
		public static bool Vr(string p0, string[] p1) { throw new global::System.NotSupportedException("oCm.Vr is not part of this build."); }
		public static bool VV(object p0, object p1) { throw new global::System.NotSupportedException("oCm.VV is not part of this build."); }
		public static bool W(string p0, int p1, string p2, int p3) { throw new global::System.NotSupportedException("oCm.W is not part of this build."); }
		public static bool x(object p0, int p1, string p2, int p3, object p4) { throw new global::System.NotSupportedException("oCm.x is not part of this build."); }
		public static string[] y(string p0, bool p1, char[] p2, bool p3, bool p4) { throw new global::System.NotSupportedException("oCm.y is not part of this build."); }
	}
	internal partial class oCN {
		public oCN() { }
		public oCN(string p0, string p1, string p2, string p3) { }
		public object p;
	}
	internal partial class oCo {
		public oCo() { }
		public oCo(object p0) { }
		public virtual int B() { throw new global::System.NotSupportedException("oCo.B is not part of this build."); }
		public virtual int C(global::ft220W.oCo p0, int p1) { throw new global::System.NotSupportedException("oCo.C is not part of this build."); }
		public virtual int k() { throw new global::System.NotSupportedException("oCo.k is not part of this build."); }
		public virtual string MM(string p0) { throw new global::System.NotSupportedException("oCo.MM is not part of this build."); }
		public virtual dynamic O() { throw new global::System.NotSupportedException("oCo.O is not part of this build."); }
		public virtual void R(int p0) { throw new global::System.NotSupportedException("oCo.R is not part of this build."); }
		public virtual global::ft220W.oCo SV() { throw new global::System.NotSupportedException("oCo.SV is not part of this build."); }
		public virtual int vE() { throw new global::System.NotSupportedException("oCo.vE is not part of this build."); }
		public virtual int vm() { throw new global::System.NotSupportedException("oCo.vm is not part of this build."); }
		public virtual int vP() { throw new global::System.NotSupportedException("oCo.vP is not part of this build."); }
		public virtual dynamic vS() { throw new global::System.NotSupportedException("oCo.vS is not part of this build."); }
		public virtual int vt() { throw new global::System.NotSupportedException("oCo.vt is not part of this build."); }
		public virtual int x(object p0) { throw new global::System.NotSupportedException("oCo.x is not part of this build."); }
		public virtual void y(int p0) { throw new global::System.NotSupportedException("oCo.y is not part of this build."); }
		public static dynamic B(long p0, bool p1) { throw new global::System.NotSupportedException("oCo.B is not part of this build."); }
		public static global::ft220W.oCo E() { throw new global::System.NotSupportedException("oCo.E is not part of this build."); }
		public static global::ft220W.oCo O(object p0) { throw new global::System.NotSupportedException("oCo.O is not part of this build."); }
		public static dynamic x(object p0, bool p1, bool p2) { throw new global::System.NotSupportedException("oCo.x is not part of this build."); }
	}
	internal partial class oCR : global::ft220W.ENT {
		public oCR() { }
		public oCR(object p0) { }
	}
	internal partial class oCX {
		public oCX() { }
		public oCX(string p0, global::ft220W.HttpOperation p1) { }
		public virtual void n(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("oCX.n is not part of this build."); }
	}
	internal partial class oCY {
		public oCY() { }
		public oCY(int p0, int p1) { }
	}
	internal partial class ogd {
		public dynamic F;
		public dynamic h;
		public virtual string pb() { throw new global::System.NotSupportedException("ogd.pb is not part of this build."); }
		public virtual dynamic pr() { throw new global::System.NotSupportedException("ogd.pr is not part of this build."); }
		public virtual global::System.Collections.Generic.IList<string> pT() { throw new global::System.NotSupportedException("ogd.pT is not part of this build."); }
	}
	internal partial class ogQ {
		public virtual dynamic C(string p0, int p1, int p2) { throw new global::System.NotSupportedException("ogQ.C is not part of this build."); }
		public virtual void Dh(bool p0) { throw new global::System.NotSupportedException("ogQ.Dh is not part of this build."); }
		public virtual string Dy(object p0) { throw new global::System.NotSupportedException("ogQ.Dy is not part of this build."); }
		public static global::ft220W.ogQ S;
	}
	internal partial class ohs {
		public ohs() { }
		public ohs(global::ft220W.oBI p0) { }
		public virtual void D() { throw new global::System.NotSupportedException("ohs.D is not part of this build."); }
		public virtual void O(string p0) { throw new global::System.NotSupportedException("ohs.O is not part of this build."); }
		public virtual int Q() { throw new global::System.NotSupportedException("ohs.Q is not part of this build."); }
		public virtual void s(string p0) { throw new global::System.NotSupportedException("ohs.s is not part of this build."); }
		public virtual void u(byte[] p0) { throw new global::System.NotSupportedException("ohs.u is not part of this build."); }
		public virtual dynamic v() { throw new global::System.NotSupportedException("ohs.v is not part of this build."); }
		public virtual void y(global::ft220W.HttpOperation p0) { throw new global::System.NotSupportedException("ohs.y is not part of this build."); }
	}
	internal partial class oJd {
		public oJd() { }
		public oJd(object p0) { }
		public virtual void A(object p0) { throw new global::System.NotSupportedException("oJd.A is not part of this build."); }
		public virtual global::ft220W.dEB B() { throw new global::System.NotSupportedException("oJd.B is not part of this build."); }
		public virtual void B(bool p0) { throw new global::System.NotSupportedException("oJd.B is not part of this build."); }
		public virtual bool D(object p0) { throw new global::System.NotSupportedException("oJd.D is not part of this build."); }
		public virtual void E(object p0) { throw new global::System.NotSupportedException("oJd.E is not part of this build."); }
		public virtual int G() { throw new global::System.NotSupportedException("oJd.G is not part of this build."); }
		public virtual void i() { throw new global::System.NotSupportedException("oJd.i is not part of this build."); }
		public virtual int m() { throw new global::System.NotSupportedException("oJd.m is not part of this build."); }
		public virtual void m(object p0) { throw new global::System.NotSupportedException("oJd.m is not part of this build."); }
		public virtual void n(object p0) { throw new global::System.NotSupportedException("oJd.n is not part of this build."); }
		public virtual void P() { throw new global::System.NotSupportedException("oJd.P is not part of this build."); }
		public virtual void P(string p0) { throw new global::System.NotSupportedException("oJd.P is not part of this build."); }
		public virtual bool s() { throw new global::System.NotSupportedException("oJd.s is not part of this build."); }
		public virtual void v() { throw new global::System.NotSupportedException("oJd.v is not part of this build."); }
		public static bool B(object p0, bool p1) { throw new global::System.NotSupportedException("oJd.B is not part of this build."); }
		public static bool H(string p0, string p1, bool p2) { throw new global::System.NotSupportedException("oJd.H is not part of this build."); }
		public static bool Q(object p0, object p1) { throw new global::System.NotSupportedException("oJd.Q is not part of this build."); }
		public static string Q(string p0, string p1, bool p2) { throw new global::System.NotSupportedException("oJd.Q is not part of this build."); }
		public static string x(string p0, object p1) { throw new global::System.NotSupportedException("oJd.x is not part of this build."); }
		public static string y(string p0, object p1) { throw new global::System.NotSupportedException("oJd.y is not part of this build."); }
	}
	internal partial class oJE : global::ft220W.XmlRowReader {
		public oJE(global::ft220W.ENQ p0) : base(p0) { }
		public virtual void A(string p0) { throw new global::System.NotSupportedException("oJE.A is not part of this build."); }
		public dynamic dbg;
		public dynamic dbi;
		public dynamic dbp;
		public dynamic E;
		public bool h;
		public bool i;
		public dynamic L;
		public dynamic M;
		protected internal virtual void Md(string p0) { throw new global::System.NotSupportedException("oJE.Md is not part of this build."); }
		public virtual void Mf(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("oJE.Mf is not part of this build."); }
		public virtual void Mh(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("oJE.Mh is not part of this build."); }
		public virtual void MJ(global::ft220W.dQC<string> p0) { throw new global::System.NotSupportedException("oJE.MJ is not part of this build."); }
		public bool o;
		public virtual void O(global::ft220W.oBY p0) { throw new global::System.NotSupportedException("oJE.O is not part of this build."); }
		public virtual global::ft220W.dQh O(global::ft220W.dQh p0, object p1, bool p2) { throw new global::System.NotSupportedException("oJE.O is not part of this build."); }
		public bool p;
		public dynamic q;
		public virtual void Q(string p0) { throw new global::System.NotSupportedException("oJE.Q is not part of this build."); }
		public bool s;
		public virtual void Sd() { throw new global::System.NotSupportedException("oJE.Sd is not part of this build."); }
		protected internal virtual void So() { throw new global::System.NotSupportedException("oJE.So is not part of this build."); }
		public virtual void TV(string p0, bool p1) { throw new global::System.NotSupportedException("oJE.TV is not part of this build."); }
		public virtual void Ul(string p0, string p1, string p2, bool p3) { throw new global::System.NotSupportedException("oJE.Ul is not part of this build."); }
		public virtual void Uo(string p0, string p1, string p2, bool p3) { throw new global::System.NotSupportedException("oJE.Uo is not part of this build."); }
		public dynamic V;
		public dynamic W;
		public dynamic y;
		public new global::ft220W.dQB<string, string> Y;
	}
	internal partial class oJk {
		public static dynamic j(string p0) { throw new global::System.NotSupportedException("oJk.j is not part of this build."); }
	}
	internal partial class oJm {
	}
	internal partial class oJQ : global::ft220W.XmlRowReader {
		public oJQ(global::ft220W.ENQ p0) : base(p0) { }
	}
	internal partial class oka {
		public oka() { }
		public oka(string p0) { }
		public virtual dynamic E() { throw new global::System.NotSupportedException("oka.E is not part of this build."); }
		public virtual dynamic W() { throw new global::System.NotSupportedException("oka.W is not part of this build."); }
		public virtual void x(string p0) { throw new global::System.NotSupportedException("oka.x is not part of this build."); }
	}
	internal interface okB {
	}
	internal partial class okg {
		public okg() { }
		public okg(global::ft220W.okm p0) { }
		public virtual dynamic C() { throw new global::System.NotSupportedException("okg.C is not part of this build."); }
		public virtual dynamic D() { throw new global::System.NotSupportedException("okg.D is not part of this build."); }
		public virtual void n(string p0, object p1) { throw new global::System.NotSupportedException("okg.n is not part of this build."); }
		public virtual dynamic P(string p0) { throw new global::System.NotSupportedException("okg.P is not part of this build."); }
		public virtual dynamic Q(string p0) { throw new global::System.NotSupportedException("okg.Q is not part of this build."); }
		public virtual void y(string p0, string p1) { throw new global::System.NotSupportedException("okg.y is not part of this build."); }
	}
	internal interface okh {
		void cb(char[] p0, int p1, int p2);
	}
	internal partial class okJ {
	}
	internal partial class okm {
		public bool B;
		public dynamic c;
		public string Y;
	}
	internal partial class okU {
		public virtual void Mq(dynamic p0) { throw new global::System.NotSupportedException("okU.Mq is not part of this build."); }
	}
	internal partial class okY {
	}
	internal partial class okz {
		public virtual void A() { throw new global::System.NotSupportedException("okz.A is not part of this build."); }
		public virtual void A(string p0) { throw new global::System.NotSupportedException("okz.A is not part of this build."); }
		public virtual string E() { throw new global::System.NotSupportedException("okz.E is not part of this build."); }
		public virtual string i() { throw new global::System.NotSupportedException("okz.i is not part of this build."); }
		public virtual dynamic j() { throw new global::System.NotSupportedException("okz.j is not part of this build."); }
		public virtual void j(string p0) { throw new global::System.NotSupportedException("okz.j is not part of this build."); }
		public virtual int W() { throw new global::System.NotSupportedException("okz.W is not part of this build."); }
		public virtual void W(object p0) { throw new global::System.NotSupportedException("okz.W is not part of this build."); }
	}
	internal partial class ola {
		public ola() { }
		public ola(object p0) { }
		public virtual bool Modify(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("ola.Modify is not part of this build."); }
		public virtual void R(global::EvdeFen.Sql.ColumnInfo[] p0) { throw new global::System.NotSupportedException("ola.R is not part of this build."); }
	}
	internal partial class old {
		public old() { }
		public old(object p0, object p1, bool p2) { }
		public virtual bool Modify(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("old.Modify is not part of this build."); }
	}
	internal partial class omd {
		public virtual global::ft220W.dQC<global::ft220W.ENI> D() { throw new global::System.NotSupportedException("omd.D is not part of this build."); }
	}
	internal partial class omU {
		public virtual dynamic F(int p0) { throw new global::System.NotSupportedException("omU.F is not part of this build."); }
	}
	internal partial class omw {
		public omw() { }
		public omw(global::ft220W.oXN p0, object p1) { }
		public virtual void s(dynamic p0) { throw new global::System.NotSupportedException("omw.s is not part of this build."); }
	}
	internal partial class omY : global::ft220W.TQs {
		public omY() { }
		public omY(global::ft220W.TQw p0, string p1) { }
		public virtual object Ng(string p0, string p1, string p2, string p3) { throw new global::System.NotSupportedException("omY.Ng is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] cd(string p0, string p1, string p2) { throw new global::System.NotSupportedException("omY.cd is not part of this build."); }
		public virtual global::EvdeFen.Sql.SpInfo[] ch(string p0, string p1, string p2) { throw new global::System.NotSupportedException("omY.ch is not part of this build."); }
		public virtual global::EvdeFen.Sql.SpParameterInfo[] cM(string p0, string p1, string p2) { throw new global::System.NotSupportedException("omY.cM is not part of this build."); }
		public virtual global::EvdeFen.Sql.PrimaryKeyInfo[] cq(string p0, string p1, string p2) { throw new global::System.NotSupportedException("omY.cq is not part of this build."); }
		public virtual global::EvdeFen.Sql.IndexInfo[] cS(string p0, string p1, string p2) { throw new global::System.NotSupportedException("omY.cS is not part of this build."); }
		public virtual global::EvdeFen.Sql.ForeignKeyInfo[] Nb(string p0, string p1, string p2, int p3) { throw new global::System.NotSupportedException("omY.Nb is not part of this build."); }
		public virtual void Nc(string p0, string p1, string p2, global::EvdeFen.Sql.SpInfo[] p3) { throw new global::System.NotSupportedException("omY.Nc is not part of this build."); }
		public virtual global::EvdeFen.Sql.TableInfo[] NN(string p0, string p1, string p2, string[] p3) { throw new global::System.NotSupportedException("omY.NN is not part of this build."); }
		public virtual void Nr(string p0, string p1, string p2, global::EvdeFen.Sql.ColumnInfo[] p3) { throw new global::System.NotSupportedException("omY.Nr is not part of this build."); }
		public virtual void NT(string p0, string p1, string p2, global::EvdeFen.Sql.SpParameterInfo[] p3) { throw new global::System.NotSupportedException("omY.NT is not part of this build."); }
		public virtual void Nw(string p0, string p1, string p2, global::EvdeFen.Sql.IndexInfo[] p3) { throw new global::System.NotSupportedException("omY.Nw is not part of this build."); }
		public virtual void NX(string p0, string p1, string p2, global::EvdeFen.Sql.PrimaryKeyInfo[] p3) { throw new global::System.NotSupportedException("omY.NX is not part of this build."); }
		public virtual global::EvdeFen.Sql.CatalogInfo[] pq() { throw new global::System.NotSupportedException("omY.pq is not part of this build."); }
		public virtual void qI(global::EvdeFen.Sql.CatalogInfo[] p0) { throw new global::System.NotSupportedException("omY.qI is not part of this build."); }
		public virtual global::EvdeFen.Sql.SchemaInfo[] SZ(string p0) { throw new global::System.NotSupportedException("omY.SZ is not part of this build."); }
		public virtual void Ub(string p0, string p1, string p2, string[] p3, global::EvdeFen.Sql.TableInfo[] p4) { throw new global::System.NotSupportedException("omY.Ub is not part of this build."); }
		public virtual void Uc(string p0, string p1, string p2, int p3, global::EvdeFen.Sql.ForeignKeyInfo[] p4) { throw new global::System.NotSupportedException("omY.Uc is not part of this build."); }
		public virtual void wf(string p0, global::EvdeFen.Sql.SchemaInfo[] p1) { throw new global::System.NotSupportedException("omY.wf is not part of this build."); }
	}
	internal partial class omz {
		public omz() { }
		public omz(object p0) { }
	}
	internal partial class oNC {
		public oNC() { }
		public oNC(object p0, global::EvdeFen.Sql.SQLQuery p1) { }
	}
	internal partial class oNI {
	}
	internal partial class oNJ {
		public static dynamic B;
		public static dynamic E;
		public static dynamic F;
		public static dynamic J;
		public static dynamic K;
		public static dynamic P;
		public static dynamic q;
		public static dynamic S;
		public static dynamic U;
	}
	internal partial class oNl {
		public dynamic A;
		public dynamic f;
		public object q;
		public dynamic Y;
	}
	internal partial class oNp {
		public oNp() { }
		public oNp(object p0, object p1) { }
		public virtual global::ft220W.oNl E(string p0) { throw new global::System.NotSupportedException("oNp.E is not part of this build."); }
		public virtual global::ft220W.ENI[] P(object p0) { throw new global::System.NotSupportedException("oNp.P is not part of this build."); }
		public virtual global::ft220W.ENQ R(global::ft220W.Cell p0, global::ft220W.ENC p1) { throw new global::System.NotSupportedException("oNp.R is not part of this build."); }
		public virtual void s(global::ft220W.ENQ p0, global::ft220W.oNl p1) { throw new global::System.NotSupportedException("oNp.s is not part of this build."); }
	}
	internal partial class oNs {
		public oNs() { }
		public oNs(global::ft220W.TQw p0, global::EvdeFen.Sql.SqlStatement p1, object p2) { }
		public virtual global::EvdeFen.Sql.ColumnInfo GetMetadata(global::EvdeFen.Sql.SqlColumn p0) { throw new global::System.NotSupportedException("oNs.GetMetadata is not part of this build."); }
	}
	internal partial class oNU {
		public oNU() { }
		public oNU(global::ft220W.oNI p0) { }
	}
	internal partial class opd : global::ft220W.opT {
	}
	internal partial class opI {
		public static object Q(string p0, string p1) { throw new global::System.NotSupportedException("opI.Q is not part of this build."); }
	}
	internal partial class opR {
		public opR() { }
		public opR(global::ft220W.opd p0, string p1, bool p2, string p3) { }
		public virtual void A(bool p0) { throw new global::System.NotSupportedException("opR.A is not part of this build."); }
		public virtual void cb(char[] p0, int p1, int p2) { throw new global::System.NotSupportedException("opR.cb is not part of this build."); }
		public virtual void E(global::ft220W.opd p0) { throw new global::System.NotSupportedException("opR.E is not part of this build."); }
		public virtual void j(char p0) { throw new global::System.NotSupportedException("opR.j is not part of this build."); }
		public virtual void SJ() { throw new global::System.NotSupportedException("opR.SJ is not part of this build."); }
		public virtual void W(char p0) { throw new global::System.NotSupportedException("opR.W is not part of this build."); }
	}
	internal partial class opT {
		public opT() { }
		public opT(global::ft220W.ENQ p0) { }
	}
	internal partial class opv {
		public static dynamic b;
	}
	internal partial class osa {
		public osa() { }
		public osa(object p0) { }
		public virtual void E(object p0) { throw new global::System.NotSupportedException("osa.E is not part of this build."); }
		public virtual bool G(int p0) { throw new global::System.NotSupportedException("osa.G is not part of this build."); }
		public virtual string H(int p0) { throw new global::System.NotSupportedException("osa.H is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] i() { throw new global::System.NotSupportedException("osa.i is not part of this build."); }
		public virtual string P(string p0) { throw new global::System.NotSupportedException("osa.P is not part of this build."); }
		public virtual void Q(object p0) { throw new global::System.NotSupportedException("osa.Q is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo R(int p0) { throw new global::System.NotSupportedException("osa.R is not part of this build."); }
		public virtual bool t(string p0) { throw new global::System.NotSupportedException("osa.t is not part of this build."); }
		public virtual int v() { throw new global::System.NotSupportedException("osa.v is not part of this build."); }
		public virtual dynamic v(int p0) { throw new global::System.NotSupportedException("osa.v is not part of this build."); }
		public virtual bool W(string p0) { throw new global::System.NotSupportedException("osa.W is not part of this build."); }
		public virtual string wr(string p0, string p1) { throw new global::System.NotSupportedException("osa.wr is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo x(object p0) { throw new global::System.NotSupportedException("osa.x is not part of this build."); }
		public virtual int y(object p0, object p1) { throw new global::System.NotSupportedException("osa.y is not part of this build."); }
	}
	internal partial class StatementExecutor {
		public dynamic A;
		public global::EvdeFen.Sql.SqlParser c;
		public dynamic d;
		public dynamic dhv;
		public dynamic dhw;
		public dynamic dhx;
		public int dhy;
		public global::EvdeFen.Sql.SqlTable dhz;
		public bool dia;
		public dynamic F;
		public virtual global::EvdeFen.Sql.QueryParameterCollection G() { throw new global::System.NotSupportedException("StatementExecutor.G is not part of this build."); }
		public int h;
		public virtual dynamic i() { throw new global::System.NotSupportedException("StatementExecutor.i is not part of this build."); }
		public virtual void i(object p0) { throw new global::System.NotSupportedException("StatementExecutor.i is not part of this build."); }
		public bool M;
		public virtual int m() { throw new global::System.NotSupportedException("StatementExecutor.m is not part of this build."); }
		public virtual void m(int p0) { throw new global::System.NotSupportedException("StatementExecutor.m is not part of this build."); }
		public virtual dynamic n() { throw new global::System.NotSupportedException("StatementExecutor.n is not part of this build."); }
		public virtual void n(object p0) { throw new global::System.NotSupportedException("StatementExecutor.n is not part of this build."); }
		public virtual dynamic P() { throw new global::System.NotSupportedException("StatementExecutor.P is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataMetadata PB() { throw new global::System.NotSupportedException("StatementExecutor.PB is not part of this build."); }
		public dynamic pF;
		public virtual dynamic Pi() { throw new global::System.NotSupportedException("StatementExecutor.Pi is not part of this build."); }
		public virtual void Pm() { throw new global::System.NotSupportedException("StatementExecutor.Pm is not part of this build."); }
		public virtual void Pv() { throw new global::System.NotSupportedException("StatementExecutor.Pv is not part of this build."); }
		public virtual void Q(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("StatementExecutor.Q is not part of this build."); }
		public virtual void qh() { throw new global::System.NotSupportedException("StatementExecutor.qh is not part of this build."); }
		public virtual void qK() { throw new global::System.NotSupportedException("StatementExecutor.qK is not part of this build."); }
		protected internal virtual void qM() { throw new global::System.NotSupportedException("StatementExecutor.qM is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataStatement qo() { throw new global::System.NotSupportedException("StatementExecutor.qo is not part of this build."); }
		public virtual void qp() { throw new global::System.NotSupportedException("StatementExecutor.qp is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IResultSet qq() { throw new global::System.NotSupportedException("StatementExecutor.qq is not part of this build."); }
		protected internal virtual void qS() { throw new global::System.NotSupportedException("StatementExecutor.qS is not part of this build."); }
		protected internal virtual void qV() { throw new global::System.NotSupportedException("StatementExecutor.qV is not part of this build."); }
		public virtual bool qZ() { throw new global::System.NotSupportedException("StatementExecutor.qZ is not part of this build."); }
		public virtual void SN(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("StatementExecutor.SN is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet ST(global::EvdeFen.Sql.QueryParameterCollection p0) { throw new global::System.NotSupportedException("StatementExecutor.ST is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IResultSet SU(global::EvdeFen.Sql.IResultSet p0) { throw new global::System.NotSupportedException("StatementExecutor.SU is not part of this build."); }
		public virtual void Sw(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("StatementExecutor.Sw is not part of this build."); }
		public virtual dynamic v() { throw new global::System.NotSupportedException("StatementExecutor.v is not part of this build."); }
		public virtual dynamic wU(global::EvdeFen.Sql.IDataAccess p0, global::EvdeFen.Sql.SQLQuery p1) { throw new global::System.NotSupportedException("StatementExecutor.wU is not part of this build."); }
		public bool X;
		public global::EvdeFen.Sql.QueryParameterCollection Y;
		public virtual void y(int p0) { throw new global::System.NotSupportedException("StatementExecutor.y is not part of this build."); }
		public virtual void y(global::EvdeFen.Sql.SqlParser p0, global::EvdeFen.Sql.QueryParameterCollection p1, object p2) { throw new global::System.NotSupportedException("StatementExecutor.y is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataAccess z() { throw new global::System.NotSupportedException("StatementExecutor.z is not part of this build."); }
		public static void i(global::ft220W.oXN p0, global::EvdeFen.Sql.SqlColumn p1, global::ft220W.osa p2) { throw new global::System.NotSupportedException("StatementExecutor.i is not part of this build."); }
		public static dynamic PP() { throw new global::System.NotSupportedException("StatementExecutor.PP is not part of this build."); }
	}
	internal partial class ovF {
		public virtual void G(string p0, string p1) { throw new global::System.NotSupportedException("ovF.G is not part of this build."); }
		public virtual void k(string p0, object p1, object p2) { throw new global::System.NotSupportedException("ovF.k is not part of this build."); }
	}
	internal partial class ovh {
		public static global::System.Exception C(string p0, string p1, object p2) { throw new global::System.NotSupportedException("ovh.C is not part of this build."); }
	}
	internal partial class ovk {
		public ovk() { }
		public ovk(global::ft220W.ENQ p0) { }
		public virtual void A() { throw new global::System.NotSupportedException("ovk.A is not part of this build."); }
		public virtual void C(string p0) { throw new global::System.NotSupportedException("ovk.C is not part of this build."); }
		public virtual void G(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("ovk.G is not part of this build."); }
		public virtual void H(global::ft220W.oBl p0) { throw new global::System.NotSupportedException("ovk.H is not part of this build."); }
		public virtual void i(string p0) { throw new global::System.NotSupportedException("ovk.i is not part of this build."); }
		public virtual void k(bool p0) { throw new global::System.NotSupportedException("ovk.k is not part of this build."); }
		public virtual void n(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("ovk.n is not part of this build."); }
		public virtual void O(string p0) { throw new global::System.NotSupportedException("ovk.O is not part of this build."); }
		public virtual void P(bool p0) { throw new global::System.NotSupportedException("ovk.P is not part of this build."); }
		public virtual void s(global::ft220W.dQC<string> p0) { throw new global::System.NotSupportedException("ovk.s is not part of this build."); }
		public virtual void t(global::ft220W.dQh p0, global::ft220W.dQC<string> p1, bool p2) { throw new global::System.NotSupportedException("ovk.t is not part of this build."); }
		public virtual int u() { throw new global::System.NotSupportedException("ovk.u is not part of this build."); }
		public virtual void v(global::ft220W.dQh p0, string p1, bool p2) { throw new global::System.NotSupportedException("ovk.v is not part of this build."); }
	}
	internal partial class ovo : global::ft220W.JsonStream {
		public ovo(global::ft220W.ENQ p0) : base(p0) { }
		public new bool c;
		public bool cvz;
		public dynamic cwb;
		public dynamic cwf;
		public string cwg;
		public dynamic cwh;
		public bool cwi;
		public dynamic cwl;
		public bool cwm;
		public dynamic cwn;
		public dynamic cwo;
		public bool D;
		public object f;
		public bool J;
		public dynamic k;
		public bool K;
		public virtual void L() { throw new global::System.NotSupportedException("ovo.L is not part of this build."); }
		protected internal virtual void Mg(string p0) { throw new global::System.NotSupportedException("ovo.Mg is not part of this build."); }
		public dynamic ovs;
		public dynamic R;
		public bool S;
		protected internal virtual void Sa() { throw new global::System.NotSupportedException("ovo.Sa is not part of this build."); }
		protected internal virtual void Sh() { throw new global::System.NotSupportedException("ovo.Sh is not part of this build."); }
		public dynamic T;
		public virtual void Te(string p0, bool p1) { throw new global::System.NotSupportedException("ovo.Te is not part of this build."); }
		public bool X;
		public dynamic Y;
	}
	internal partial class ovp {
		public virtual void B(string p0, string p1) { throw new global::System.NotSupportedException("ovp.B is not part of this build."); }
	}
	internal partial class ovQ<T> {
		public static dynamic a;
		public static dynamic cvu;
		public static dynamic o;
		public static dynamic p;
	}
	internal partial class ovT : global::ft220W.ovo {
		public ovT(global::ft220W.ENQ p0) : base(p0) { }
	}
	internal partial class ovv {
		public virtual void A(object p0) { throw new global::System.NotSupportedException("ovv.A is not part of this build."); }
		public virtual void C() { throw new global::System.NotSupportedException("ovv.C is not part of this build."); }
		public virtual void D(string p0) { throw new global::System.NotSupportedException("ovv.D is not part of this build."); }
		public virtual void F(global::ft220W.dQh p0) { throw new global::System.NotSupportedException("ovv.F is not part of this build."); }
		public virtual void i(string p0) { throw new global::System.NotSupportedException("ovv.i is not part of this build."); }
		public virtual void j() { throw new global::System.NotSupportedException("ovv.j is not part of this build."); }
		public virtual dynamic L() { throw new global::System.NotSupportedException("ovv.L is not part of this build."); }
		public virtual dynamic n() { throw new global::System.NotSupportedException("ovv.n is not part of this build."); }
		public virtual dynamic P() { throw new global::System.NotSupportedException("ovv.P is not part of this build."); }
		public virtual void Q(string p0, string p1) { throw new global::System.NotSupportedException("ovv.Q is not part of this build."); }
		public virtual void Q(object p0, string p1, object p2) { throw new global::System.NotSupportedException("ovv.Q is not part of this build."); }
		public virtual void s() { throw new global::System.NotSupportedException("ovv.s is not part of this build."); }
		public virtual bool v() { throw new global::System.NotSupportedException("ovv.v is not part of this build."); }
		public virtual bool W() { throw new global::System.NotSupportedException("ovv.W is not part of this build."); }
		public static dynamic o;
		public static int q;
		public static int U;
	}
	internal partial class ovX {
		public ovX() { }
		public ovX(string p0, bool p1) { }
		public virtual void A(string p0) { throw new global::System.NotSupportedException("ovX.A is not part of this build."); }
		public virtual void F(object p0, object p1) { throw new global::System.NotSupportedException("ovX.F is not part of this build."); }
		public virtual void H() { throw new global::System.NotSupportedException("ovX.H is not part of this build."); }
		public virtual void i(object p0) { throw new global::System.NotSupportedException("ovX.i is not part of this build."); }
		public virtual void j() { throw new global::System.NotSupportedException("ovX.j is not part of this build."); }
		public virtual void t() { throw new global::System.NotSupportedException("ovX.t is not part of this build."); }
		public virtual dynamic y() { throw new global::System.NotSupportedException("ovX.y is not part of this build."); }
	}
	internal partial class ovY {
		public virtual bool D(object p0) { throw new global::System.NotSupportedException("ovY.D is not part of this build."); }
		public virtual void E(string p0) { throw new global::System.NotSupportedException("ovY.E is not part of this build."); }
		public virtual string j() { throw new global::System.NotSupportedException("ovY.j is not part of this build."); }
		public virtual void m() { throw new global::System.NotSupportedException("ovY.m is not part of this build."); }
		public virtual void O(object p0) { throw new global::System.NotSupportedException("ovY.O is not part of this build."); }
		public virtual int R() { throw new global::System.NotSupportedException("ovY.R is not part of this build."); }
		public virtual void R(object p0, object p1) { throw new global::System.NotSupportedException("ovY.R is not part of this build."); }
		public virtual void R(string p0, string p1, object p2) { throw new global::System.NotSupportedException("ovY.R is not part of this build."); }
		public virtual dynamic u() { throw new global::System.NotSupportedException("ovY.u is not part of this build."); }
		public virtual void v(object p0, object p1) { throw new global::System.NotSupportedException("ovY.v is not part of this build."); }
		public virtual bool W() { throw new global::System.NotSupportedException("ovY.W is not part of this build."); }
		public virtual void W(object p0) { throw new global::System.NotSupportedException("ovY.W is not part of this build."); }
		public virtual bool x() { throw new global::System.NotSupportedException("ovY.x is not part of this build."); }
		public virtual void y() { throw new global::System.NotSupportedException("ovY.y is not part of this build."); }
	}
	internal partial class oXa {
		public bool c;
		public bool F;
		public bool n;
		public bool R;
	}
	internal partial class oXd : global::EvdeFen.Sql.IResultSet {
		public oXd() { }
		public oXd(global::EvdeFen.Sql.IResultSet p0, object p1) { }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXd.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXd.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXd.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXd.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXd.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXd.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXd.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXd.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXd.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXd.Previous is not part of this build."); }
	}
	internal partial class oXI : global::EvdeFen.Sql.IResultSet {
		public oXI() { }
		public oXI(global::EvdeFen.Sql.IResultSet p0) { }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXI.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXI.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXI.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXI.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXI.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXI.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXI.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXI.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXI.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXI.Previous is not part of this build."); }
	}
	internal partial class oXJ : global::EvdeFen.Sql.IResultSet {
		public oXJ() { }
		public oXJ(global::EvdeFen.Sql.IResultSet p0) { }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXJ.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXJ.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXJ.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXJ.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXJ.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXJ.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXJ.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXJ.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXJ.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXJ.Previous is not part of this build."); }
	}
	internal partial class oXR : global::EvdeFen.Sql.IResultSet {
		public oXR() { }
		public oXR(global::EvdeFen.Sql.IResultSet p0) { }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXR.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXR.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXR.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXR.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXR.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXR.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXR.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXR.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXR.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXR.Previous is not part of this build."); }
	}
	internal partial class oXT : global::EvdeFen.Sql.IResultSet {
		public oXT() { }
		public oXT(global::EvdeFen.Sql.IResultSet p0, global::ft220W.osa p1, global::EvdeFen.Sql.SqlCollection<global::EvdeFen.Sql.SqlColumnDefinition> p2, global::ft220W.TCB p3, bool p4) { }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXT.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXT.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXT.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXT.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXT.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXT.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXT.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXT.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXT.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXT.Previous is not part of this build."); }
	}
	internal partial class oXv : global::EvdeFen.Sql.IResultSet {
		public oXv() { }
		public oXv(global::EvdeFen.Sql.IResultSet p0, global::ft220W.TCB p1, bool p2) { }
		public virtual object A() { throw new global::System.NotSupportedException("oXv.A is not part of this build."); }
		public virtual string j() { throw new global::System.NotSupportedException("oXv.j is not part of this build."); }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXv.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXv.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXv.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXv.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXv.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXv.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXv.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXv.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXv.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXv.Previous is not part of this build."); }
	}
	internal partial class oXw : global::EvdeFen.Sql.IResultSet {
		public oXw() { }
		public oXw(global::EvdeFen.Sql.IResultSet p0) { }
		public virtual dynamic C() { throw new global::System.NotSupportedException("oXw.C is not part of this build."); }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("oXw.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("oXw.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("oXw.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("oXw.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("oXw.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("oXw.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("oXw.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("oXw.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("oXw.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("oXw.Previous is not part of this build."); }
	}
	internal partial class oXY {
		public static bool L(dynamic p0) { throw new global::System.NotSupportedException("oXY.L is not part of this build."); }
	}
	internal partial class oYB {
		public virtual int MK(string p0) { throw new global::System.NotSupportedException("oYB.MK is not part of this build."); }
		public virtual bool qg() { throw new global::System.NotSupportedException("oYB.qg is not part of this build."); }
		public virtual object SI(int p0) { throw new global::System.NotSupportedException("oYB.SI is not part of this build."); }
	}
	internal partial class oYd {
		public static global::EvdeFen.Sql.SqlParser R(dynamic p0, global::ft220W.LastResultQueryExecutor p1) { throw new global::System.NotSupportedException("oYd.R is not part of this build."); }
	}
	internal partial class oYE {
		public virtual global::ft220W.StatementExecutor cX(object p0, int p1, string p2) { throw new global::System.NotSupportedException("oYE.cX is not part of this build."); }
		public virtual dynamic TK(object p0, global::EvdeFen.Sql.SqlParser p1) { throw new global::System.NotSupportedException("oYE.TK is not part of this build."); }
	}
	internal partial class oYk {
		public virtual bool A(string p0) { throw new global::System.NotSupportedException("oYk.A is not part of this build."); }
		public virtual void A(object p0, global::EvdeFen.Sql.ColumnInfo[] p1) { throw new global::System.NotSupportedException("oYk.A is not part of this build."); }
		public virtual void G(object p0, global::ft220W.dQo p1) { throw new global::System.NotSupportedException("oYk.G is not part of this build."); }
		public virtual void i() { throw new global::System.NotSupportedException("oYk.i is not part of this build."); }
		public virtual dynamic k() { throw new global::System.NotSupportedException("oYk.k is not part of this build."); }
		public virtual dynamic P(object p0) { throw new global::System.NotSupportedException("oYk.P is not part of this build."); }
		public virtual void Q(object p0, global::ft220W.ENI p1) { throw new global::System.NotSupportedException("oYk.Q is not part of this build."); }
		public virtual void t(object p0) { throw new global::System.NotSupportedException("oYk.t is not part of this build."); }
		public virtual bool v(object p0) { throw new global::System.NotSupportedException("oYk.v is not part of this build."); }
		public virtual void W(object p0) { throw new global::System.NotSupportedException("oYk.W is not part of this build."); }
		public virtual void y() { throw new global::System.NotSupportedException("oYk.y is not part of this build."); }
		public static dynamic Y;
	}
	internal partial class oYo {
		public static global::ft220W.dQh B(string p0) { throw new global::System.NotSupportedException("oYo.B is not part of this build."); }
		public static bool B(global::EvdeFen.Sql.SqlCriteria p0, global::ft220W.ogd p1, global::ft220W.ogd p2, global::ft220W.osa p3, global::EvdeFen.Sql.ComparisonType p4, string p5) { throw new global::System.NotSupportedException("oYo.B is not part of this build."); }
		public static global::ft220W.osa D(object p0, string p1) { throw new global::System.NotSupportedException("oYo.D is not part of this build."); }
		public static string D(global::ft220W.dQC<global::ft220W.oCN> p0, string[] p1, bool p2, bool p3) { throw new global::System.NotSupportedException("oYo.D is not part of this build."); }
		public static string[] E(global::EvdeFen.Sql.IDataConnection p0, global::EvdeFen.Sql.SqlTable p1, global::EvdeFen.Sql.ILogger p2) { throw new global::System.NotSupportedException("oYo.E is not part of this build."); }
		public static bool EB(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("oYo.EB is not part of this build."); }
		public static string Ed(global::EvdeFen.Sql.StatementType p0) { throw new global::System.NotSupportedException("oYo.Ed is not part of this build."); }
		public static bool Eo(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("oYo.Eo is not part of this build."); }
		public static global::EvdeFen.Sql.SqlValueType EQ(int p0) { throw new global::System.NotSupportedException("oYo.EQ is not part of this build."); }
		public static bool Ev(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("oYo.Ev is not part of this build."); }
		public static void F(global::ft220W.dQh p0, global::ft220W.osa p1, string p2) { throw new global::System.NotSupportedException("oYo.F is not part of this build."); }
		public static void G(global::EvdeFen.Sql.SqlConditionNode p0, global::ft220W.dQC<string> p1, string p2) { throw new global::System.NotSupportedException("oYo.G is not part of this build."); }
		public static global::ft220W.osa H(global::ft220W.ENQ p0, object p1) { throw new global::System.NotSupportedException("oYo.H is not part of this build."); }
		public static void H(global::ft220W.ENQ p0, global::ft220W.dQB<string, global::ft220W.ENh> p1, object p2) { throw new global::System.NotSupportedException("oYo.H is not part of this build."); }
		public static dynamic i(global::ft220W.ENQ p0, object p1, bool p2) { throw new global::System.NotSupportedException("oYo.i is not part of this build."); }
		public static void i(object p0, global::ft220W.dQC<string> p1, string p2, int p3) { throw new global::System.NotSupportedException("oYo.i is not part of this build."); }
		public static void k(global::ft220W.dQh p0, global::ft220W.dQo p1, global::ft220W.dQh p2) { throw new global::System.NotSupportedException("oYo.k is not part of this build."); }
		public static dynamic kg(global::ft220W.dQC<global::ft220W.oCN> p0, bool p1) { throw new global::System.NotSupportedException("oYo.kg is not part of this build."); }
		public static void kk(global::EvdeFen.Sql.SqlValueExpression p0, global::ft220W.ogd p1) { throw new global::System.NotSupportedException("oYo.kk is not part of this build."); }
		public static void kn(global::ft220W.dQh p0, global::ft220W.dQB<string, string> p1) { throw new global::System.NotSupportedException("oYo.kn is not part of this build."); }
		public static bool kO(global::ft220W.oXN p0, global::EvdeFen.Sql.SQLQuery p1) { throw new global::System.NotSupportedException("oYo.kO is not part of this build."); }
		public static dynamic kq(int p0, object p1) { throw new global::System.NotSupportedException("oYo.kq is not part of this build."); }
		public static bool kU(object p0, global::EvdeFen.Sql.ComparisonType p1) { throw new global::System.NotSupportedException("oYo.kU is not part of this build."); }
		public static bool kY(global::ft220W.oXN p0, global::EvdeFen.Sql.IDataStatement p1) { throw new global::System.NotSupportedException("oYo.kY is not part of this build."); }
		public static void L(global::ft220W.ENI p0, global::EvdeFen.Sql.IDataConnection p1) { throw new global::System.NotSupportedException("oYo.L is not part of this build."); }
		public static void m(global::EvdeFen.Sql.ColumnInfo[] p0, global::ft220W.oYk p1, global::ft220W.dQT<global::ft220W.ENI> p2) { throw new global::System.NotSupportedException("oYo.m is not part of this build."); }
		public static global::EvdeFen.Sql.QueryParameter n(global::EvdeFen.Sql.QueryParameterCollection p0, string p1) { throw new global::System.NotSupportedException("oYo.n is not part of this build."); }
		public static void O(global::ft220W.TQw p0, global::EvdeFen.Sql.SqlParser p1, object p2, long p3, object p4) { throw new global::System.NotSupportedException("oYo.O is not part of this build."); }
		public static global::EvdeFen.Sql.ColumnInfo[] P(global::ft220W.ENQ p0, object p1) { throw new global::System.NotSupportedException("oYo.P is not part of this build."); }
		public static void P(global::ft220W.dQh p0, object p1, object p2, global::ft220W.dQh p3, string p4) { throw new global::System.NotSupportedException("oYo.P is not part of this build."); }
		public static void s(global::EvdeFen.Sql.ColumnInfo p0, object p1, string p2, string p3, string p4) { throw new global::System.NotSupportedException("oYo.s is not part of this build."); }
		public static void x(global::EvdeFen.Sql.SqlGeneralColumn p0, global::ft220W.ogd p1, global::ft220W.osa p2, string p3) { throw new global::System.NotSupportedException("oYo.x is not part of this build."); }
	}
	internal partial class oza : global::EvdeFen.Sql.Dialect {
	}
	internal partial class ozs {
		public static void B(global::EvdeFen.Sql.IFunction p0) { throw new global::System.NotSupportedException("ozs.B is not part of this build."); }
	}
	internal partial class pm {
		public virtual object Nc(object p0, global::ft220W.TCB p1) { throw new global::System.NotSupportedException("pm.Nc is not part of this build."); }
	}
	internal partial class ps {
		public virtual void Connect() { throw new global::System.NotSupportedException("ps.Connect is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataStatement CreateStatement(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("ps.CreateStatement is not part of this build."); }
		public virtual void Disconnect() { throw new global::System.NotSupportedException("ps.Disconnect is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet ExecuteQuery(global::EvdeFen.Sql.IDataStatement p0, object p1, int p2) { throw new global::System.NotSupportedException("ps.ExecuteQuery is not part of this build."); }
		public virtual dynamic wI() { throw new global::System.NotSupportedException("ps.wI is not part of this build."); }
	}
	internal partial class pX {
		public virtual void a(object p0) { throw new global::System.NotSupportedException("pX.a is not part of this build."); }
		public virtual void c(global::System.Data.Common.DbTransaction p0) { throw new global::System.NotSupportedException("pX.c is not part of this build."); }
		public virtual void T(global::System.Data.DataTable p0) { throw new global::System.NotSupportedException("pX.T is not part of this build."); }
		public virtual void u(global::EvdeFen.Sql.SqlTable p0) { throw new global::System.NotSupportedException("pX.u is not part of this build."); }
		public virtual string X() { throw new global::System.NotSupportedException("pX.X is not part of this build."); }
	}
	internal partial class RSSBase {
	}
	internal partial class RSSResultSet {
	}
	internal partial class Tag {
	}
	internal partial class Tal {
		public static dynamic a;
		public static dynamic X;
	}
	internal partial class Tap {
		public static global::System.Exception W(string p0, string p1, object[] p2) { throw new global::System.NotSupportedException("Tap.W is not part of this build."); }
	}
	internal partial class Tas {
		public static string G() { throw new global::System.NotSupportedException("Tas.G is not part of this build."); }
	}
	internal partial class TaY {
		public static string Y;
	}
	internal partial class TBB : global::EvdeFen.Sql.IDataConnection {
		public TBB() { }
		public TBB(global::ft220W.oXN p0) { }
		public virtual string GetCatalogName() { throw new global::System.NotSupportedException("TBB.GetCatalogName is not part of this build."); }
		public virtual global::EvdeFen.Sql.CatalogInfo[] GetCatalogs() { throw new global::System.NotSupportedException("TBB.GetCatalogs is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetColumns(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBB.GetColumns is not part of this build."); }
		public virtual string GetConnectionProperty(string p0) { throw new global::System.NotSupportedException("TBB.GetConnectionProperty is not part of this build."); }
		public virtual object GetDbOption(global::EvdeFen.Sql.DbOptions p0) { throw new global::System.NotSupportedException("TBB.GetDbOption is not part of this build."); }
		public virtual global::EvdeFen.Sql.IFunctionResolver GetFunctionResolver(global::EvdeFen.Sql.SqlStatement p0) { throw new global::System.NotSupportedException("TBB.GetFunctionResolver is not part of this build."); }
		public virtual global::EvdeFen.Sql.ILogger GetLogger() { throw new global::System.NotSupportedException("TBB.GetLogger is not part of this build."); }
		public virtual global::EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBB.GetProcedureParameters is not part of this build."); }
		public virtual global::EvdeFen.Sql.SpInfo[] GetProcedures(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBB.GetProcedures is not part of this build."); }
		public virtual string GetSchemaName() { throw new global::System.NotSupportedException("TBB.GetSchemaName is not part of this build."); }
		public virtual global::EvdeFen.Sql.SchemaInfo[] GetSchemas(string p0) { throw new global::System.NotSupportedException("TBB.GetSchemas is not part of this build."); }
		public virtual global::EvdeFen.Sql.TableInfo[] GetTables(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBB.GetTables is not part of this build."); }
		public virtual global::EvdeFen.Sql.TableInfo[] GetViews(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBB.GetViews is not part of this build."); }
		public virtual global::ItemList<string> ListConnectionPropertyNames() { throw new global::System.NotSupportedException("TBB.ListConnectionPropertyNames is not part of this build."); }
		public virtual void RegisterFunction(global::EvdeFen.Sql.IFunction p0) { throw new global::System.NotSupportedException("TBB.RegisterFunction is not part of this build."); }
		public virtual void SetConnectionProperty(string p0, string p1) { throw new global::System.NotSupportedException("TBB.SetConnectionProperty is not part of this build."); }
	}
	internal partial class TBd : global::EvdeFen.Sql.IResultSet {
		public TBd() { }
		public TBd(global::ft220W.TQw p0, global::EvdeFen.Sql.ColumnInfo[] p1, global::ft220W.dQT<global::ft220W.dQo> p2) { }
		public virtual void C() { throw new global::System.NotSupportedException("TBd.C is not part of this build."); }
		public virtual void P(object p0) { throw new global::System.NotSupportedException("TBd.P is not part of this build."); }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("TBd.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("TBd.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("TBd.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("TBd.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("TBd.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("TBd.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("TBd.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("TBd.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("TBd.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("TBd.Previous is not part of this build."); }
	}
	internal partial class TBU {
		public static object Q(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TBU.Q is not part of this build."); }
	}
	internal partial class TCB {
		public bool a;
		public virtual bool A(int p0) { throw new global::System.NotSupportedException("TCB.A is not part of this build."); }
		public virtual bool C(int p0) { throw new global::System.NotSupportedException("TCB.C is not part of this build."); }
		public dynamic D;
		public int dur;
		public int dus;
		public dynamic dut;
		public bool duu;
		public string duv;
		public dynamic duw;
		public dynamic dux;
		public bool duy;
		public int dva;
		public int dvb;
		public bool dvd;
		public int E;
		public int f;
		public bool F;
		public dynamic g;
		public virtual bool G(int p0) { throw new global::System.NotSupportedException("TCB.G is not part of this build."); }
		public dynamic H;
		public dynamic I;
		public int K;
		public virtual global::ft220W.TCB k() { throw new global::System.NotSupportedException("TCB.k is not part of this build."); }
		public bool L;
		public bool m;
		public string M;
		public dynamic N;
		public dynamic o;
		public int O;
		public dynamic p;
		public int P;
		public virtual bool Q(int p0) { throw new global::System.NotSupportedException("TCB.Q is not part of this build."); }
		public dynamic s;
		public bool S;
		public bool U;
		public dynamic v;
		public bool V;
		public bool W;
		public bool x;
		public object y;
		public int Y;
	}
	internal partial class TCh {
		public global::System.Exception q;
		public dynamic Q;
		public virtual void W(global::ft220W.TCh p0) { throw new global::System.NotSupportedException("TCh.W is not part of this build."); }
	}
	internal partial class TCQ {
		public virtual void A(int p0) { throw new global::System.NotSupportedException("TCQ.A is not part of this build."); }
		public virtual void i(object p0) { throw new global::System.NotSupportedException("TCQ.i is not part of this build."); }
		public virtual void j(object p0) { throw new global::System.NotSupportedException("TCQ.j is not part of this build."); }
		public virtual void Modify(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("TCQ.Modify is not part of this build."); }
	}
	internal partial class TCv {
		public bool a;
		public bool B;
		public bool d;
		public bool dvg;
		public dynamic dvh;
		public dynamic dvi;
		public dynamic dvj;
		public dynamic dvk;
		public dynamic dvl;
		public bool dvm;
		public object dvo;
		public dynamic dvp;
		public dynamic dvq;
		public bool dvr;
		public dynamic dvs;
		public dynamic dvt;
		public string dvu;
		public dynamic dvv;
		public string dvw;
		public dynamic dvx;
		public dynamic f;
		public bool F;
		public bool G;
		public bool J;
		public bool O;
		public bool q;
		public bool r;
		public object s;
		public bool T;
		public bool u;
		public string U;
		public bool V;
		public dynamic x;
		public object X;
		public object Y;
		public virtual int y() { throw new global::System.NotSupportedException("TCv.y is not part of this build."); }
		public static global::ft220W.TCv C(object p0, global::ft220W.dQB<string, string> p1, object p2) { throw new global::System.NotSupportedException("TCv.C is not part of this build."); }
		public static void j(string p0, global::ft220W.dQB<string, string> p1) { throw new global::System.NotSupportedException("TCv.j is not part of this build."); }
	}
	internal partial class Tds {
		public static string pU(string p0) { throw new global::System.NotSupportedException("Tds.pU is not part of this build."); }
		public static dynamic qV(dynamic p0) { throw new global::System.NotSupportedException("Tds.qV is not part of this build."); }
	}
	internal partial class TEB {
	}
	internal partial class TEC {
	}
	internal partial class TEp {
	}
	internal partial class TER {
		public virtual void Mq(string p0) { throw new global::System.NotSupportedException("TER.Mq is not part of this build."); }
	}
	internal partial class TEY {
		public virtual dynamic qd(string p0) { throw new global::System.NotSupportedException("TEY.qd is not part of this build."); }
		public virtual void qM(string p0) { throw new global::System.NotSupportedException("TEY.qM is not part of this build."); }
		public virtual void wK(string p0, global::ft220W.IteratorState p1) { throw new global::System.NotSupportedException("TEY.wK is not part of this build."); }
	}
	internal partial class TFk {
		public static global::ft220W.ENI A() { throw new global::System.NotSupportedException("TFk.A is not part of this build."); }
	}
	internal partial class TFp {
		public TFp() { }
		public TFp(object p0) { }
	}
	internal partial class Tga {
		public static dynamic y;
	}
	internal partial class TgE {
		public virtual global::ft220W.ScriptKeyword eh() { throw new global::System.NotSupportedException("TgE.eh is not part of this build."); }
		public virtual void oo(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TgE.oo is not part of this build."); }
	}
	internal partial class TgU {
		public virtual global::ft220W.TgB Ya(string p0, int p1) { throw new global::System.NotSupportedException("TgU.Ya is not part of this build."); }
	}
	internal partial class Tgv {
		public virtual global::ft220W.Tgv ol(string p0) { throw new global::System.NotSupportedException("Tgv.ol is not part of this build."); }
		public virtual global::ft220W.TgB Yh(string p0, int p1) { throw new global::System.NotSupportedException("Tgv.Yh is not part of this build."); }
	}
	internal partial class Thh {
	}
	internal partial class ThT {
		public virtual dynamic qd(string p0) { throw new global::System.NotSupportedException("ThT.qd is not part of this build."); }
		public virtual void qM(string p0) { throw new global::System.NotSupportedException("ThT.qM is not part of this build."); }
		public virtual void wK(string p0, global::ft220W.IteratorState p1) { throw new global::System.NotSupportedException("ThT.wK is not part of this build."); }
	}
	internal partial class TIa {
		public static int i(global::ft220W.oXN p0) { throw new global::System.NotSupportedException("TIa.i is not part of this build."); }
		public static int j(global::ft220W.oXN p0) { throw new global::System.NotSupportedException("TIa.j is not part of this build."); }
	}
	internal partial class TIB {
		public TIB() { }
		public TIB(object p0, object p1) { }
		public virtual dynamic j(object p0) { throw new global::System.NotSupportedException("TIB.j is not part of this build."); }
		public virtual dynamic j(global::EvdeFen.Sql.ColumnInfo[] p0, global::ft220W.dQo p1) { throw new global::System.NotSupportedException("TIB.j is not part of this build."); }
	}
	internal partial class TIh {
		public virtual dynamic F() { throw new global::System.NotSupportedException("TIh.F is not part of this build."); }
		public virtual dynamic G() { throw new global::System.NotSupportedException("TIh.G is not part of this build."); }
		public virtual global::ft220W.oCo Q() { throw new global::System.NotSupportedException("TIh.Q is not part of this build."); }
		public virtual bool R() { throw new global::System.NotSupportedException("TIh.R is not part of this build."); }
		public virtual global::ft220W.oCo u() { throw new global::System.NotSupportedException("TIh.u is not part of this build."); }
		public virtual void v(global::EvdeFen.Sql.SqlReplicateStatement p0) { throw new global::System.NotSupportedException("TIh.v is not part of this build."); }
		public virtual void X(global::EvdeFen.Sql.SqlReplicateStatement p0, global::ft220W.oCo p1, global::ft220W.oCo p2, string p3, string p4, int p5, string p6) { throw new global::System.NotSupportedException("TIh.X is not part of this build."); }
		public virtual dynamic y() { throw new global::System.NotSupportedException("TIh.y is not part of this build."); }
		public static global::ft220W.TIh j(object p0, global::ft220W.TCv p1) { throw new global::System.NotSupportedException("TIh.j is not part of this build."); }
	}
	internal partial class TIk : global::EvdeFen.Sql.IResultSet {
		public TIk() { }
		public TIk(object p0, global::EvdeFen.Sql.SqlStatement p1, global::ft220W.dQC<global::ft220W.ENI> p2) { }
		public virtual void pb(object p0) { throw new global::System.NotSupportedException("TIk.pb is not part of this build."); }
		public virtual bool Absolute(int p0) { throw new global::System.NotSupportedException("TIk.Absolute is not part of this build."); }
		public virtual void AddNextPageWatcher(global::EvdeFen.Sql.INextPageWatcher p0) { throw new global::System.NotSupportedException("TIk.AddNextPageWatcher is not part of this build."); }
		public virtual void Close() { throw new global::System.NotSupportedException("TIk.Close is not part of this build."); }
		public virtual int GetColumnCount() { throw new global::System.NotSupportedException("TIk.GetColumnCount is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetMetadata() { throw new global::System.NotSupportedException("TIk.GetMetadata is not part of this build."); }
		public virtual int GetRowsAffected() { throw new global::System.NotSupportedException("TIk.GetRowsAffected is not part of this build."); }
		public virtual object GetValue(int p0, int p1) { throw new global::System.NotSupportedException("TIk.GetValue is not part of this build."); }
		public virtual object GetValue(int p0) { throw new global::System.NotSupportedException("TIk.GetValue is not part of this build."); }
		public virtual bool Next() { throw new global::System.NotSupportedException("TIk.Next is not part of this build."); }
		public virtual bool Previous() { throw new global::System.NotSupportedException("TIk.Previous is not part of this build."); }
	}
	internal partial class TIw {
		public static void G(string p0) { throw new global::System.NotSupportedException("TIw.G is not part of this build."); }
		public static void H(object p0, long p1) { throw new global::System.NotSupportedException("TIw.H is not part of this build."); }
		public static void O(string p0, bool p1) { throw new global::System.NotSupportedException("TIw.O is not part of this build."); }
		public static string Q(object p0, object p1) { throw new global::System.NotSupportedException("TIw.Q is not part of this build."); }
		public static bool W(object p0) { throw new global::System.NotSupportedException("TIw.W is not part of this build."); }
	}
	internal partial class Tla {
		public dynamic A;
		public dynamic f;
		public dynamic P;
	}
	internal partial class TlC {
		public virtual dynamic A(object p0, string[] p1) { throw new global::System.NotSupportedException("TlC.A is not part of this build."); }
		public virtual void E(string p0) { throw new global::System.NotSupportedException("TlC.E is not part of this build."); }
		public virtual dynamic R(string p0) { throw new global::System.NotSupportedException("TlC.R is not part of this build."); }
		public static string s(string p0) { throw new global::System.NotSupportedException("TlC.s is not part of this build."); }
		public static string v(string p0) { throw new global::System.NotSupportedException("TlC.v is not part of this build."); }
	}
	internal partial class Tld {
		public Tld() { }
		public Tld(object p0, object p1, global::ft220W.TCv p2) { }
		public virtual bool H() { throw new global::System.NotSupportedException("Tld.H is not part of this build."); }
		public virtual dynamic Q(global::EvdeFen.Sql.SqlReplicateStatement p0, object p1, object p2) { throw new global::System.NotSupportedException("Tld.Q is not part of this build."); }
	}
	internal partial class Tlg {
		public int a;
		public dynamic dxh;
		public bool g;
		public string n;
		public dynamic O;
		public bool w;
		public dynamic x;
	}
	internal partial class Tlk {
		public dynamic a;
		public dynamic A;
		public string b;
		public dynamic d;
		public dynamic dwx;
		public dynamic dwy;
		public dynamic dwz;
		public dynamic dxa;
		public dynamic dxb;
		public bool E;
		public dynamic H;
		public dynamic i;
		public dynamic k;
		public int M;
		public dynamic n;
		public dynamic o;
		public dynamic p;
		public dynamic Q;
		public dynamic R;
		public bool s;
		public dynamic t;
		public dynamic u;
		public dynamic W;
		public dynamic x;
	}
	internal partial class Tll : global::ft220W.TlC {
		public virtual dynamic i() { throw new global::System.NotSupportedException("Tll.i is not part of this build."); }
		public virtual dynamic k() { throw new global::System.NotSupportedException("Tll.k is not part of this build."); }
		public virtual dynamic L() { throw new global::System.NotSupportedException("Tll.L is not part of this build."); }
		public virtual dynamic n() { throw new global::System.NotSupportedException("Tll.n is not part of this build."); }
		public virtual dynamic O(object p0) { throw new global::System.NotSupportedException("Tll.O is not part of this build."); }
		public virtual void u() { throw new global::System.NotSupportedException("Tll.u is not part of this build."); }
	}
	internal partial class Tlm {
		public dynamic i;
	}
	internal partial class TlN {
		public TlN() { }
		public TlN(string p0) { }
		public virtual void A(object p0, object p1) { throw new global::System.NotSupportedException("TlN.A is not part of this build."); }
		public dynamic e;
		public dynamic t;
	}
	internal partial class Tlp : global::ft220W.TlC {
		public virtual dynamic A(string p0, string p1, int p2, global::ft220W.Tsk p3, global::ft220W.Tsk p4, global::ft220W.Tsk p5, bool p6, global::ft220W.Tsk p7, global::ft220W.Tsk p8, string p9) { throw new global::System.NotSupportedException("Tlp.A is not part of this build."); }
		public virtual void A(string p0, string p1, global::ft220W.Tsk p2, global::ft220W.Tsk p3, global::ft220W.Tsk p4, global::ft220W.Tsk p5, global::ft220W.Tsk p6, global::ft220W.Tsk p7, string p8, bool p9, string p10) { throw new global::System.NotSupportedException("Tlp.A is not part of this build."); }
		public virtual dynamic A(string p0, object p1) { throw new global::System.NotSupportedException("Tlp.A is not part of this build."); }
		public virtual void A(string p0, string p1, global::ft220W.Tsk p2, global::ft220W.Tsk p3, global::ft220W.Tsk p4, global::ft220W.Tsk p5, global::ft220W.Tsk p6, global::ft220W.Tsk p7, string p8, global::ft220W.Tsk p9, string p10, global::ft220W.Tsk p11, global::ft220W.Tsk p12, global::ft220W.Tsk p13, global::ft220W.Tsk p14, global::ft220W.Tsk p15, global::ft220W.Tsk p16, global::ft220W.Tsk p17, global::ft220W.Tsk p18, string p19, string p20, global::ft220W.Tsk p21, global::ft220W.Tsk p22, global::ft220W.Tsk p23, global::ft220W.Tsk p24, global::ft220W.Tsk p25, global::ft220W.Tsk p26, bool p27, global::ft220W.Tsk p28) { throw new global::System.NotSupportedException("Tlp.A is not part of this build."); }
		public virtual dynamic A(string p0, string p1, int p2, global::ft220W.Tsk p3) { throw new global::System.NotSupportedException("Tlp.A is not part of this build."); }
		public virtual void B(string p0) { throw new global::System.NotSupportedException("Tlp.B is not part of this build."); }
		public virtual dynamic D(string p0) { throw new global::System.NotSupportedException("Tlp.D is not part of this build."); }
		public virtual dynamic H(int p0) { throw new global::System.NotSupportedException("Tlp.H is not part of this build."); }
		public virtual void i() { throw new global::System.NotSupportedException("Tlp.i is not part of this build."); }
		public virtual dynamic k() { throw new global::System.NotSupportedException("Tlp.k is not part of this build."); }
		public virtual dynamic L() { throw new global::System.NotSupportedException("Tlp.L is not part of this build."); }
		public virtual string n() { throw new global::System.NotSupportedException("Tlp.n is not part of this build."); }
		public virtual dynamic O(object p0) { throw new global::System.NotSupportedException("Tlp.O is not part of this build."); }
		public virtual dynamic P() { throw new global::System.NotSupportedException("Tlp.P is not part of this build."); }
		public virtual dynamic R(string p0) { throw new global::System.NotSupportedException("Tlp.R is not part of this build."); }
		public virtual string R(string p0, string p1, int p2, global::ft220W.Tsk p3, global::ft220W.Tsk p4, global::ft220W.Tsk p5, bool p6, global::ft220W.Tsk p7, global::ft220W.Tsk p8, string p9) { throw new global::System.NotSupportedException("Tlp.R is not part of this build."); }
		public virtual string R(string p0, object[] p1) { throw new global::System.NotSupportedException("Tlp.R is not part of this build."); }
		public virtual void u() { throw new global::System.NotSupportedException("Tlp.u is not part of this build."); }
		public virtual void v() { throw new global::System.NotSupportedException("Tlp.v is not part of this build."); }
		public virtual dynamic x(string p0) { throw new global::System.NotSupportedException("Tlp.x is not part of this build."); }
		public virtual dynamic y(global::ft220W.TXs p0) { throw new global::System.NotSupportedException("Tlp.y is not part of this build."); }
	}
	internal partial class TlQ {
		public virtual void er() { throw new global::System.NotSupportedException("TlQ.er is not part of this build."); }
		public virtual void pK(int p0) { throw new global::System.NotSupportedException("TlQ.pK is not part of this build."); }
		public static global::ft220W.TlQ v(string p0, int p1) { throw new global::System.NotSupportedException("TlQ.v is not part of this build."); }
	}
	internal partial class Tls {
		public static string A(string p0) { throw new global::System.NotSupportedException("Tls.A is not part of this build."); }
		public static void A(string p0, object p1) { throw new global::System.NotSupportedException("Tls.A is not part of this build."); }
		public static bool B(string p0, object p1) { throw new global::System.NotSupportedException("Tls.B is not part of this build."); }
		public static string C(object p0) { throw new global::System.NotSupportedException("Tls.C is not part of this build."); }
		public static dynamic D(string p0) { throw new global::System.NotSupportedException("Tls.D is not part of this build."); }
		public static global::ft220W.TXv E(global::ft220W.TNv p0, string p1, string p2) { throw new global::System.NotSupportedException("Tls.E is not part of this build."); }
		public static dynamic H(string p0) { throw new global::System.NotSupportedException("Tls.H is not part of this build."); }
		public static string j(object p0, string p1) { throw new global::System.NotSupportedException("Tls.j is not part of this build."); }
		public static global::ft220W.TgE L(global::ft220W.TNv p0, string p1, string p2) { throw new global::System.NotSupportedException("Tls.L is not part of this build."); }
		public static dynamic lA(global::ft220W.TNv p0, string p1) { throw new global::System.NotSupportedException("Tls.lA is not part of this build."); }
		public static global::ft220W.Tlg lB(string p0, object p1) { throw new global::System.NotSupportedException("Tls.lB is not part of this build."); }
		public static bool lE(object p0, global::ft220W.TNC p1) { throw new global::System.NotSupportedException("Tls.lE is not part of this build."); }
		public static global::ft220W.dQo lf(object p0, object p1) { throw new global::System.NotSupportedException("Tls.lf is not part of this build."); }
		public static bool lI(object p0, string p1) { throw new global::System.NotSupportedException("Tls.lI is not part of this build."); }
		public static string lK(global::ft220W.TNv p0, string p1) { throw new global::System.NotSupportedException("Tls.lK is not part of this build."); }
		public static string ln(string p0, object p1) { throw new global::System.NotSupportedException("Tls.ln is not part of this build."); }
		public static string m() { throw new global::System.NotSupportedException("Tls.m is not part of this build."); }
		public static bool m(string p0, object p1) { throw new global::System.NotSupportedException("Tls.m is not part of this build."); }
		public static string O(object p0) { throw new global::System.NotSupportedException("Tls.O is not part of this build."); }
		public static dynamic P(string p0) { throw new global::System.NotSupportedException("Tls.P is not part of this build."); }
		public static string P(string p0, global::ft220W.TNC p1) { throw new global::System.NotSupportedException("Tls.P is not part of this build."); }
		public static bool Q(object p0) { throw new global::System.NotSupportedException("Tls.Q is not part of this build."); }
		public static dynamic QT(string p0) { throw new global::System.NotSupportedException("Tls.QT is not part of this build."); }
		public static global::ft220W.Tlg TA(object p0) { throw new global::System.NotSupportedException("Tls.TA is not part of this build."); }
		public static string TD(string p0) { throw new global::System.NotSupportedException("Tls.TD is not part of this build."); }
		public static string TF(string p0) { throw new global::System.NotSupportedException("Tls.TF is not part of this build."); }
		public static string TG(string p0) { throw new global::System.NotSupportedException("Tls.TG is not part of this build."); }
		public static string TO(string p0) { throw new global::System.NotSupportedException("Tls.TO is not part of this build."); }
		public static string TQ(object p0) { throw new global::System.NotSupportedException("Tls.TQ is not part of this build."); }
		public static string Tv(object p0) { throw new global::System.NotSupportedException("Tls.Tv is not part of this build."); }
		public static bool Ty(string p0) { throw new global::System.NotSupportedException("Tls.Ty is not part of this build."); }
		public static dynamic u(object p0, string p1, string p2) { throw new global::System.NotSupportedException("Tls.u is not part of this build."); }
		public static global::ft220W.TgE W(global::ft220W.TNv p0, string p1, string p2, string p3) { throw new global::System.NotSupportedException("Tls.W is not part of this build."); }
		public static string y() { throw new global::System.NotSupportedException("Tls.y is not part of this build."); }
		public static string y(object p0) { throw new global::System.NotSupportedException("Tls.y is not part of this build."); }
		public static int z(string p0) { throw new global::System.NotSupportedException("Tls.z is not part of this build."); }
	}
	internal partial class TlX {
		public static string a;
		public static object c;
		public static object E;
		public static object G;
		public static dynamic H;
		public static object K;
		public static object l;
		public static object N;
		public static dynamic o;
		public static dynamic P;
		public static object q;
		public static object R;
		public static object s;
		public static object t;
		public static object U;
		public static object v;
		public static object w;
		public static object x;
	}
	internal partial class TlY : global::ft220W.TlC {
		public virtual dynamic i() { throw new global::System.NotSupportedException("TlY.i is not part of this build."); }
		public virtual dynamic k() { throw new global::System.NotSupportedException("TlY.k is not part of this build."); }
		public virtual dynamic L() { throw new global::System.NotSupportedException("TlY.L is not part of this build."); }
		public virtual dynamic n() { throw new global::System.NotSupportedException("TlY.n is not part of this build."); }
		public virtual dynamic O(object p0) { throw new global::System.NotSupportedException("TlY.O is not part of this build."); }
		public virtual void u() { throw new global::System.NotSupportedException("TlY.u is not part of this build."); }
	}
	internal partial class Tlz {
		public static bool B(int p0) { throw new global::System.NotSupportedException("Tlz.B is not part of this build."); }
		public static dynamic x(dynamic p0) { throw new global::System.NotSupportedException("Tlz.x is not part of this build."); }
	}
	internal partial class Tmg {
		public static string Q(global::System.Exception p0) { throw new global::System.NotSupportedException("Tmg.Q is not part of this build."); }
	}
	internal partial class Tmm {
		public static void A(object p0, int p1) { throw new global::System.NotSupportedException("Tmm.A is not part of this build."); }
	}
	internal partial class TmR {
		public static global::ft220W.Tsa j() { throw new global::System.NotSupportedException("TmR.j is not part of this build."); }
	}
	internal partial class TmT {
		public virtual void A(object p0, global::ft220W.TNC p1, object p2) { throw new global::System.NotSupportedException("TmT.A is not part of this build."); }
	}
	internal partial class TmU : global::ft220W.TgE {
		public TmU() { }
		public TmU(string p0, object p1) { }
		public virtual void i() { throw new global::System.NotSupportedException("TmU.i is not part of this build."); }
		public virtual void P(global::ft220W.IProviderStream p0) { throw new global::System.NotSupportedException("TmU.P is not part of this build."); }
	}
	internal partial class Tmw {
		public virtual string A(global::ft220W.TNh p0, object p1) { throw new global::System.NotSupportedException("Tmw.A is not part of this build."); }
	}
	internal partial class TNa {
		public virtual void og(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("TNa.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TNa.oY is not part of this build."); }
	}
	internal partial class TNB {
		public virtual global::ft220W.TNh n() { throw new global::System.NotSupportedException("TNB.n is not part of this build."); }
	}
	internal partial class TNC {
		public TNC() { }
		public TNC(string p0) { }
		public TNC(string p0, bool p1, bool p2) { }
		public virtual void A() { throw new global::System.NotSupportedException("TNC.A is not part of this build."); }
		public virtual bool C() { throw new global::System.NotSupportedException("TNC.C is not part of this build."); }
		public virtual global::ft220W.dQh ea() { throw new global::System.NotSupportedException("TNC.ea is not part of this build."); }
		public dynamic eec;
		public virtual string L(object p0, bool p1) { throw new global::System.NotSupportedException("TNC.L is not part of this build."); }
		public virtual int lb(string p0) { throw new global::System.NotSupportedException("TNC.lb is not part of this build."); }
		public virtual global::ft220W.dQo lr(string p0) { throw new global::System.NotSupportedException("TNC.lr is not part of this build."); }
		public virtual dynamic lU(object p0) { throw new global::System.NotSupportedException("TNC.lU is not part of this build."); }
		public virtual void lX(bool p0) { throw new global::System.NotSupportedException("TNC.lX is not part of this build."); }
		public virtual void oe(object p0) { throw new global::System.NotSupportedException("TNC.oe is not part of this build."); }
		public virtual void oK(string p0) { throw new global::System.NotSupportedException("TNC.oK is not part of this build."); }
		public virtual void ol(bool p0) { throw new global::System.NotSupportedException("TNC.ol is not part of this build."); }
		public virtual void op(string p0) { throw new global::System.NotSupportedException("TNC.op is not part of this build."); }
		public virtual void op(object p0) { throw new global::System.NotSupportedException("TNC.op is not part of this build."); }
		public virtual string oq(string p0) { throw new global::System.NotSupportedException("TNC.oq is not part of this build."); }
		public virtual void oZ(global::ft220W.dQo p0) { throw new global::System.NotSupportedException("TNC.oZ is not part of this build."); }
		public virtual dynamic Q() { throw new global::System.NotSupportedException("TNC.Q is not part of this build."); }
		public virtual string rI(string p0, bool p1, int p2) { throw new global::System.NotSupportedException("TNC.rI is not part of this build."); }
		public virtual void rU(string p0, object p1, int p2) { throw new global::System.NotSupportedException("TNC.rU is not part of this build."); }
		public virtual global::ft220W.dQo Yb(string p0, bool p1) { throw new global::System.NotSupportedException("TNC.Yb is not part of this build."); }
		public virtual global::ft220W.dQo Yb(object p0, bool p1) { throw new global::System.NotSupportedException("TNC.Yb is not part of this build."); }
		public virtual void Yc(string p0, global::ft220W.dQo p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yc(object p0, global::ft220W.dQo p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yc(object p0, object p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yc(object p0, string p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yc(string p0, object p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yc(string p0, string p1) { throw new global::System.NotSupportedException("TNC.Yc is not part of this build."); }
		public virtual void Yg(string p0, string p1) { throw new global::System.NotSupportedException("TNC.Yg is not part of this build."); }
		public virtual void YI(global::ft220W.TNC p0, bool p1) { throw new global::System.NotSupportedException("TNC.YI is not part of this build."); }
		public virtual void YI(object p0, bool p1) { throw new global::System.NotSupportedException("TNC.YI is not part of this build."); }
		public virtual global::ft220W.TNC YJ(string p0, bool p1) { throw new global::System.NotSupportedException("TNC.YJ is not part of this build."); }
		public virtual string YN(string p0, bool p1) { throw new global::System.NotSupportedException("TNC.YN is not part of this build."); }
		public virtual global::ft220W.dQo Yr(string p0, bool p1) { throw new global::System.NotSupportedException("TNC.Yr is not part of this build."); }
		public virtual global::ft220W.dQo Yr(object p0, bool p1) { throw new global::System.NotSupportedException("TNC.Yr is not part of this build."); }
		public virtual void YT(string p0, string p1) { throw new global::System.NotSupportedException("TNC.YT is not part of this build."); }
		public virtual void YT(object p0, object p1) { throw new global::System.NotSupportedException("TNC.YT is not part of this build."); }
		public virtual int YU(string p0, bool p1) { throw new global::System.NotSupportedException("TNC.YU is not part of this build."); }
		public virtual int YU(object p0, bool p1) { throw new global::System.NotSupportedException("TNC.YU is not part of this build."); }
		public virtual void Yw(string p0, string p1) { throw new global::System.NotSupportedException("TNC.Yw is not part of this build."); }
		public virtual bool YX(string p0, string p1) { throw new global::System.NotSupportedException("TNC.YX is not part of this build."); }
		public virtual void YY(string p0, string p1) { throw new global::System.NotSupportedException("TNC.YY is not part of this build."); }
		public virtual void YY(string p0, object p1) { throw new global::System.NotSupportedException("TNC.YY is not part of this build."); }
		public static global::ft220W.TNC B(global::ft220W.TNC p0, bool p1) { throw new global::System.NotSupportedException("TNC.B is not part of this build."); }
		public static dynamic F(global::ft220W.TNC p0, bool p1) { throw new global::System.NotSupportedException("TNC.F is not part of this build."); }
	}
	internal partial class TNg {
		public static void Q(dynamic p0) { throw new global::System.NotSupportedException("TNg.Q is not part of this build."); }
	}
	internal partial class TNJ {
		public static object e;
		public static object g;
		public static object t;
	}
	internal partial class TNk : global::ft220W.ENR {
		public virtual void cK(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TNk.cK is not part of this build."); }
		public virtual global::ft220W.Tla[] cZ(string p0, string p1, string p2) { throw new global::System.NotSupportedException("TNk.cZ is not part of this build."); }
		public virtual long hb(string p0) { throw new global::System.NotSupportedException("TNk.hb is not part of this build."); }
		public virtual string hN(string p0) { throw new global::System.NotSupportedException("TNk.hN is not part of this build."); }
		public virtual bool Xe(string p0, string p1) { throw new global::System.NotSupportedException("TNk.Xe is not part of this build."); }
		public virtual void Xl(string p0, string p1) { throw new global::System.NotSupportedException("TNk.Xl is not part of this build."); }
		public virtual dynamic XV(string p0, string p1) { throw new global::System.NotSupportedException("TNk.XV is not part of this build."); }
	}
	internal partial class TNm {
		public TNm() { }
		public TNm(string p0, string p1, string p2, string p3) { }
		public TNm(string p0, string p1, string p2, string p3, string[] p4) { }
		public virtual string A(global::ft220W.TXs p0) { throw new global::System.NotSupportedException("TNm.A is not part of this build."); }
		public virtual string k(string p0) { throw new global::System.NotSupportedException("TNm.k is not part of this build."); }
		public virtual bool P(object p0) { throw new global::System.NotSupportedException("TNm.P is not part of this build."); }
		public static dynamic O(string p0, string p1) { throw new global::System.NotSupportedException("TNm.O is not part of this build."); }
	}
	internal partial class TNN {
		public bool eew;
		public virtual void og(object p0) { throw new global::System.NotSupportedException("TNN.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TNN.oY is not part of this build."); }
	}
	internal partial class TNo {
		public string a;
		public global::ft220W.Tsk E;
		public global::ft220W.TXs eci;
		public virtual string eg() { throw new global::System.NotSupportedException("TNo.eg is not part of this build."); }
		public object F;
		public dynamic g;
		public global::ft220W.Tsk M;
		protected internal virtual bool od(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TNo.od is not part of this build."); }
		protected internal virtual void oM(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("TNo.oM is not part of this build."); }
		public string u;
		public object Y;
		public static bool t(global::ft220W.CheckKeyword p0, global::ft220W.TNv p1) { throw new global::System.NotSupportedException("TNo.t is not part of this build."); }
	}
	internal partial class TNs : global::ft220W.ENh {
		public TNs() { }
		public TNs(global::ft220W.ScriptConnection p0, object p1, global::ft220W.ENI p2) { }
	}
	internal partial class TNv {
		public dynamic a;
		public virtual global::ft220W.TNC A() { throw new global::System.NotSupportedException("TNv.A is not part of this build."); }
		public virtual global::ft220W.TNC A(string p0) { throw new global::System.NotSupportedException("TNv.A is not part of this build."); }
		public virtual global::ft220W.TNC C() { throw new global::System.NotSupportedException("TNv.C is not part of this build."); }
		public virtual void C(object p0) { throw new global::System.NotSupportedException("TNv.C is not part of this build."); }
		public virtual void C(string p0, object p1, object p2, object p3, object p4) { throw new global::System.NotSupportedException("TNv.C is not part of this build."); }
		public virtual void D(object p0) { throw new global::System.NotSupportedException("TNv.D is not part of this build."); }
		public dynamic edl;
		public dynamic edq;
		public global::ft220W.IProviderStream edr;
		public dynamic eds;
		public virtual dynamic F() { throw new global::System.NotSupportedException("TNv.F is not part of this build."); }
		public dynamic g;
		public virtual global::ft220W.TNC G() { throw new global::System.NotSupportedException("TNv.G is not part of this build."); }
		public virtual void G(global::ft220W.TYw p0) { throw new global::System.NotSupportedException("TNv.G is not part of this build."); }
		public virtual dynamic GC(string p0) { throw new global::System.NotSupportedException("TNv.GC is not part of this build."); }
		public virtual void GD(object p0) { throw new global::System.NotSupportedException("TNv.GD is not part of this build."); }
		public virtual void Gf(object p0) { throw new global::System.NotSupportedException("TNv.Gf is not part of this build."); }
		public virtual void Gh(global::ft220W.TNC p0) { throw new global::System.NotSupportedException("TNv.Gh is not part of this build."); }
		public virtual void Gk(global::ft220W.CallKeyword p0) { throw new global::System.NotSupportedException("TNv.Gk is not part of this build."); }
		public virtual string GM(string p0) { throw new global::System.NotSupportedException("TNv.GM is not part of this build."); }
		public virtual void GN(object p0) { throw new global::System.NotSupportedException("TNv.GN is not part of this build."); }
		public virtual void GR(global::ft220W.TNC p0) { throw new global::System.NotSupportedException("TNv.GR is not part of this build."); }
		public virtual void GS(global::ft220W.TNC p0) { throw new global::System.NotSupportedException("TNv.GS is not part of this build."); }
		public virtual void GT(global::ft220W.TNC p0) { throw new global::System.NotSupportedException("TNv.GT is not part of this build."); }
		public virtual global::ft220W.TNC Gu(object p0) { throw new global::System.NotSupportedException("TNv.Gu is not part of this build."); }
		public virtual dynamic GW(string p0) { throw new global::System.NotSupportedException("TNv.GW is not part of this build."); }
		public virtual global::ft220W.TgE GY(string p0) { throw new global::System.NotSupportedException("TNv.GY is not part of this build."); }
		public virtual global::ft220W.dQo H(global::ft220W.TsX p0, global::ft220W.TNC p1, global::ft220W.TNC p2, global::ft220W.TNC p3) { throw new global::System.NotSupportedException("TNv.H is not part of this build."); }
		public virtual global::ft220W.IProviderStream i() { throw new global::System.NotSupportedException("TNv.i is not part of this build."); }
		public virtual dynamic i(string p0) { throw new global::System.NotSupportedException("TNv.i is not part of this build."); }
		public virtual dynamic k(string p0) { throw new global::System.NotSupportedException("TNv.k is not part of this build."); }
		public virtual global::ft220W.TXw L() { throw new global::System.NotSupportedException("TNv.L is not part of this build."); }
		public virtual global::ft220W.TNC L(object p0) { throw new global::System.NotSupportedException("TNv.L is not part of this build."); }
		public virtual object n(string p0, string p1, string[] p2) { throw new global::System.NotSupportedException("TNv.n is not part of this build."); }
		public virtual void n(string p0, global::ft220W.TNC p1, global::ft220W.Esa p2, global::ft220W.TNC p3, global::ft220W.TNC p4) { throw new global::System.NotSupportedException("TNv.n is not part of this build."); }
		public virtual dynamic O(string p0) { throw new global::System.NotSupportedException("TNv.O is not part of this build."); }
		public virtual void Qd() { throw new global::System.NotSupportedException("TNv.Qd is not part of this build."); }
		public virtual dynamic Qe() { throw new global::System.NotSupportedException("TNv.Qe is not part of this build."); }
		public virtual void QJ() { throw new global::System.NotSupportedException("TNv.QJ is not part of this build."); }
		public virtual void QK() { throw new global::System.NotSupportedException("TNv.QK is not part of this build."); }
		public virtual global::ft220W.IProviderStream Qo() { throw new global::System.NotSupportedException("TNv.Qo is not part of this build."); }
		public virtual void QQ() { throw new global::System.NotSupportedException("TNv.QQ is not part of this build."); }
		public virtual void QR() { throw new global::System.NotSupportedException("TNv.QR is not part of this build."); }
		public virtual global::ft220W.dQo QS() { throw new global::System.NotSupportedException("TNv.QS is not part of this build."); }
		public virtual dynamic R(string p0) { throw new global::System.NotSupportedException("TNv.R is not part of this build."); }
		public virtual global::ft220W.TNv R(object p0, object p1, object p2) { throw new global::System.NotSupportedException("TNv.R is not part of this build."); }
		public virtual dynamic t() { throw new global::System.NotSupportedException("TNv.t is not part of this build."); }
		public virtual void u(global::ft220W.TYw p0) { throw new global::System.NotSupportedException("TNv.u is not part of this build."); }
		public virtual global::ft220W.TNC v() { throw new global::System.NotSupportedException("TNv.v is not part of this build."); }
		public virtual void v(string p0, object p1) { throw new global::System.NotSupportedException("TNv.v is not part of this build."); }
		public dynamic w;
		public virtual bool W(int p0) { throw new global::System.NotSupportedException("TNv.W is not part of this build."); }
		public dynamic X;
		public virtual global::ft220W.TNC x(string p0) { throw new global::System.NotSupportedException("TNv.x is not part of this build."); }
		public virtual void y(object p0, global::ft220W.ENT p1) { throw new global::System.NotSupportedException("TNv.y is not part of this build."); }
		public virtual void y(global::ft220W.ENJ p0, object p1, global::ft220W.TXw p2, object p3, object p4) { throw new global::System.NotSupportedException("TNv.y is not part of this build."); }
		public virtual dynamic z(string p0) { throw new global::System.NotSupportedException("TNv.z is not part of this build."); }
	}
	internal partial class TNX : global::ft220W.ENI {
		public TNX() { }
		public TNX(object p0) { }
		public virtual void be(string p0, string p1, int p2) { throw new global::System.NotSupportedException("TNX.be is not part of this build."); }
		public virtual string hr(string p0) { throw new global::System.NotSupportedException("TNX.hr is not part of this build."); }
		public virtual int hT(string p0) { throw new global::System.NotSupportedException("TNX.hT is not part of this build."); }
		public virtual void hX(string p0) { throw new global::System.NotSupportedException("TNX.hX is not part of this build."); }
		public virtual dynamic i() { throw new global::System.NotSupportedException("TNX.i is not part of this build."); }
		public virtual bool m() { throw new global::System.NotSupportedException("TNX.m is not part of this build."); }
		public virtual void Q(bool p0) { throw new global::System.NotSupportedException("TNX.Q is not part of this build."); }
		public virtual void Tf(string p0, string p1) { throw new global::System.NotSupportedException("TNX.Tf is not part of this build."); }
		public virtual string TJ(string p0, int p1) { throw new global::System.NotSupportedException("TNX.TJ is not part of this build."); }
	}
	internal enum Toa {
		QQ,
		Qc,
		Qf,
		Qs,
		Qx,
		qC,
		qT,
		qh
	}
	internal partial class ToF : global::ft220W.TER {
		public virtual void O(int p0) { throw new global::System.NotSupportedException("ToF.O is not part of this build."); }
		public virtual void s(int p0) { throw new global::System.NotSupportedException("ToF.s is not part of this build."); }
		public static object x(string p0, int[] p1) { throw new global::System.NotSupportedException("ToF.x is not part of this build."); }
	}
	internal partial class ToI {
		public virtual global::ft220W.dQC<global::ft220W.ENI> C(string p0) { throw new global::System.NotSupportedException("ToI.C is not part of this build."); }
		public virtual global::ft220W.dQC<global::ft220W.ENI> D() { throw new global::System.NotSupportedException("ToI.D is not part of this build."); }
		public virtual void k(object p0, global::EvdeFen.Sql.SqlParser p1, global::EvdeFen.Sql.IResultSet p2) { throw new global::System.NotSupportedException("ToI.k is not part of this build."); }
		public virtual object L() { throw new global::System.NotSupportedException("ToI.L is not part of this build."); }
	}
	internal partial class Tok {
		public static object XN(object p0, int p1) { throw new global::System.NotSupportedException("Tok.XN is not part of this build."); }
		public static int XU(dynamic p0, int p1) { throw new global::System.NotSupportedException("Tok.XU is not part of this build."); }
	}
	internal partial class ToN {
		public static global::ft220W.ENI[] g(object p0, object p1, string p2, string p3, bool p4, bool p5) { throw new global::System.NotSupportedException("ToN.g is not part of this build."); }
	}
	internal partial class ToQ {
		public virtual dynamic ol() { throw new global::System.NotSupportedException("ToQ.ol is not part of this build."); }
	}
	internal partial class ToR : global::System.Exception {
		public ToR() { }
	}
	internal partial class ToY {
		public virtual dynamic CreateStatement(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("ToY.CreateStatement is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet ExecuteQuery(object p0, object p1, object p2) { throw new global::System.NotSupportedException("ToY.ExecuteQuery is not part of this build."); }
		public virtual void j(global::EvdeFen.Sql.SqlDropStatement p0) { throw new global::System.NotSupportedException("ToY.j is not part of this build."); }
		public virtual void k(global::EvdeFen.Sql.SqlCreateTableStatement p0) { throw new global::System.NotSupportedException("ToY.k is not part of this build."); }
		public virtual void u(global::EvdeFen.Sql.SqlDeleteStatement p0) { throw new global::System.NotSupportedException("ToY.u is not part of this build."); }
	}
	internal enum Toz {
		qQ,
		qw
	}
	internal partial class TpN {
		public virtual global::ft220W.TCh V(global::EvdeFen.Sql.IResultSet p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("TpN.V is not part of this build."); }
	}
	internal partial class Tpz : global::System.Exception {
	}
	internal partial class TQC {
		public dynamic omT;
	}
	internal partial class TQE {
		public virtual global::EvdeFen.Sql.IQueryEvaluationResult CanExecute(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("TQE.CanExecute is not part of this build."); }
		protected internal virtual bool dK(global::EvdeFen.Sql.SqlExpression p0) { throw new global::System.NotSupportedException("TQE.dK is not part of this build."); }
		public dynamic dmy;
		protected internal virtual global::EvdeFen.Sql.IQueryEvaluationResult dV(global::EvdeFen.Sql.SqlQueryStatement p0) { throw new global::System.NotSupportedException("TQE.dV is not part of this build."); }
		protected internal virtual bool dZ(global::EvdeFen.Sql.SqlOrderSpec p0) { throw new global::System.NotSupportedException("TQE.dZ is not part of this build."); }
		public virtual void F(object p0, global::EvdeFen.Sql.OperationRank p1) { throw new global::System.NotSupportedException("TQE.F is not part of this build."); }
		protected internal virtual bool MI(global::EvdeFen.Sql.SqlColumn p0) { throw new global::System.NotSupportedException("TQE.MI is not part of this build."); }
		public dynamic N;
	}
	internal interface TQl {
	}
	internal partial class TQQ {
		public virtual global::EvdeFen.Sql.IQueryEvaluationResult CanExecute(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("TQQ.CanExecute is not part of this build."); }
		protected internal virtual bool de(global::EvdeFen.Sql.SqlExpression p0) { throw new global::System.NotSupportedException("TQQ.de is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IQueryEvaluationResult dl(global::EvdeFen.Sql.SqlQueryStatement p0) { throw new global::System.NotSupportedException("TQQ.dl is not part of this build."); }
		public dynamic dme;
	}
	internal interface TQs {
		global::EvdeFen.Sql.ColumnInfo[] cd(string p0, string p1, string p2);
		global::EvdeFen.Sql.SpInfo[] ch(string p0, string p1, string p2);
		global::EvdeFen.Sql.SpParameterInfo[] cM(string p0, string p1, string p2);
		global::EvdeFen.Sql.PrimaryKeyInfo[] cq(string p0, string p1, string p2);
		global::EvdeFen.Sql.IndexInfo[] cS(string p0, string p1, string p2);
		global::EvdeFen.Sql.ForeignKeyInfo[] Nb(string p0, string p1, string p2, int p3);
		void Nc(string p0, string p1, string p2, global::EvdeFen.Sql.SpInfo[] p3);
		global::EvdeFen.Sql.TableInfo[] NN(string p0, string p1, string p2, string[] p3);
		void Nr(string p0, string p1, string p2, global::EvdeFen.Sql.ColumnInfo[] p3);
		void NT(string p0, string p1, string p2, global::EvdeFen.Sql.SpParameterInfo[] p3);
		void Nw(string p0, string p1, string p2, global::EvdeFen.Sql.IndexInfo[] p3);
		void NX(string p0, string p1, string p2, global::EvdeFen.Sql.PrimaryKeyInfo[] p3);
		global::EvdeFen.Sql.CatalogInfo[] pq();
		void qI(global::EvdeFen.Sql.CatalogInfo[] p0);
		global::EvdeFen.Sql.SchemaInfo[] SZ(string p0);
		void Ub(string p0, string p1, string p2, string[] p3, global::EvdeFen.Sql.TableInfo[] p4);
		void Uc(string p0, string p1, string p2, int p3, global::EvdeFen.Sql.ForeignKeyInfo[] p4);
		void wf(string p0, global::EvdeFen.Sql.SchemaInfo[] p1);
	}
	internal partial class TRY {
	internal partial class TD {
		public dynamic dqp;
		public dynamic m;
		public dynamic Y;
	}
	}
	internal partial class Tsa {
		public virtual dynamic i() { throw new global::System.NotSupportedException("Tsa.i is not part of this build."); }
		public virtual string J() { throw new global::System.NotSupportedException("Tsa.J is not part of this build."); }
		public virtual dynamic N() { throw new global::System.NotSupportedException("Tsa.N is not part of this build."); }
		public virtual bool n(string p0) { throw new global::System.NotSupportedException("Tsa.n is not part of this build."); }
		public virtual bool R() { throw new global::System.NotSupportedException("Tsa.R is not part of this build."); }
	}
	internal partial class TsB {
		public string Y;
	}
	internal partial class Tsg {
		public virtual void og(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("Tsg.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("Tsg.oY is not part of this build."); }
	}
	internal partial class Tsm {
		public virtual void og(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("Tsm.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("Tsm.oY is not part of this build."); }
	}
	internal partial class TsN : global::ft220W.TgE {
		public TsN() { }
		public TsN(string p0) { }
		public TsN(string p0, string p1) { }
		public global::ft220W.TXs a;
		public virtual void B(object p0, object p1, object p2, object p3, object p4) { throw new global::System.NotSupportedException("TsN.B is not part of this build."); }
		public virtual void D() { throw new global::System.NotSupportedException("TsN.D is not part of this build."); }
		public virtual void oo(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TsN.oo is not part of this build."); }
		public virtual bool t() { throw new global::System.NotSupportedException("TsN.t is not part of this build."); }
	}
	internal partial class Tso {
		public static dynamic A(string p0, string p1, bool p2, bool p3) { throw new global::System.NotSupportedException("Tso.A is not part of this build."); }
		public static byte[] E(string p0) { throw new global::System.NotSupportedException("Tso.E is not part of this build."); }
		public static bool H(string p0, string p1) { throw new global::System.NotSupportedException("Tso.H is not part of this build."); }
		public static dynamic H(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("Tso.H is not part of this build."); }
		public static dynamic i(byte[] p0) { throw new global::System.NotSupportedException("Tso.i is not part of this build."); }
		public static byte[] L(string p0) { throw new global::System.NotSupportedException("Tso.L is not part of this build."); }
	}
	internal partial class TsQ {
		public virtual object Clone() { throw new global::System.NotSupportedException("TsQ.Clone is not part of this build."); }
	}
	internal partial class TsR {
		public virtual void og(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("TsR.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TsR.oY is not part of this build."); }
	}
	internal partial class Tsv : global::ft220W.TNN {
	}
	internal partial class TsX {
		public TsX() { }
		public TsX(object p0, string p1) { }
		public TsX(global::ft220W.TNv p0, string p1, object p2) { }
		public dynamic J;
		public dynamic M;
		public bool p;
		public dynamic r;
		public virtual dynamic t(int p0) { throw new global::System.NotSupportedException("TsX.t is not part of this build."); }
		public virtual int v() { throw new global::System.NotSupportedException("TsX.v is not part of this build."); }
		public virtual void x(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TsX.x is not part of this build."); }
		public static dynamic c;
		public static dynamic h;
	}
	internal partial class TTl : global::System.Exception {
		public TTl() { }
		public TTl(string p0, string p1) { }
	}
	internal partial class TTp {
		public static dynamic f;
	}
	internal partial class MetadataCache {
		public MetadataCache() { }
		public virtual void B(global::ft220W.Toa p0, global::ft220W.Toz p1) { throw new global::System.NotSupportedException("MetadataCache.B is not part of this build."); }
		public virtual global::EvdeFen.Sql.ForeignKeyInfo[] G(string p0, string p1, string p2, global::ft220W.Toa p3) { throw new global::System.NotSupportedException("MetadataCache.G is not part of this build."); }
		public virtual bool L(global::ft220W.Toa p0, string p1, string p2, string p3) { throw new global::System.NotSupportedException("MetadataCache.L is not part of this build."); }
		public virtual void L(string p0, string p1, string p2, int p3, global::EvdeFen.Sql.ForeignKeyInfo[] p4) { throw new global::System.NotSupportedException("MetadataCache.L is not part of this build."); }
		public virtual void O() { throw new global::System.NotSupportedException("MetadataCache.O is not part of this build."); }
		public virtual void P() { throw new global::System.NotSupportedException("MetadataCache.P is not part of this build."); }
		public virtual global::EvdeFen.Sql.PrimaryKeyInfo[] pr(string p0, string p1, string p2) { throw new global::System.NotSupportedException("MetadataCache.pr is not part of this build."); }
		public virtual void x(string p0, string p1, string p2, global::EvdeFen.Sql.PrimaryKeyInfo[] p3) { throw new global::System.NotSupportedException("MetadataCache.x is not part of this build."); }
	}
	internal partial class TTU {
		public virtual global::EvdeFen.Sql.ColumnInfo[] A() { throw new global::System.NotSupportedException("TTU.A is not part of this build."); }
		public virtual void C(global::EvdeFen.Sql.SqlColumn p0) { throw new global::System.NotSupportedException("TTU.C is not part of this build."); }
		public virtual dynamic i() { throw new global::System.NotSupportedException("TTU.i is not part of this build."); }
		public virtual int t(string p0) { throw new global::System.NotSupportedException("TTU.t is not part of this build."); }
		public virtual void W(global::ft220W.dQo p0) { throw new global::System.NotSupportedException("TTU.W is not part of this build."); }
	}
	internal partial class TUC : global::ft220W.StatementExecutor {
		public dynamic d;
		public dynamic dhz;
		public bool dia;
		public int dqt;
		public global::ft220W.dQB<string, global::ft220W.osa> H;
		public virtual global::EvdeFen.Sql.IResultSet i(global::EvdeFen.Sql.SqlParser p0, object p1) { throw new global::System.NotSupportedException("TUC.i is not part of this build."); }
		protected internal virtual bool lT() { throw new global::System.NotSupportedException("TUC.lT is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.SqlTable RotateEvent() { throw new global::System.NotSupportedException("TUC.lw is not part of this build."); }
		protected internal virtual bool lX() { throw new global::System.NotSupportedException("TUC.lX is not part of this build."); }
		protected internal virtual int lY() { throw new global::System.NotSupportedException("TUC.lY is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet m(global::EvdeFen.Sql.SqlParser p0, object p1) { throw new global::System.NotSupportedException("TUC.m is not part of this build."); }
		public virtual dynamic P() { throw new global::System.NotSupportedException("TUC.P is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] P(object p0) { throw new global::System.NotSupportedException("TUC.P is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataMetadata PB() { throw new global::System.NotSupportedException("TUC.PB is not part of this build."); }
		public virtual dynamic Pi() { throw new global::System.NotSupportedException("TUC.Pi is not part of this build."); }
		public virtual void Pv() { throw new global::System.NotSupportedException("TUC.Pv is not part of this build."); }
		protected internal virtual void qM() { throw new global::System.NotSupportedException("TUC.qM is not part of this build."); }
		public virtual bool qZ() { throw new global::System.NotSupportedException("TUC.qZ is not part of this build."); }
		public virtual void Sw(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("TUC.Sw is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet W() { throw new global::System.NotSupportedException("TUC.W is not part of this build."); }
		public int x;
		protected internal virtual int XN(global::EvdeFen.Sql.IDataMetadata p0, global::EvdeFen.Sql.SqlStatement p1) { throw new global::System.NotSupportedException("TUC.XN is not part of this build."); }
		protected internal virtual string XU(global::EvdeFen.Sql.SqlCollection<global::EvdeFen.Sql.SqlColumn> p0, global::EvdeFen.Sql.ColumnInfo[] p1) { throw new global::System.NotSupportedException("TUC.XU is not part of this build."); }
		public dynamic Y;
		public virtual void y() { throw new global::System.NotSupportedException("TUC.y is not part of this build."); }
		public static dynamic olF;
	}
	internal partial class QueryExecutor : global::ft220W.StatementExecutor {
		public dynamic c;
		public dynamic d;
		public dynamic dhz;
		public dynamic H;
		public virtual void i(object p0) { throw new global::System.NotSupportedException("QueryExecutor.i is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet lr() { throw new global::System.NotSupportedException("QueryExecutor.lr is not part of this build."); }
		public virtual void m(object p0) { throw new global::System.NotSupportedException("QueryExecutor.m is not part of this build."); }
		public virtual void Q(global::EvdeFen.Sql.SqlParser p0) { throw new global::System.NotSupportedException("QueryExecutor.Q is not part of this build."); }
		public virtual void qd() { throw new global::System.NotSupportedException("QueryExecutor.qd is not part of this build."); }
		public virtual void qh() { throw new global::System.NotSupportedException("QueryExecutor.qh is not part of this build."); }
		public virtual void qp() { throw new global::System.NotSupportedException("QueryExecutor.qp is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IResultSet qq() { throw new global::System.NotSupportedException("QueryExecutor.qq is not part of this build."); }
		protected internal virtual void qS() { throw new global::System.NotSupportedException("QueryExecutor.qS is not part of this build."); }
		public virtual void SN(object p0) { throw new global::System.NotSupportedException("QueryExecutor.SN is not part of this build."); }
		public virtual dynamic v() { throw new global::System.NotSupportedException("QueryExecutor.v is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IDataStatement wU(global::EvdeFen.Sql.IDataAccess p0, global::EvdeFen.Sql.SQLQuery p1) { throw new global::System.NotSupportedException("QueryExecutor.wU is not part of this build."); }
	}
	internal partial class TUv : global::ft220W.StatementExecutor {
		public global::EvdeFen.Sql.SqlParser c;
		public dynamic d;
		public global::EvdeFen.Sql.IDataStatement dhw;
		public dynamic dhy;
		public global::EvdeFen.Sql.SqlTable dhz;
		public virtual void j(int p0) { throw new global::System.NotSupportedException("TUv.j is not part of this build."); }
		protected internal virtual global::EvdeFen.Sql.IResultSet lr() { throw new global::System.NotSupportedException("TUv.lr is not part of this build."); }
		public virtual int m() { throw new global::System.NotSupportedException("TUv.m is not part of this build."); }
		public virtual global::EvdeFen.Sql.SqlTable Pi() { throw new global::System.NotSupportedException("TUv.Pi is not part of this build."); }
		public virtual void Pv() { throw new global::System.NotSupportedException("TUv.Pv is not part of this build."); }
		public virtual dynamic v() { throw new global::System.NotSupportedException("TUv.v is not part of this build."); }
		public global::EvdeFen.Sql.QueryParameterCollection Y;
		public virtual global::EvdeFen.Sql.IDataAccess z() { throw new global::System.NotSupportedException("TUv.z is not part of this build."); }
	}
	internal partial class Tvh {
		public static bool F(global::EvdeFen.Sql.SqlExpression p0) { throw new global::System.NotSupportedException("Tvh.F is not part of this build."); }
		public static global::EvdeFen.Sql.SqlTable i(global::EvdeFen.Sql.SqlTokenizer p0) { throw new global::System.NotSupportedException("Tvh.i is not part of this build."); }
	}
	internal partial class TXC : global::System.Exception {
		public TXC() { }
		public TXC(global::ft220W.TXk p0) { }
	}
	internal partial class TXJ {
		public virtual void i(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TXJ.i is not part of this build."); }
		public virtual void XI(global::ft220W.TNv p0, global::ft220W.TNC p1) { throw new global::System.NotSupportedException("TXJ.XI is not part of this build."); }
	}
	internal partial class TXk : global::System.Exception {
		public TXk() { }
		public TXk(object p0, object p1, global::ft220W.TXs p2) { }
		public virtual string B() { throw new global::System.NotSupportedException("TXk.B is not part of this build."); }
		public virtual string F() { throw new global::System.NotSupportedException("TXk.F is not part of this build."); }
		public virtual string u() { throw new global::System.NotSupportedException("TXk.u is not part of this build."); }
	}
	internal partial class TXl {
		public virtual string F() { throw new global::System.NotSupportedException("TXl.F is not part of this build."); }
		public virtual dynamic H() { throw new global::System.NotSupportedException("TXl.H is not part of this build."); }
		public virtual string Q() { throw new global::System.NotSupportedException("TXl.Q is not part of this build."); }
	}
	internal partial class TXo : global::ft220W.ENQ {
		public TXo() { }
		public TXo(global::ft220W.TNv p0) { }
		public virtual global::ft220W.TNv B() { throw new global::System.NotSupportedException("TXo.B is not part of this build."); }
	}
	internal partial class TXp {
		public static dynamic P(object p0) { throw new global::System.NotSupportedException("TXp.P is not part of this build."); }
	}
	internal partial class TXs {
		public dynamic ebl;
		public dynamic ebo;
		public dynamic K;
		public virtual dynamic n() { throw new global::System.NotSupportedException("TXs.n is not part of this build."); }
		public virtual void n(global::ft220W.TXs p0) { throw new global::System.NotSupportedException("TXs.n is not part of this build."); }
		public virtual dynamic O() { throw new global::System.NotSupportedException("TXs.O is not part of this build."); }
		public virtual string P() { throw new global::System.NotSupportedException("TXs.P is not part of this build."); }
		public virtual void P(global::ft220W.TXs p0) { throw new global::System.NotSupportedException("TXs.P is not part of this build."); }
		public dynamic q;
		public virtual void s(global::ft220W.TXs p0) { throw new global::System.NotSupportedException("TXs.s is not part of this build."); }
		public dynamic T;
	}
	internal partial class TXT : global::System.Exception {
	}
	internal interface TXU {
	}
	internal partial class TXv {
		public virtual void XK(global::ft220W.TNv p0, bool p1) { throw new global::System.NotSupportedException("TXv.XK is not part of this build."); }
	}
	internal interface TXw {
		void XI(global::ft220W.TNv p0, global::ft220W.TNC p1);
	}
	internal partial class TXY {
		public TXY() { }
		public TXY(global::ft220W.TNh p0, global::ft220W.TNh p1) { }
		public virtual void k(bool p0) { throw new global::System.NotSupportedException("TXY.k is not part of this build."); }
		public virtual void R(string p0) { throw new global::System.NotSupportedException("TXY.R is not part of this build."); }
		public global::ft220W.TXs V;
	}
	internal partial class TYF : global::ft220W.ENF {
	}
	internal partial class TYh {
	}
	internal partial class TYI : global::ft220W.ENw {
	}
	internal partial class TYk {
		public static object W(object p0) { throw new global::System.NotSupportedException("TYk.W is not part of this build."); }
	}
	internal partial class TYp : global::System.Exception {
	}
	internal partial class TYQ {
		public TYQ() { }
		public TYQ(global::ft220W.TNv p0) { }
		public virtual void A(object p0) { throw new global::System.NotSupportedException("TYQ.A is not part of this build."); }
	}
	internal partial class TYR {
		public TYR() { }
		public TYR(string p0) { }
		public virtual string v(object p0) { throw new global::System.NotSupportedException("TYR.v is not part of this build."); }
	}
	internal partial class TYs {
		public TYs() { }
		public TYs(object p0, global::ft220W.TYX p1, global::ft220W.TNv p2) { }
		public virtual void i() { throw new global::System.NotSupportedException("TYs.i is not part of this build."); }
	}
	internal partial class TYT : global::ft220W.TNk {
	}
	internal partial class TYU : global::ft220W.ENd {
	}
	internal partial class TYw {
		public string e;
		public string g;
		public dynamic h;
		public int i;
		public dynamic J;
		public int L;
		public string M;
		public string o;
		public string p;
		public int r;
		public string S;
		public string t;
		public string v;
		public string y;
	}
	internal partial class TYX {
		public TYX() { }
		public TYX(string p0, global::ft220W.TNv p1) { }
	}
	internal partial class TYz {
		public virtual bool m() { throw new global::System.NotSupportedException("TYz.m is not part of this build."); }
		public virtual void og(global::ft220W.Tlp p0) { throw new global::System.NotSupportedException("TYz.og is not part of this build."); }
		public virtual void oY(global::ft220W.TNv p0) { throw new global::System.NotSupportedException("TYz.oY is not part of this build."); }
		public virtual void R(global::ft220W.ENT p0) { throw new global::System.NotSupportedException("TYz.R is not part of this build."); }
	}
	internal partial class Tza {
		public static int E() { throw new global::System.NotSupportedException("Tza.E is not part of this build."); }
		public static void W(object p0, int p1, object p2, int p3, int p4) { throw new global::System.NotSupportedException("Tza.W is not part of this build."); }
	}
	internal partial class TzC : global::ft220W.oNI {
	}
	internal partial class TzI {
		public static dynamic o;
	}
	internal partial class Tzk : global::ft220W.oNI {
	}
	internal partial class Tzl : global::ft220W.oNI {
	}
	internal partial class TzN : global::ft220W.oNI {
	}
	internal partial class Tzp : global::ft220W.oNI {
	}
	internal partial class TzU {
		public dynamic a;
		public dynamic C;
		public dynamic cno;
		public string cnp;
		public dynamic cnq;
		public virtual void dT(global::ft220W.ENQ p0) { throw new global::System.NotSupportedException("TzU.dT is not part of this build."); }
		public virtual void E(object p0, object p1, object p2, object p3) { throw new global::System.NotSupportedException("TzU.E is not part of this build."); }
		public dynamic g;
		public dynamic i;
		public dynamic I;
		public global::ft220W.ENQ M;
		public dynamic P;
		public virtual void Sw() { throw new global::System.NotSupportedException("TzU.Sw is not part of this build."); }
		public string t;
		public dynamic T;
		public virtual void x(object p0, object p1, object p2) { throw new global::System.NotSupportedException("TzU.x is not part of this build."); }
		public dynamic Y;
	}
	internal partial class TzX : global::ft220W.oNI {
	}
	internal partial class TzY : global::ft220W.oNI {
	}
	internal partial class Yd {
		public virtual void BeginTransaction() { throw new global::System.NotSupportedException("Yd.BeginTransaction is not part of this build."); }
		public virtual void C(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.C is not part of this build."); }
		public virtual void CommitTransaction() { throw new global::System.NotSupportedException("Yd.CommitTransaction is not part of this build."); }
		public virtual global::EvdeFen.Sql.IDataStatement CreateStatement(global::EvdeFen.Sql.SQLQuery p0) { throw new global::System.NotSupportedException("Yd.CreateStatement is not part of this build."); }
		public virtual global::EvdeFen.Sql.IResultSet ExecuteQuery(global::EvdeFen.Sql.IDataStatement p0, global::EvdeFen.Sql.QueryParameterCollection p1, int p2) { throw new global::System.NotSupportedException("Yd.ExecuteQuery is not part of this build."); }
		public virtual global::System.Data.Common.DbTransaction G() { throw new global::System.NotSupportedException("Yd.G is not part of this build."); }
		public virtual global::System.Data.Common.DbCommand g(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.ColumnInfo[] p1, int[] p2, out global::System.Data.DataTable p3) { throw new global::System.NotSupportedException("Yd.g is not part of this build."); }
		public virtual global::EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new global::System.NotSupportedException("Yd.GetColumns is not part of this build."); }
		public virtual void k(global::System.Data.Common.DbDataAdapter p0) { throw new global::System.NotSupportedException("Yd.k is not part of this build."); }
		public virtual global::EvdeFen.Sql.SqlTable Na(global::EvdeFen.Sql.SqlTable p0, bool p1) { throw new global::System.NotSupportedException("Yd.Na is not part of this build."); }
		public virtual void NJ(global::System.Data.Common.DbCommand p0, object p1) { throw new global::System.NotSupportedException("Yd.NJ is not part of this build."); }
		public virtual void NT(global::System.Data.DataTable p0, object[] p1) { throw new global::System.NotSupportedException("Yd.NT is not part of this build."); }
		public virtual void P(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.P is not part of this build."); }
		public virtual dynamic Q() { throw new global::System.NotSupportedException("Yd.Q is not part of this build."); }
		public virtual void R(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.R is not part of this build."); }
		public virtual string rh(object p0) { throw new global::System.NotSupportedException("Yd.rh is not part of this build."); }
		public virtual void rM(global::EvdeFen.Sql.SqlTable p0) { throw new global::System.NotSupportedException("Yd.rM is not part of this build."); }
		public virtual void RollbackTransaction() { throw new global::System.NotSupportedException("Yd.RollbackTransaction is not part of this build."); }
		public virtual dynamic rp(bool p0) { throw new global::System.NotSupportedException("Yd.rp is not part of this build."); }
		public virtual void rS(global::EvdeFen.Sql.SqlTable p0) { throw new global::System.NotSupportedException("Yd.rS is not part of this build."); }
		public virtual global::ft220W.pX Tc(global::ft220W.TCB p0) { throw new global::System.NotSupportedException("Yd.Tc is not part of this build."); }
		public virtual global::EvdeFen.Sql.RebuildOptions TZ() { throw new global::System.NotSupportedException("Yd.TZ is not part of this build."); }
		public virtual void u(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.u is not part of this build."); }
		public virtual void Ub(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.Ub is not part of this build."); }
		public virtual void UN(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.UN is not part of this build."); }
		public virtual object Ur(object p0, int p1, int p2) { throw new global::System.NotSupportedException("Yd.Ur is not part of this build."); }
		public virtual dynamic wI() { throw new global::System.NotSupportedException("Yd.wI is not part of this build."); }
		public virtual string wJ() { throw new global::System.NotSupportedException("Yd.wJ is not part of this build."); }
		public virtual dynamic wr() { throw new global::System.NotSupportedException("Yd.wr is not part of this build."); }
		public virtual global::System.Data.Common.DbDataAdapter wY() { throw new global::System.NotSupportedException("Yd.wY is not part of this build."); }
		public virtual global::EvdeFen.Sql.SqlTable X(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, bool p2, object p3) { throw new global::System.NotSupportedException("Yd.X is not part of this build."); }
		public virtual dynamic XG() { throw new global::System.NotSupportedException("Yd.XG is not part of this build."); }
		public virtual dynamic XQ() { throw new global::System.NotSupportedException("Yd.XQ is not part of this build."); }
		public virtual void y(global::EvdeFen.Sql.SqlTable p0, global::EvdeFen.Sql.SqlTable p1, global::ft220W.TCB p2) { throw new global::System.NotSupportedException("Yd.y is not part of this build."); }
		public static int aja;
		public static dynamic ajb;
		public static dynamic ajc;
		public static dynamic ajd;
		public static dynamic aje;
	}
	internal partial class YF {
		public static dynamic O(string p0) { throw new global::System.NotSupportedException("YF.O is not part of this build."); }
		public static dynamic O(string p0, object p1) { throw new global::System.NotSupportedException("YF.O is not part of this build."); }
		public static dynamic O(string p0, string p1, object p2, object p3) { throw new global::System.NotSupportedException("YF.O is not part of this build."); }
	}
}
namespace System.Data.CData.ActCRM {
	internal interface IConnectionPropertyTable {
	}
	public interface ISchemaDefinition {
		dynamic GetSchema(string p0);
		dynamic ListSchemas();
	}
	public partial class MyBrowsableAttribute : global::System.Attribute {
	}
	public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
