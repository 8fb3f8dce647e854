namespace rxo240o {
	// The inner classes of the part's bundled components that the first-commit files name and no part holds: the
	// HTTP and JSON client bases of the cloud-storage clients (NUe, ComponentBase's subclasses), the OpenPGP packet and key
	// classes (hDv, NxT and theirs), the zip archive classes (hDf, hBM, hBQ), the QUIC/TLS connection classes (SWY,
	// SvB) and their helpers. Each holds only the members the files call. They reach no network or crypto engine:
	// the calls that would send a request (NUe.G and s, iJ.o, JQ.w, iRR.V and n, SWY.E) refuse with an error, and
	// so do the others that give a value (Bundled.Missing()). None is on a job's path: the remote-source factory RemoteStorageClients
	// refuses every cloud source. Types named G<owner>_<member> are the types of members whose type the files never name (only
	// their members are called).
	internal static partial class CatalogHelpers {
		public static string CP(MJO<PC> p0) { throw Bundled.Missing(); }
	}

	internal class C {
		public void H(string p0) { }
		public void T(int p0, string p1, string p2, string p3) { }
		public string E(string p0) { throw Bundled.Missing(); }
	}

	internal partial class ConnectionSettings {
		public object m() { throw Bundled.Missing(); }
		public object wI() { throw Bundled.Missing(); }
	}

	internal class Che {
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class Chh {
		public string s(string p0) { throw Bundled.Missing(); }
	}

	internal class ChJ {
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class Chl {
		public string MPf(string p0) { throw Bundled.Missing(); }
	}

	internal class ChN {
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class ChP {
		public string n(string p0) { throw Bundled.Missing(); }
	}

	internal class ChQ {
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class Chv {
		public string j(string p0) { throw Bundled.Missing(); }
	}

	internal class CiD {
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class Cif {
		public string r(string p0) { throw Bundled.Missing(); }
	}

	internal class Cig {
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class Cih {
		public string q(string p0) { throw Bundled.Missing(); }
	}

	internal class CiJ {
		public string m(string p0) { throw Bundled.Missing(); }
	}

	internal class Cil {
		public void c(string p0) { }
		public void w(int p0, string p1, string p2, string p3) { }
		public string d(string p0) { throw Bundled.Missing(); }
	}

	internal class CiN {
		public void G(string p0) { }
		public void y(int p0, string p1, string p2, string p3) { }
		public string I(string p0) { throw Bundled.Missing(); }
	}

	internal class CiQ {
		public void c(string p0) { }
		public void y(int p0, string p1, string p2, string p3) { }
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class CiR {
		public string o(string p0) { throw Bundled.Missing(); }
	}

	internal class CiT {
		public void F(string p0) { }
		public void a(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CiW {
		public string d(string p0) { throw Bundled.Missing(); }
	}

	internal class Cix {
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CiY {
		public void F(string p0) { }
		public void H(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CiZ {
		public string s(string p0) { throw Bundled.Missing(); }
	}

	internal class CJA {
		public string d(string p0) { throw Bundled.Missing(); }
	}

	internal class CJB {
		public string c(string p0) { throw Bundled.Missing(); }
	}

	internal class CJD {
		public string j(string p0) { throw Bundled.Missing(); }
	}

	internal class CJf {
		public string s(string p0) { throw Bundled.Missing(); }
	}

	internal class CJg {
		public string k(string p0) { throw Bundled.Missing(); }
	}

	internal class CJi {
		public void F(string p0) { }
		public void I(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CJM {
		public void s(string p0) { }
		public void q(int p0, string p1, string p2, string p3) { }
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class CJO {
		public void F(string p0) { }
		public void j(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CJS {
		public void n(string p0) { }
		public void H(int p0, string p1, string p2, string p3) { }
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class CJU {
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class CJv {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CJW {
		public string o(string p0) { throw Bundled.Missing(); }
	}

	internal class CJY {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CMC {
		public void H(string p0) { }
		public void F(int p0, string p1, string p2, string p3) { }
		public string j(string p0) { throw Bundled.Missing(); }
	}

	internal class CMe {
		public string k(string p0) { throw Bundled.Missing(); }
	}

	internal class CMg {
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class CMi {
		public string w(string p0) { throw Bundled.Missing(); }
	}

	internal class CMl {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CMM {
		public string q(string p0) { throw Bundled.Missing(); }
	}

	internal class CMP {
		public string w(string p0) { throw Bundled.Missing(); }
	}

	internal class CMR {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CMS {
		public string d(string p0) { throw Bundled.Missing(); }
	}

	internal class CMT {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CMW {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CMx {
		public string H(string p0) { throw Bundled.Missing(); }
	}

	internal class CMZ {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CNC {
		public string MPf(string p0) { throw Bundled.Missing(); }
	}

	internal class CNe {
		public string s(string p0) { throw Bundled.Missing(); }
	}

	internal class CNg {
		public void y(string p0) { }
		public void E(int p0, string p1, string p2, string p3) { }
		public string E(string p0) { throw Bundled.Missing(); }
	}

	internal class CNi {
		public void F(string p0) { }
		public void L(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CNl {
		public void a(string p0) { }
		public void I(int p0, string p1, string p2, string p3) { }
		public string X(string p0) { throw Bundled.Missing(); }
	}

	internal class CNM {
		public void y(string p0) { }
		public void F(int p0, string p1, string p2, string p3) { }
		public string E(string p0) { throw Bundled.Missing(); }
	}

	internal class CNP {
		public string I(string p0) { throw Bundled.Missing(); }
	}

	internal class CNR {
		public string I(string p0) { throw Bundled.Missing(); }
	}

	internal class CNS {
		public string I(string p0) { throw Bundled.Missing(); }
	}

	internal class CNT {
		public string d(string p0) { throw Bundled.Missing(); }
	}

	internal class CNW {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CNx {
		public void w(string p0) { }
		public void E(int p0, string p1, string p2, string p3) { }
		public string m(string p0) { throw Bundled.Missing(); }
	}

	internal class CNZ {
		public string u(string p0) { throw Bundled.Missing(); }
	}

	internal class CQB {
		public string o(string p0) { throw Bundled.Missing(); }
	}

	internal class CQC {
		public void F(string p0) { }
		public void F(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CQe {
		public void I(string p0) { }
		public void t(int p0, string p1, string p2, string p3) { }
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CQg {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CQi {
		public string p(string p0) { throw Bundled.Missing(); }
	}

	internal class CQl {
		public void y(string p0) { }
		public void j(int p0, string p1, string p2, string p3) { }
		public string V(string p0) { throw Bundled.Missing(); }
	}

	internal class CQP {
		public void y(string p0) { }
		public void a(int p0, string p1, string p2, string p3) { }
		public string E(string p0) { throw Bundled.Missing(); }
	}

	internal class CQQ : SfZ {
		public CQQ(hZP p0) { }
		public CQQ(string p0) { }
	}

	internal class CQR {
		public void H(string p0) { }
		public void a(int p0, string p1, string p2, string p3) { }
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class CQS {
		public void c(string p0) { }
		public void m(int p0, string p1, string p2, string p3) { }
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class CQT {
		public string MPf(string p0) { throw Bundled.Missing(); }
	}

	internal class CQW {
		public void d(string p0) { }
		public void F(int p0, string p1, string p2, string p3) { }
		public string V(string p0) { throw Bundled.Missing(); }
	}

	internal class CQx {
		public void d(string p0) { }
		public void q(int p0, string p1, string p2, string p3) { }
		public string V(string p0) { throw Bundled.Missing(); }
	}

	internal class CQZ {
		public void F(string p0) { }
		public void L(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CSA {
		public string r(string p0) { throw Bundled.Missing(); }
	}

	internal class CSB {
		public void F(string p0) { }
		public void d(int p0, string p1, string p2, string p3) { }
		public string L(string p0) { throw Bundled.Missing(); }
	}

	internal class CSC {
		public void j(string p0) { }
		public void k(int p0, string p1, string p2, string p3) { }
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class CSD {
		public string y(string p0) { throw Bundled.Missing(); }
	}

	internal class CSi {
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class CSK {
		public string H(string p0) { throw Bundled.Missing(); }
	}

	internal class CSM {
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class CSO {
		public string t(string p0) { throw Bundled.Missing(); }
	}

	internal class CSS {
		public string a(string p0) { throw Bundled.Missing(); }
	}

	internal class CSU {
		public string F(string p0) { throw Bundled.Missing(); }
	}

	internal class CSv {
		public string c(string p0) { throw Bundled.Missing(); }
	}

	internal class CSY {
		public string m(string p0) { throw Bundled.Missing(); }
	}

	internal partial class ExcelLogModule {
		public static EvdeFen.Sql.ILogModule R;
	}

	internal class D {
		public void Km(string p0) { }
		public void bn(int p0, string p1, string p2, string p3) { }
		public string KE(string p0) { throw Bundled.Missing(); }
	}

	internal partial class DownloadBuffer {
		public void MC(byte[] p0, int p1, int p2) { }
	}

	internal class GhA_I {
		public long pe() { throw Bundled.Missing(); }
	}

	internal class GhDf_U : SfU {
		public int Count;
		public void Add(hRT p0) { }
		public hRQ BM(int p0) { throw Bundled.Missing(); }
		public void Clear() { }
	}

	internal class GhNe_s : SfZ {
		public void SU(byte[] p0, int p1, int p2) { }
	}

	internal class GhPi_jgd {
		public bool yy() { throw Bundled.Missing(); }
		public object je() { throw Bundled.Missing(); }
	}

	internal class GNUC_fct : NUe {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void c(string p0) { }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void I(string p0) { }
		public void Lt(string p0) { }
		public void p(SfZ p0) { }
		public void Ln(string p0) { }
		public void EC() { }
		public void d(string p0) { }
		public void G(string p0) { }
		public void Lj(bool p0) { }
		public string I() { throw Bundled.Missing(); }
		public void EG() { }
		public void EL() { }
		public void LK(string p0) { }
		public SfU k() { return new SfU(); }
		public void Lt(System.Collections.ICollection p0) { }
		public void EB() { }
		public void LU(string p0) { }
		public void y(SfZ p0) { }
		public void m(string p0, string p1, string p2) { }
		public void DF() { }
	}

	internal class GNUC_fcw : NUe {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void c(string p0) { }
		public void OP(string p0) { }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void Lc(object p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void G(string p0) { }
		public void p(SfZ p0) { }
		public void I(string p0) { }
		public void y(string p0, bool p1) { }
		public void H(string p0) { }
		public void F(string p0) { }
		public void E(string p0, string p1) { }
		public void y(SfZ p0) { }
		public void G(string p0, bool p1) { }
		public void I(string p0, string p1) { }
		public void DF() { }
	}

	internal class GNUC_fcy : NUl<Sgg, SgR, SgA> {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void L(string p0) { }
		public void p(SfZ p0) { }
		public void I(string p0) { }
		public void y(string p0, bool p1) { }
		public void s(string p0) { }
		public void c(string p0) { }
		public void E(string p0, string p1) { }
		public void y(SfZ p0) { }
		public void G(string p0, bool p1) { }
		public void I(string p0, string p1) { }
		public void DF() { }
	}

	internal class GNUC_fcz : NUe {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void c(string p0) { }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void I(string p0) { }
		public void Lt(string p0) { }
		public void p(SfZ p0) { }
		public void Ln(string p0) { }
		public void EC() { }
		public void d(string p0) { }
		public void G(string p0) { }
		public void Lj(bool p0) { }
		public string I() { throw Bundled.Missing(); }
		public void EG() { }
		public void EL() { }
		public void LK(string p0) { }
		public void EB() { }
		public void a(string p0, string p1) { }
		public void LU(string p0) { }
		public void y(SfZ p0) { }
		public void m(string p0, string p1, string p2) { }
		public void DF() { }
	}

	internal class GNUC_J : NUe {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void c(string p0) { }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void s(string p0) { }
		public void p(SfZ p0) { }
		public void V(string p0) { }
		public void H(string p0, bool p1) { }
		public void r(string p0) { }
		public void L(string p0) { }
		public void a(string p0, string p1) { }
		public void y(SfZ p0) { }
		public void p(string p0, bool p1) { }
		public void n(string p0, string p1) { }
		public void DF() { }
	}

	internal class GNUC_W : NUe {
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void c(string p0) { }
		public void LI(object p0) { }
		public void F(int p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void I(string p0) { }
		public void Lt(string p0) { }
		public void p(SfZ p0) { }
		public void Ln(string p0) { }
		public void EC() { }
		public void d(string p0) { }
		public void G(string p0) { }
		public void Lj(bool p0) { }
		public string I() { throw Bundled.Missing(); }
		public void EG() { }
		public void EL() { }
		public void LK(string p0) { }
		public SfU k() { return new SfU(); }
		public void Lt(System.Collections.ICollection p0) { }
		public void EB() { }
		public void LU(string p0) { }
		public void y(SfZ p0) { }
		public void m(string p0, string p1, string p2) { }
		public void DF() { }
	}

	internal class GNUe_I {
		public void t() { }
	}

	internal class GNUe_x {
		public int c() { throw Bundled.Missing(); }
		public string m() { throw Bundled.Missing(); }
		public void w(string p0) { }
	}

	internal class GNUh_hDv {
		public void m(TextBuffer p0, SfU p1, bool p2) { }
	}

	internal class GNxP_I {
		public void t() { }
	}

	internal class GSfZ_U {
		public long Length;
	}

	internal partial class CellDateTime {
		public static object I(object p0) { throw Bundled.Missing(); }
		public static GhA_I I(string p0) { throw Bundled.Missing(); }
	}

	internal class hAA : SfZ {
		public hAA(SfZ p0, hAK p1, int p2, int p3, bool p4) { }
	}

	internal class hAh : hAN {
		public hAh(int p0) { }
	}

	internal class hAK {
	}

	internal class hAN {
	}

	internal class hAP : hAN {
		public hAP(int p0, int p1) { }
	}

	internal class hAY : SfZ {
		public hAY(SfZ p0) { }
	}

	internal static partial class hBA {
		public static byte[] dI(string p0) { throw Bundled.Missing(); }
		public static string dc(object p0) { throw Bundled.Missing(); }
		public static object b(int p0, byte[] p1) { throw Bundled.Missing(); }
		public static byte[] y(int p0, object p1) { throw Bundled.Missing(); }
		public static object dM(object p0) { throw Bundled.Missing(); }
		public static bool RX(object p0) { throw Bundled.Missing(); }
		public static string dL(string p0, int p1) { throw Bundled.Missing(); }
		public static bool RX(string p0) { throw Bundled.Missing(); }
		public static string lf(string p0, int p1, int p2) { throw Bundled.Missing(); }
		public static object j(byte[] p0, int p1, int p2, bool p3) { throw Bundled.Missing(); }
		public static string[] dV(string p0, string p1) { throw Bundled.Missing(); }
		public static string dO(object p0) { throw Bundled.Missing(); }
		public static byte[] V(int p0, byte[] p1, int p2, int p3, bool p4) { throw Bundled.Missing(); }
		public static byte[] j(byte[] p0, int p1, int p2) { throw Bundled.Missing(); }
		public static string dO(byte[] p0) { throw Bundled.Missing(); }
		public static string[] dV(object p0, string p1) { throw Bundled.Missing(); }
		public static bool dH(string p0, string p1) { throw Bundled.Missing(); }
		public static byte[] s(byte[] p0) { throw Bundled.Missing(); }
		public static void Ry(object p0) { }
		public static string dH(byte[] p0) { throw Bundled.Missing(); }
		public static long dL(string p0) { throw Bundled.Missing(); }
		public static int dT(object p0) { throw Bundled.Missing(); }
		public static byte[] s(object p0) { throw Bundled.Missing(); }
		public static string lS(byte[] p0, int p1, int p2) { throw Bundled.Missing(); }
		public static byte[] dF(string p0) { throw Bundled.Missing(); }
		public static object j(object p0, int p1, object p2) { throw Bundled.Missing(); }
		public static bool Rb(object p0) { throw Bundled.Missing(); }
		public static void Ry(byte[] p0) { }
		public static object j(object p0, int p1, int p2) { throw Bundled.Missing(); }
		public static bool RL(string p0) { throw Bundled.Missing(); }
		public static byte[] dU(string p0, object p1) { throw Bundled.Missing(); }
	}

	internal class hBD : hBS {
		public hBD(object p0, hAN p1, object p2, hRN p3) { }
		public hBD(object p0, hAN p1, object p2, hDP p3) { }
		public hBD(SfZ p0, hAN p1, object p2, hRN p3) { }
		public hBD(CQQ p0, hAN p1, object p2, hRN p3) { }
	}

	internal class hBh : hBM {
		public hBh(object p0, hAN p1, object p2, object p3) { }
		public void MPM(string p0) { }
		public void MfB(bool p0) { }
		public void r() { }
		public void Mhf() { }
		public hBh() { }
	}

	internal class hBK : SfZ {
		public hBK(hZO p0) { }
		public hBK(SfZ p0) { }
		public void L(int p0) { }
	}

	internal class hBM {
		public bool m() { throw Bundled.Missing(); }
		public int Q;
		public hBQ b(int p0) { throw Bundled.Missing(); }
		public void r(bool[] p0, hRN p1) { }
		public void F() { }
		public string J;
		public hBM(object p0, string p1, object p2, bool p3) { }
		public hBM(byte[] p0, string p1, object p2, bool p3) { }
		public void E(bool p0) { }
		public void w() { }
		public void y(byte[] p0) { }
		public void n() { }
		public SfZ a(int p0) { throw Bundled.Missing(); }
		public hBQ[] kzh = new hBQ[0];
		public hBM() { }
	}

	internal class hBO {
		public static void a(System.Collections.IDictionary p0, object p1, object p2) { }
		public static SWP w(System.Collections.IDictionary p0, object p1) { throw Bundled.Missing(); }
		public static void t(byte[] p0, int p1, byte[] p2, int p3, int p4) { }
	}

	internal class hBQ {
		public hBQ(string p0) { }
		public void mx(object p0) { }
		public void mx(long p0) { }
		public void fV(int p0) { }
		public void fq(string p0) { }
		public void fc(bool p0) { }
		public void r(int p0) { }
		public void fj(int p0) { }
		public void c(long p0) { }
		public void V(long p0) { }
		public void a(int p0) { }
		public void fm(object p0) { }
		public void fr(string p0) { }
		public void q(bool p0) { }
		public void o(bool p0) { }
		public void E(byte[] p0) { }
		public void k(long p0) { }
		public void w(bool p0) { }
		public void s(int p0) { }
		public void m(bool p0) { }
		public void I(byte[] p0) { }
		public int d() { throw Bundled.Missing(); }
		public object E() { throw Bundled.Missing(); }
		public object H() { throw Bundled.Missing(); }
		public object X() { throw Bundled.Missing(); }
		public long wI() { throw Bundled.Missing(); }
		public string m() { return ""; }
		public int wr() { throw Bundled.Missing(); }
		public object wX() { throw Bundled.Missing(); }
		public bool j() { throw Bundled.Missing(); }
		public bool wO() { throw Bundled.Missing(); }
		public object wm() { throw Bundled.Missing(); }
	}

	internal class hBR {
		public bool E(string p0) { throw Bundled.Missing(); }
		public bool p() { throw Bundled.Missing(); }
		public int w() { throw Bundled.Missing(); }
		public string H() { throw Bundled.Missing(); }
		public long E() { throw Bundled.Missing(); }
		public bool I() { throw Bundled.Missing(); }
		public int n() { throw Bundled.Missing(); }
		public object b() { throw Bundled.Missing(); }
	}

	internal class hBS {
		public void MfZ(hBQ p0) { }
		public void MfT(int p0) { }
		public void SU(byte[] p0, int p1, int p2) { }
		public void MhC() { }
		public void MPJ(long p0) { }
		public void MPQ(bool p0) { }
		public void MPM(string p0) { }
		public void MfB(bool p0) { }
		public void Mhf() { }
		public void Tx() { }
	}

	internal class hBU {
		public void w(long p0) { }
		public void F(TextBuffer p0, string p1) { }
	}

	internal class hBv : SfZ {
		public hBv(SfZ p0) { }
	}

	internal class hBx {
		public hBx(bool p0) { }
	}

	internal class hBY : hBS {
		public hBY(SZN p0, hAN p1, object p2) { }
	}

	internal class hBZ {
		public void c() { }
		public byte[] s() { throw Bundled.Missing(); }
		public void H(byte[] p0) { }
		public PgpSecretKeyPacket n() { throw Bundled.Missing(); }
		public int E() { throw Bundled.Missing(); }
	}

	internal class hDA {
		public long o() { throw Bundled.Missing(); }
		public int n() { throw Bundled.Missing(); }
		public int E() { throw Bundled.Missing(); }
		public void F(TextBuffer p0) { }
		public void s(TextBuffer p0) { }
		public void q(TextBuffer p0) { }
		public object Clone() { throw Bundled.Missing(); }
		public void c(PgpPublicKeyPacket p0) { }
		public bool m() { throw Bundled.Missing(); }
		public int d() { throw Bundled.Missing(); }
		public bool p(hDA p0) { throw Bundled.Missing(); }
		public void m(hlU p0, int p1) { }
		public void u(hlU p0, int p1) { }
		public void I(hlh p0) { }
		public object X() { throw Bundled.Missing(); }
		public void V(SfU p0) { }
	}

	internal class hDC {
		protected internal void q(int code, string message) { throw new ComponentException(code, message); }
		public static int jpv;
		public iOe x;
		public void F(bool p0) { }
		public object V() { throw Bundled.Missing(); }
		public bool F() { throw Bundled.Missing(); }
		public int U;
		public bool J;
		public void s() { }
	}

	internal class hDD : hDC {
		protected internal virtual void hl(byte[] p0, string p1, long p2, int p3) { }
		public hDD(object p0, object p1) { }
		protected internal void MNe() { }
	}

	internal class hDf : hDC {
		protected internal string k(string p0) { return p0; }
		protected internal string L(string p0) { return p0; }
		public virtual SfU MNN() { throw Bundled.Missing(); }
		protected internal virtual void MNY() { }
		public virtual void MhK(string p0) { }
		protected internal virtual string Ax(hBR p0) { throw Bundled.Missing(); }
		public virtual void MNS() { }
		public virtual void MNh() { }
		protected internal virtual void MhU(int p0) { }
		protected internal virtual void MNC() { }
		protected internal virtual void MNf() { }
		protected internal virtual void Mhg(int p0) { }
		protected internal virtual void MNQ() { }
		public virtual void MNe() { }
		public hDf(object p0) { }
		protected internal string jqe;
		protected internal long jqc;
		public GhDf_U U;
		protected internal string jpm;
		protected internal string p() { throw Bundled.Missing(); }
		public void F(object p0) { }
		protected internal int jqa;
		protected internal bool jpn;
		public void xQ(int p0) { }
		protected internal bool X(int p0) { throw Bundled.Missing(); }
		public object S;
		protected internal object w() { throw Bundled.Missing(); }
		public void b(object p0) { }
		protected internal string y() { throw Bundled.Missing(); }
		protected internal long jqd;
		public bool s(int p0) { throw Bundled.Missing(); }
		protected internal bool jpx;
		protected internal void j(string[] p0, bool[] p1) { }
		public void y(System.IO.IOException p0) { }
		public object x;
		public bool MNJ() { throw Bundled.Missing(); }
		protected internal bool jqb;
		protected internal object jps;
		protected internal void b() { }
		protected internal bool[] jqf;
		public void y(System.Exception p0) { }
		protected internal bool jpq;
		protected internal string q = "";
		public void H(object p0) { }
		public void s(object p0) { }
		public hDf() { }
		public bool m(object p0) { throw Bundled.Missing(); }
		public void V(bool p0) { }
		public void p(string p0) { }
		public void s(hZP p0, int p1) { }
		protected internal void L(byte[] p0, int p1, string p2, object p3) { }
		protected internal bool z(string p0) { throw Bundled.Missing(); }
		protected internal void L(object p0, int p1, string p2, object p3) { }
		protected internal bool m(string p0, int p1) { throw Bundled.Missing(); }
		protected internal void y(string p0, int p1, int p2, string p3, bool p4) { }
		protected internal void V(int p0, bool[] p1) { }
		protected internal int E(hZP p0, bool p1) { throw Bundled.Missing(); }
		protected internal void r(int p0) { }
		protected internal void F(string p0, int p1, int p2, string p3) { }
		public void a(string p0, string p1, int p2, string p3, SfZ p4, long p5, hBh p6, int p7, string p8, bool p9, int p10, bool p11, byte[] p12) { }
		protected internal bool m(string p0, string p1, bool p2) { throw Bundled.Missing(); }
		protected internal bool m(string p0, object p1, bool p2) { throw Bundled.Missing(); }
		protected internal bool m(string p0, string p1, SfZ p2, object p3, int p4, object p5) { throw Bundled.Missing(); }
	}

	internal interface hDi {
		void MhP(long p0);
	}

	internal class hDJ {
		public System.Collections.ArrayList H = new System.Collections.ArrayList();
		public TextBuffer jns;
		public int v;
	}

	internal class hDK : hDv, heO {
		public void d(heO p0) { }
		public void L(int p0) { }
		public void d(object p0, int p1) { }
	}

	internal class hDl : hDf {
		public hDl(object p0, object p1) { }
		public void F() { }
		public void MhK(string p0) { }
		public void a(TextBuffer p0) { }
		public void MNS() { }
		public void t(string p0) { }
		public void y(object p0) { }
		public void MNh() { }
		public void MNP() { }
	}

	internal interface hDN {
	}

	internal class hDO {
		public object Clone() { throw Bundled.Missing(); }
		public void y(hlP p0) { }
		public void V(hlU p0) { }
		public object y() { throw Bundled.Missing(); }
		public void s(SfU p0) { }
	}

	internal interface hDP {
	}

	internal class hDT {
		public string MNx() { throw Bundled.Missing(); }
		public void F(TextBuffer p0) { }
		public bool MNU() { throw Bundled.Missing(); }
		public string MNA() { throw Bundled.Missing(); }
		public int MNO() { throw Bundled.Missing(); }
		public void n(TextBuffer p0) { }
		public object Clone() { throw Bundled.Missing(); }
		public void q(PgpPublicKeyPacket p0) { }
		public void L(string p0, TextBuffer p1) { }
		public bool k(long p0) { throw Bundled.Missing(); }
		public object MNR() { throw Bundled.Missing(); }
		public void F(PgpPublicKeyPacket p0, hlU p1) { }
	}

	internal class hDv : hlU {
		protected internal virtual void MhA(TextBuffer p0) { }
		protected internal virtual void MNl() { }
		public int I() { throw Bundled.Missing(); }
		public object y() { throw Bundled.Missing(); }
		public void Uf(object p0, int p1) { }
		public static void m(TextBuffer p0, SfU p1, bool p2) { }
		public void F(int p0) { }
		public static void a(TextBuffer p0, int p1, int p2) { }
		public int E() { throw Bundled.Missing(); }
		public void Uf(object p0, object p1) { }
		public void V(TextBuffer p0) { }
		public void b() { }
		public void a() { }
		public void m(object p0, int p1) { }
		public void L(object p0, int p1) { }
		public void F(TextBuffer p0, bool p1, object p2, NBJ p3, NBJ p4, TextBuffer p5, TextBuffer p6) { }
		public void a(object p0, int p1) { }
		public static void G(TextBuffer p0, object p1, int p2) { }
		public static void k(TextBuffer p0, object p1, int p2) { }
		public int a(int p0) { throw Bundled.Missing(); }
		protected internal void UD(TextBuffer p0, object p1) { }
		public TextBuffer U = new TextBuffer();
		public static void UW(TextBuffer p0, hWQ p1) { }
		public void t(hWQ p0) { }
		public void UD(TextBuffer p0, int p1) { }
		public static void UY(TextBuffer p0, byte[] p1) { }
		public static void k(TextBuffer p0, byte[] p1, int p2) { }
		public void L() { }
		public void Ue(TextBuffer p0, bool p1) { }
		public bool CheckRsaPrivateExponent(object p0) { throw Bundled.Missing(); }
		public static void E(TextBuffer p0, byte[] p1, int p2) { }
		public int m() { throw Bundled.Missing(); }
		public bool k() { throw Bundled.Missing(); }
		public static void UP(TextBuffer p0, long p1) { }
		public void a(TextBuffer p0, byte p1, int p2) { }
		public long EE() { throw Bundled.Missing(); }
		public void w(TextBuffer p0) { }
		public void UK(PgpPublicKeyPacket p0, int p1) { }
		public void d(PgpPublicKeyPacket p0) { }
		public object EJ() { throw Bundled.Missing(); }
		public virtual void MiZ() { }
		public virtual void Ui(object p0, int p1) { }
		public virtual void Ui(byte[] p0, int p1) { }
		public virtual void MhQ(bool p0) { }
		public long a(TextBuffer p0) { throw Bundled.Missing(); }
		public long a(long p0) { throw Bundled.Missing(); }
		public long c(long p0) { throw Bundled.Missing(); }
		public string q(string p0) { throw Bundled.Missing(); }
		public void E(SfZ p0, hBZ p1) { }
		public string F(object p0, string p1, string p2, string p3) { throw Bundled.Missing(); }
		public void a(SfZ p0, GhNe_s p1, string p2, hZQ p3) { }
		public bool L(MimePart p0, byte[] p1, hBx p2) { throw Bundled.Missing(); }
	}

	internal class hDW : hDv, hex, heO {
		public virtual int MiB() { throw Bundled.Missing(); }
		public virtual int UJ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public virtual void MhQ(bool p0) { }
		public virtual void MiZ() { }
		public virtual void Ui(byte[] p0, int p1) { }
		public virtual void Ui(object p0, int p1) { }
		public virtual int MNv() { throw Bundled.Missing(); }
		protected internal virtual void MNW() { }
		protected internal virtual void MNK() { }
		protected internal virtual void MNg() { }
		protected internal virtual void MhA(TextBuffer p0) { }
		protected internal virtual void MNl() { }
		public void F(int p0) { }
		public void b() { }
		public bool j() { throw Bundled.Missing(); }
		public int UC(byte[] p0, int p1) { throw Bundled.Missing(); }
		public bool t() { throw Bundled.Missing(); }
		public bool m() { throw Bundled.Missing(); }
		public int a(int p0) { throw Bundled.Missing(); }
		public void UD(TextBuffer p0, int p1) { }
		public int C;
		public int P;
		public int c() { throw Bundled.Missing(); }
		public byte[] D;
		public void Uf(byte[] p0, int p1) { }
		public void Uf(object p0, int p1) { }
		public TextBuffer U = new TextBuffer();
		public object y() { throw Bundled.Missing(); }
		public void d(heO p0) { }
	}

	internal class hDx {
		public bool d() { throw Bundled.Missing(); }
		public int a() { throw Bundled.Missing(); }
		public void j(hDx p0, bool p1) { }
		public void G(PgpPublicKeyPacket p0) { }
		public void c(string p0, TextBuffer p1) { }
		public void t(hDx p0, string p1) { }
		public bool o() { throw Bundled.Missing(); }
		public object b() { throw Bundled.Missing(); }
		public bool L() { throw Bundled.Missing(); }
		public object[] w() { throw Bundled.Missing(); }
		public PgpPublicKeyPacket F() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public void y(hlU p0) { }
		public void w(hlU p0) { }
		public void j(PgpPublicKeyPacket p0) { }
		public void k(SfU p0) { }
	}

	internal interface heO {
		void MiZ();
		void Ui(object p0, int p1);
		void MhQ(bool p0);
		void Ui(byte[] p0, int p1);
	}

	internal interface hex {
		int UJ(byte[] p0, int p1);
		int MiB();
	}

	internal class hfg {
		public hfg(object p0, object p1, int p2) { }
		protected internal void MhJ(int p0) { }
		protected internal void MhD(int p0) { }
		public void MhQ(int p0) { }
		public void MSB(object p0) { }
		public void MST(byte[] p0) { }
		public void MhA(SfZ p0) { }
		public void Mhx(SfZ p0) { }
		public void Oa() { }
		public byte[] E(byte[] p0, bool p1) { throw Bundled.Missing(); }
	}

	internal class hfR {
		public hfR(object p0, object p1) { }
		public void MhQ(int p0) { }
		public void MSB(object p0) { }
		public void MST(byte[] p0) { }
		public void MhA(SfZ p0) { }
		public void Mhx(SfZ p0) { }
		public void Oa() { }
		public byte[] E(byte[] p0, bool p1) { throw Bundled.Missing(); }
	}

	internal class hfT {
		public void k() { }
		public bool q() { throw Bundled.Missing(); }
		public int d() { throw Bundled.Missing(); }
		public byte[] p() { throw Bundled.Missing(); }
		public byte[] s() { throw Bundled.Missing(); }
		public bool E() { throw Bundled.Missing(); }
		public byte[] j() { throw Bundled.Missing(); }
	}

	internal class hfU {
		public hfU(object p0, object p1) { }
		public void MhQ(int p0) { }
		public void MhJ(int p0) { }
		public void MSB(object p0) { }
		public void MhP(bool p0) { }
		public void MhY(int p0) { }
		public void MSZ(int p0) { }
		public void MST(byte[] p0) { }
		public void MhA(SfZ p0) { }
		public void Mhx(SfZ p0) { }
		public void Oa() { }
		public byte[] E(byte[] p0, bool p1) { throw Bundled.Missing(); }
	}

	internal class hiQ {
		public void N(int p0, string p1) { }
		public void fQ(string p0, string p1, string[] p2) { }
		public void Wi(string p0, string p1) { }
		public void fM(string p0, string p1, string p2) { }
		public void WN(string p0, int p1) { }
		public void MNY(string p0) { }
		public void SC(long p0, int p1, int p2, bool[] p3) { }
	}

	internal static class hle {
		public static void X(SfU p0, byte[] p1, int p2) { }
		public static bool I(hlU p0) { throw Bundled.Missing(); }
	}

	internal class hlh : hDv {
		public object GetEncoded() { throw Bundled.Missing(); }
		public object GetLength() { throw Bundled.Missing(); }
		public void SetRaw(object p0, object p1) { }
		public string m() { throw Bundled.Missing(); }
	}

	internal class hli : hDv {
		public void L() { }
		public int UJ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public string F() { throw Bundled.Missing(); }
		public object q() { throw Bundled.Missing(); }
		public System.Collections.ICollection p() { throw Bundled.Missing(); }
		public void F(object p0, int p1) { }
		public void y(int p0) { }
		public void q(string p0) { }
		public void d(heO p0) { }
		public void Ui(byte[] p0, int p1) { }
		public void MhQ(bool p0) { }
	}

	internal class hlJ {
		public void c(hDQ p0) { }
		public void F(string p0, string p1, string p2) { }
		public void F(byte[] p0, int p1, byte[] p2, int p3) { }
		public heB F(string p0) { throw Bundled.Missing(); }
	}

	internal class hlN : hDv {
		public void I(int p0) { }
		public void t(byte[] p0) { }
		public void n(int p0) { }
		public void UC(object p0, int p1) { }
		public int a() { throw Bundled.Missing(); }
	}

	internal class hlP : hDv {
	}

	internal class hlU : PgpPacket {
		public void L(int p0) { }
		public void V(int p0) { }
		public void w(int p0) { }
		public void a(byte[] p0) { }
		public void F(PgpSecretKeyPacket p0, string p1, bool p2, SQS p3) { }
		public long Jm() { throw Bundled.Missing(); }
		public bool t(PgpPublicKeyPacket p0, SQS p1) { throw Bundled.Missing(); }
		public int k() { throw Bundled.Missing(); }
		public byte[] Jc() { throw Bundled.Missing(); }
		public void Reset() { }
		public object JI() { throw Bundled.Missing(); }
		public void b(TextBuffer p0) { }
		public void t(TextBuffer p0) { }
		public void s(TextBuffer p0) { }
		public int Jd() { throw Bundled.Missing(); }
		public int Ju() { throw Bundled.Missing(); }
		public bool Jw() { throw Bundled.Missing(); }
		public object GetEncoded() { throw Bundled.Missing(); }
		public object GetLength() { throw Bundled.Missing(); }
		public void SetRaw(object p0, object p1) { }
		public bool c(PgpPublicKeyPacket p0, PgpPacket p1) { throw Bundled.Missing(); }
		public int m() { throw Bundled.Missing(); }
		public object c() { throw Bundled.Missing(); }
		public void s(bool p0) { }
	}

	internal class hMO : SYA {
		public hMO(bool p0, SvS p1) { }
	}

	internal class hNe {
		public hNe(string p0) { }
		public void j(string p0) { }
		public hNe(string p0, string p1) { }
		public GhNe_s s() { throw Bundled.Missing(); }
		public bool w() { throw Bundled.Missing(); }
		public SfZ o() { throw Bundled.Missing(); }
		public void F() { }
		public void t(byte[] p0) { }
		public void t(object p0) { }
		public void L() { }
		public void a() { }
		public void q(hBZ p0) { }
	}

	internal class hPi {
		public virtual void MiU() { }
		protected internal virtual void MST(SfU p0) { }
		public virtual object Clone() { throw Bundled.Missing(); }
		public static void F(SfU p0, string p1, string p2, int p3) { }
		protected internal GhPi_jgd jgd;
		public void V() { }
		public void H(string p0) { }
		public TextList y() { throw Bundled.Missing(); }
		public static void y(TextList p0, TextBuffer p1) { }
		public void E(string p0) { }
		public void G(object p0) { }
	}

	internal interface hPK {
	}

	internal class hQQ : SZZ {
		protected internal virtual void JO(int p0, string p1, string p2, string p3, string p4) { }
		protected internal virtual void MMK() { }
		protected internal virtual void vU(int p0, string p1) { }
		public void b(XmlProcessorChain p0) { }
		public void u(object p0) { }
		public void y(int p0) { }
		public object E() { throw Bundled.Missing(); }
		public void H(bool p0) { }
		public void d(string p0, bool p1) { }
		public void V(string p0) { }
		public void X(string p0) { }
		public hQQ(object p0, object p1) : base(p0) { }
		protected internal void t(string p0) { }
		protected internal void X(string p0, string p1, TextList p2) { }
		public int MJQ() { throw Bundled.Missing(); }
		protected internal bool Cj(char p0) { throw Bundled.Missing(); }
		protected internal TextBuffer hsq = new TextBuffer();
		protected internal bool m(string p0, string p1) { throw Bundled.Missing(); }
		public hPY MJM() { throw Bundled.Missing(); }
		protected internal string t(string p0, bool p1) { throw Bundled.Missing(); }
		protected internal string k(string p0) { throw Bundled.Missing(); }
		protected internal void y(string p0, TextBuffer p1, TextBuffer p2) { }
		protected internal string t(object p0, bool p1) { throw Bundled.Missing(); }
		protected internal object r(string p0, string p1) { throw Bundled.Missing(); }
		public void s(TextList p0) { }
		protected internal string k(string p0, int p1, int p2) { throw Bundled.Missing(); }
		protected internal string H(string p0, int p1) { throw Bundled.Missing(); }
		protected internal hPY L(int p0) { throw Bundled.Missing(); }
		protected internal string E(string p0, int p1) { throw Bundled.Missing(); }
		protected internal bool m(string p0, object p1) { throw Bundled.Missing(); }
		public void MJN() { }
		protected internal int s(string p0, string p1, int p2) { throw Bundled.Missing(); }
		protected internal void I(string p0) { }
	}

	internal class hRQ {
		public bool y() { throw Bundled.Missing(); }
		public string ly() { throw Bundled.Missing(); }
		public SfZ jy() { throw Bundled.Missing(); }
		public void w(bool p0) { }
		public string V() { throw Bundled.Missing(); }
		public int k() { throw Bundled.Missing(); }
		public void V(object p0) { }
		public long X() { throw Bundled.Missing(); }
		public void X(long p0) { }
		public bool j() { throw Bundled.Missing(); }
		public void q(string p0) { }
		public long lw() { throw Bundled.Missing(); }
		public int lk() { throw Bundled.Missing(); }
		public string lV() { throw Bundled.Missing(); }
		public bool w() { throw Bundled.Missing(); }
		public int z() { throw Bundled.Missing(); }
		public byte[] jD() { throw Bundled.Missing(); }
		public void F(bool p0) { }
		public void y(object p0) { }
		public void Ky(string p0) { }
		public void r(bool p0) { }
		public string G() { throw Bundled.Missing(); }
		public void Kb(int p0) { }
		public void c(object p0) { }
		public void KF(object p0) { }
		public void MF(object p0) { }
		public void X(object p0) { }
		public void Kw(object p0) { }
		public void KX(bool p0) { }
		public void Kr(object p0) { }
		public object jf() { throw Bundled.Missing(); }
	}

	internal class hRT {
		public string z() { throw Bundled.Missing(); }
		public void a(int p0) { }
		public byte[] jD() { throw Bundled.Missing(); }
		public void Ka(byte[] p0) { }
		public string jj() { throw Bundled.Missing(); }
	}

	internal class hUg : SfZ {
		public hUg(hZO p0, int p1, object p2) { }
		public hUg(SfZ p0, int p1, object p2) { }
	}

	internal class hUK : SfZ {
		public hUK(SfZ p0) { }
		public void L(int p0) { }
	}

	internal class hvB : SfZ {
		public hvB(hDS p0) { }
	}

	internal class hvO : SfZ {
		public hvO(hDS p0) { }
	}

	internal static class hvx {
		public static string jS(int p0) { throw Bundled.Missing(); }
		public static void k(TextBuffer p0) { }
		public static long G(int p0) { throw Bundled.Missing(); }
		public static long V() { throw Bundled.Missing(); }
		public static void o(object p0, int p1, TextBuffer p2) { }
		public static string jA(byte p0) { throw Bundled.Missing(); }
		public static string jA(int p0) { throw Bundled.Missing(); }
		public static int jO(int p0) { throw Bundled.Missing(); }
		public static void o(byte[] p0, int p1, TextBuffer p2) { }
		public static bool jD(string p0) { throw Bundled.Missing(); }
		public static string c() { throw Bundled.Missing(); }
		public static void jy(TextBuffer p0) { }
		public static bool jf(string p0) { throw Bundled.Missing(); }
		public static bool lX(byte p0) { throw Bundled.Missing(); }
		public static void j(byte[] p0, int p1, byte[] p2, int p3, int p4) { }
		public static int lX(int p0, int p1) { throw Bundled.Missing(); }
		public static void j(object p0, int p1, byte[] p2, int p3, int p4) { }
		public static bool s(int p0, object p1, bool p2, bool p3) { throw Bundled.Missing(); }
		public static bool s(object p0, object p1, bool p2, bool p3) { throw Bundled.Missing(); }
		public static bool s(int p0, int p1, bool p2, bool p3) { throw Bundled.Missing(); }
		public static int n(int p0) { throw Bundled.Missing(); }
		public static SQS H(int p0, byte[] p1, byte[] p2, bool p3, System.Security.Cryptography.CipherMode p4, System.Security.Cryptography.PaddingMode p5) { throw Bundled.Missing(); }
		public static SQS X(int p0) { throw Bundled.Missing(); }
		public static void m(SQS p0, object p1, int p2) { }
		public static void V(TextBuffer p0, int p1) { }
		public static void m(SQS p0, byte[] p1, int p2) { }
		public static void r(SQS p0, byte[] p1, int p2) { }
		public static void G(SQS p0, hZQ p1) { }
		public static int jj(string p0) { throw Bundled.Missing(); }
		public static void z(string p0, TextBuffer p1) { }
		public static void r(SQS p0, object p1, int p2) { }
		public static void j(object p0, int p1, object p2, object p3, int p4) { }
		public static int[] jsv = new int[256];
		public static void q(TextBuffer p0, int p1, int p2) { }
		public static void j(byte[] p0, int p1, object p2, int p3, object p4) { }
		public static void m(SQS p0, object p1, object p2) { }
		public static void o(byte[] p0, int p1, object p2) { }
		public static int j(object p0, int p1, int p2) { throw Bundled.Missing(); }
		public static bool lG(byte p0, int p1) { throw Bundled.Missing(); }
		public static void p(TextBuffer p0, object p1, int p2, int p3) { }
		public static void lw(TextBuffer p0, string p1) { }
		public static bool y() { throw Bundled.Missing(); }
		public static SQS H(int p0, object p1, object p2, bool p3, System.Security.Cryptography.CipherMode p4, System.Security.Cryptography.PaddingMode p5) { throw Bundled.Missing(); }
		public static int j(byte[] p0, int p1, int p2) { throw Bundled.Missing(); }
		public static object ji(int p0) { throw Bundled.Missing(); }
		public static object jM(int p0) { throw Bundled.Missing(); }
		public static byte jV(string p0) { throw Bundled.Missing(); }
		public static byte jP(string p0) { throw Bundled.Missing(); }
		public static object ly(int p0, string p1) { throw Bundled.Missing(); }
		public static int jQ(int p0) { throw Bundled.Missing(); }
		public static SQS H(int p0, object p1, byte[] p2, bool p3, System.Security.Cryptography.CipherMode p4, System.Security.Cryptography.PaddingMode p5) { throw Bundled.Missing(); }
		public static void I(object p0, int p1, TextBuffer p2) { }
		public static object m() { throw Bundled.Missing(); }
		public static byte[] s() { return new byte[0]; }
		public static bool jU(int p0) { throw Bundled.Missing(); }
		public static byte[] lj(byte[] p0) { return p0; }
		public static void I(object p0, object p1, TextBuffer p2) { }
		public static byte[] ly(object p0) { throw Bundled.Missing(); }
		public static object jz(byte p0) { throw Bundled.Missing(); }
		public static object jz(int p0) { throw Bundled.Missing(); }
		public static byte[] jB(object p0) { throw Bundled.Missing(); }
		public static string jn(int p0) { throw Bundled.Missing(); }
		public static void k(SQS p0, TextBuffer p1) { }
		public static void V(TextBuffer p0, object p1) { }
		public static string jh(byte p0) { throw Bundled.Missing(); }
		public static byte[] z(byte[] p0) { throw Bundled.Missing(); }
		public static int lX(int p0, object p1) { throw Bundled.Missing(); }
		public static void o(byte[] p0, int p1, U p2) { }
		public static SQS H(int p0, byte[] p1, object p2, bool p3, System.Security.Cryptography.CipherMode p4, System.Security.Cryptography.PaddingMode p5) { throw Bundled.Missing(); }
		public static void V(string p0, string p1, TextBuffer p2) { }
		public static void j(object p0, int p1, object p2, int p3, object p4) { }
		public static void o(object p0, object p1, object p2) { }
		public static byte[] jB(int p0) { throw Bundled.Missing(); }
		public static int jk(object p0) { throw Bundled.Missing(); }
		public static void o(object p0, int p1, object p2) { }
		public static void s(long p0, string p1, object p2) { }
		public static object jX(int p0) { throw Bundled.Missing(); }
		public static bool jw(char p0) { throw Bundled.Missing(); }
		public static void ln(string p0, TextBuffer p1) { }
		public static void j(string p0) { }
		public static object jsu;
		public static void y(bool p0) { }
		public static object E() { throw Bundled.Missing(); }
		public static void w(bool p0) { }
		public static void jl(string p0) { }
		public static byte jR(string p0) { throw Bundled.Missing(); }
		public static byte a(string p0, int p1, byte p2) { throw Bundled.Missing(); }
		public static string jn(byte p0) { throw Bundled.Missing(); }
		public static void j(SQS p0, byte[] p1, int p2, int p3) { }
		public static bool lV(object p0, byte p1) { throw Bundled.Missing(); }
		public static void t(byte[] p0, int p1, bool p2, TextBuffer p3, TextBuffer p4) { }
		public static void lj(TextBuffer p0, TextBuffer p1) { }
		public static string jA(object p0) { throw Bundled.Missing(); }
		public static SQS V(SQS p0) { throw Bundled.Missing(); }
		public static void m(SQS p0, object p1, System.Collections.ICollection p2) { }
		public static void lk(string p0, TextBuffer p1) { }
		public static void c(byte[] p0, int p1, TextBuffer p2) { }
		public static void p(TextBuffer p0, byte[] p1, int p2, int p3) { }
		public static int jQ(byte p0) { throw Bundled.Missing(); }
		public static void X(hZQ p0, int p1) { }
	}

	internal class hWQ {
		public void I(hZQ p0, string p1, int p2) { }
		public int c(object p0, int p1) { throw Bundled.Missing(); }
		public void k(TextBuffer p0) { }
		public void a(int p0, int p1, int p2, byte[] p3, int p4) { }
		public void I(hZQ p0, string p1, object p2) { }
		public bool F() { throw Bundled.Missing(); }
		public void t(hWQ p0) { }
	}

	internal class hWW {
		public void L(byte[] p0, int p1, int p2, bool p3) { }
		public void es() { }
	}

	internal class hxJ : hAN {
	}

	internal class hYf {
		public void gK(int p0, string p1) { }
		public void gg(long p0, int p1) { }
	}

	internal static partial class hZC {
		public static void I(object p0, object p1, byte[] p2, int p3, int p4) { }
		public static void I(byte[] p0, int p1, byte[] p2, int p3, int p4) { }
	}

	internal class hZh {
		public void F(string p0, string p1) { }
		public void F(bool p0) { }
		public bool q() { throw Bundled.Missing(); }
		public string t() { throw Bundled.Missing(); }
		public string y() { throw Bundled.Missing(); }
	}

	internal class hZi {
		public void t() { }
		public void j(string p0) { }
		public void y(hZi p0) { }
		public int c() { throw Bundled.Missing(); }
		public object j() { throw Bundled.Missing(); }
	}

	internal partial class TextList {
		public void X(int p0) { }
		public void RR(int p0, string p1) { }
		public void RU(string p0, int p1) { }
		public object b(int p0) { throw Bundled.Missing(); }
		public void o(int p0) { }
		public int H(int p0) { throw Bundled.Missing(); }
		public void RU(string p0, object p1) { }
	}

	internal class hZO : SfZ {
		public byte[] E() { throw Bundled.Missing(); }
	}

	internal class hZP {
		public hZP(string p0) { }
		public hZP(object p0) { }
		public void b() { }
		public long t() { throw Bundled.Missing(); }
		public object s() { throw Bundled.Missing(); }
		public bool V() { throw Bundled.Missing(); }
		public bool Js() { throw Bundled.Missing(); }
	}

	internal class hZQ {
		public void k() { }
		public void V(byte[] p0) { }
		public int c() { throw Bundled.Missing(); }
		public byte[] u() { throw Bundled.Missing(); }
		public void a(object p0, int p1) { }
		public void a(byte[] p0, int p1) { }
		public bool X(object p0, int p1) { throw Bundled.Missing(); }
		public void t(byte p0) { }
		public int L() { throw Bundled.Missing(); }
		public void L(byte[] p0, int p1, int p2) { }
		public void d() { }
		public bool o(string p0) { throw Bundled.Missing(); }
		public string a() { throw Bundled.Missing(); }
		public void H(byte[] p0, int p1) { }
		public void d(hZQ p0) { }
		public void b(char p0) { }
		public void F(string p0) { }
		public void a(int p0) { }
		public void d(string p0, int p1) { }
		public void a(object p0) { }
		public void d(string p0, object p1) { }
		public bool X(byte[] p0, int p1) { throw Bundled.Missing(); }
		public char y(int p0) { return '\0'; }
		public void H(object p0, int p1) { }
		public bool X(object p0, object p1) { throw Bundled.Missing(); }
		public void V(object p0) { }
		public void L(object p0) { }
	}

	internal class hZT : SfZ {
		public hZT(object p0) { }
		public hZT(byte[] p0) { }
	}

	internal static class hZU {
		public static object s(SfU p0) { throw Bundled.Missing(); }
	}

	internal class hZx {
		public string p() { throw Bundled.Missing(); }
		public void MPC(string p0) { }
	}

	internal class hZZ : SfZ {
		public hZZ(string p0) { }
		public int Sg(byte[] p0, int p1, object p2) { throw Bundled.Missing(); }
		public void Tx() { }
	}

	internal interface i {
		void Q(byte[] p0, string p1, string p2, string p3, bool[] p4);
		void Q(string p0);
	}

	internal class iAf {
		public void Kg(string p0) { }
		public void JD(int p0, string p1, string p2, string p3) { }
		public string KR(string p0) { throw Bundled.Missing(); }
	}

	internal class iD {
	}

	internal class iJ {
		/// <summary>Would send the request to the data-lake service; this provider holds no HTTP sender for it.</summary>
		public string o(JQ request, string method) { throw new hU("RemoteFile", "Data Lake Storage requests (" + method + ") are not available in this provider."); }
	}

	internal class iOe {
		public void YQ(int p0, string[] p1) { }
	}

	internal partial class RemoteSourceSettings {
		public EvdeFen.Sql.IDataConnection a() { throw Bundled.Missing(); }
		public OperationRecord d() { return settings; }
		public string s(string p0) { return settings.vR(p0); }
		public StorageLocation n() { throw Bundled.Missing(); }
		public object cx() { throw Bundled.Missing(); }
		public object m() { throw Bundled.Missing(); }
		public object j() { throw Bundled.Missing(); }
		public string o(string p0) { return settings.vR(p0); }
		public string a(string p0) { return settings.vR(p0); }
		public object ca() { throw Bundled.Missing(); }
		public object I() { throw Bundled.Missing(); }
		public string E() { throw Bundled.Missing(); }
	}

	internal class iOM : MW {
		public void d() { }
		public void b() { }
		public void Uv(bool p0) { }
		public long p() { throw Bundled.Missing(); }
	}

	internal static class iON {
		public static StorageEntries m(RemoteSourceSettings p0) { throw Bundled.Missing(); }
		public static void F(object p0, System.Exception p1) { }
	}

	internal static partial class RemoteSourceHelpers {
		public static string s(string p0, object p1) { throw Bundled.Missing(); }
		public static string y(string p0) { throw Bundled.Missing(); }
		public static string q(string p0, string p1) { throw Bundled.Missing(); }
		public static string b(string p0, object p1, int p2) { throw Bundled.Missing(); }
	}

	internal class iOv {
		public string j(string p0) { throw Bundled.Missing(); }
	}

	internal class iOY {
		public string V(string p0) { throw Bundled.Missing(); }
	}

	internal class iP {
	}

	internal class iPA {
		public void Kg(string p0) { }
		public void JD(int p0, string p1, string p2, string p3) { }
		public string KR(string p0) { throw Bundled.Missing(); }
	}

	internal interface iPg {
	}

	internal interface iRg {
		void NC(int p0, int p1, bool[] p2);
		void S(string p0, string p1, string p2, int p3, string p4, long p5, string p6);
		void Jg(string p0, string p1, string p2, int p3);
	}

	internal class iRi {
		public iRi(RemoteSourceSettings p0) { }
		public void E(string p0) { }
		public void F(iOM p0) { }
		public void xa(string p0) { }
		public int k(int p0) { throw Bundled.Missing(); }
		public void z(string p0) { }
		public void xx(string p0) { }
		public void u(string p0) { }
		public void q(string p0) { }
		public string KR(string p0) { throw Bundled.Missing(); }
		public string j() { throw Bundled.Missing(); }
		public void k() { }
		public int y() { throw Bundled.Missing(); }
		public string t(int p0) { throw Bundled.Missing(); }
		public string c(int p0) { throw Bundled.Missing(); }
		public string G(int p0) { throw Bundled.Missing(); }
		public void w() { }
		public void m(string p0, int p1, string p2, int p3) { }
		public void u(string p0, int p1) { }
		public void y(string p0, string p1, string p2) { }
		public void w(bool p0) { }
		public void xR(System.IO.BufferedStream p0) { }
		public void V(string p0, int p1, long p2) { }
		public void Dispose() { }
	}

	internal class iRM {
		public void Kg(string p0) { }
		public void JD(int p0, string p1, string p2, string p3) { }
		public string KR(string p0) { throw Bundled.Missing(); }
	}

	internal class iRN {
		public iRN(RemoteSourceSettings p0) { }
		public void F(string p0, string p1, WrappedStream p2) { }
	}

	internal interface iRQ {
		void Q(string p0, string p1, int p2, string p3, long p4, string p5, string p6, string p7, string p8, bool p9, bool p10, int p11);
		void NW(string p0, int p1, int p2);
		void Z(string p0, string p1, string p2, bool p3, int p4);
		void NC(int p0, int p1, bool[] p2);
		void MQ(string p0, string p1, string p2, string p3, string p4);
		void gg(string p0);
	}

	internal class iRR {
		public void q(string p0) { }
		public void I(iOM p0) { }
		/// <summary>Would download a file of the share to the monitored stream; no part holds this client's HTTP transport.</summary>
		public void V(string path) { throw new ComponentException(118, "Requests to Azure File Storage are not available in this provider."); }
		public string m() { throw Bundled.Missing(); }
		/// <summary>Would list a directory of the share; no part holds this client's HTTP transport.</summary>
		public void n(string path) { throw new ComponentException(118, "Requests to Azure File Storage are not available in this provider."); }
		public int r() { throw Bundled.Missing(); }
		public string m(int p0) { throw Bundled.Missing(); }
		public string s(int p0) { throw Bundled.Missing(); }
		public int o(int p0) { throw Bundled.Missing(); }
		public void a() { }
		public void Dispose() { }
		public iRR(RemoteSourceSettings p0) { }
		public void KR(string p0) { }
		public void b(int p0) { }
		public void a(string p0) { }
		public void X(string p0) { }
	}

	internal class iRU {
		public void Kg(string p0) { }
		public void JD(int p0, string p1, string p2, string p3) { }
		public string KR(string p0) { throw Bundled.Missing(); }
	}

	internal partial interface IRemoteStorageClient {
		void gf();
		bool gK(StorageEntry p0);
		void PK(StorageEntry p0, StorageEntry p1);
		void Pg(StorageEntry p0, StorageEntry p1);
		void PU(StorageEntry p0, WrappedStream p1);
	}

	internal partial class StorageEntries {
		public int MMg() { throw Bundled.Missing(); }
	}

	internal class ixW {
		public string KR(string p0) { throw Bundled.Missing(); }
	}

	internal partial class StorageEntry {
		public StorageEntry(object p0, string p1, string p2, bool p3, long p4) { }
		public StorageEntry(object p0, object p1, string p2, bool p3, long p4, long p5) { }
		public StorageEntry(object p0, string p1, string p2, bool p3) { }
		public bool V() { throw Bundled.Missing(); }
		public StorageEntry(StorageLocation p0, string p1, string p2, bool p3) { }
		public StorageEntry(StorageLocation p0, string p1, string p2, bool p3, long p4, long p5) { }
	}

	internal class iY {
	}

	internal class JQ {
		public JQ(iN p0) { }
		public void p(byte[] p0) { }
		public void v() { }
		public void X(MW p0) { }
		/// <summary>Would stream the response of the request into the monitored stream; no HTTP sender is held for it.</summary>
		public void w(string method) { throw new hU("RemoteFile", "Data Lake Storage requests (" + method + ") are not available in this provider."); }
		public SettingsMap K() { return new SettingsMap(); }
		public void f() { }
	}

	internal class MC {
		public void o(string p0) { }
		public void K(int p0, string p1, string p2, string p3) { }
		public string w(string p0) { throw Bundled.Missing(); }
	}

	internal class MD {
		public void E(string p0) { }
		public void K(int p0, string p1, string p2, string p3) { }
		public string s(string p0) { throw Bundled.Missing(); }
	}

	internal class Mi {
		public string l(string p0) { throw Bundled.Missing(); }
	}

	internal class MM {
		public void x(string p0) { }
		public void i(int p0, string p1, string p2, string p3) { }
		public string f(string p0) { throw Bundled.Missing(); }
	}

	internal class MRA {
		public MRA(UploadJobTracker p0, object p1) { }
		public void j(ChunkAppendJob p0) { }
		public void t() { }
	}

	internal class MRW {
	}

	internal class MW {
	}

	internal class MY {
		public void g(string p0) { }
		public void T(int p0, string p1, string p2, string p3) { }
		public string I(string p0) { throw Bundled.Missing(); }
	}

	internal class NAC {
		public NAC(Nxe p0) { }
		public void s(object p0) { }
	}

	internal class NAe {
		public NAe(Nxe p0) { }
		public void s(object p0) { }
	}

	internal interface NAf {
		void N(string p0, string p1, int p2, long p3, long p4, long p5, string p6, string p7, string p8, int p9);
	}

	internal class NAg {
		public NAg(Nxe p0) { }
		public void s(object p0) { }
	}

	internal interface NAJ {
		void NC(int p0, int p1, bool[] p2);
		void J(string p0, string p1, string p2, int p3, string p4, long p5, int p6, string p7, string p8, bool p9);
		void D(string p0, string p1, string p2, string p3, int p4, int p5, string p6);
	}

	internal class NAl {
		public NAl(Nxe p0) { }
		public void s(object p0) { }
	}

	internal class NAM {
		public NAM(Nxe p0) { }
		public void s(object p0) { }
	}

	internal interface NAN {
		void MU(string p0, string p1, bool p2, string p3, int p4);
		void NC(int p0, int p1, bool[] p2);
		void A(string p0, int p1, int p2, string p3, string p4, bool p5);
		void i(string p0, string p1, string p2, string p3, int p4, string p5, string p6, string p7, long p8, bool p9);
		void x(string p0, string p1, string p2, bool p3, int p4, int p5);
	}

	internal class NAT : NUe {
		public bool G() { throw Bundled.Missing(); }
		public NAT(NAi p0, object p1, Nxe p2) { }
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void OP(string p0) { }
		public void F(int p0) { }
		public void w(string p0) { }
		public void L(string p0) { }
		public void t(hZi p0) { }
		public void s(bool p0) { }
		public void AB(object p0) { }
		public void y(string p0) { }
		public void p(SfZ p0) { }
		public void E(string p0) { }
		public void I(string p0) { }
		public void H(string p0) { }
		public void F(string p0) { }
		public void u(string p0, string p1) { }
		public bool G(string p0) { throw Bundled.Missing(); }
		public void y(SfZ p0) { }
		public void s(string p0) { }
		public void j(string p0, string p1) { }
		public void DF() { }
	}

	internal interface NAv {
		void O(string p0, string p1, string p2, int p3, string p4, string p5);
		void NC(int p0, int p1, bool[] p2);
		void S(string p0, string p1, string p2, string p3, int p4, string p5, string p6, long p7, string p8, bool p9);
	}

	internal class NBB {
		public byte[] p;
		public byte[] K;
		public byte[] w;
		public byte[] o;
	}

	internal class NBJ {
		public int x;
		public bool xa() { throw Bundled.Missing(); }
		public bool xH() { throw Bundled.Missing(); }
		public byte[] fio;
		public byte[] fim;
		public byte[] fin;
		public byte[] y(bool p0) { throw Bundled.Missing(); }
		public byte[] B;
		public byte[] g;
		public int k() { throw Bundled.Missing(); }
		public void X(object p0) { }
		public bool E() { throw Bundled.Missing(); }
		public void X(byte[] p0) { }
		public bool z() { throw Bundled.Missing(); }
	}

	internal class NBO {
		public void Tf(NBB p0) { }
		public byte[] TS(byte[][] p0) { throw Bundled.Missing(); }
		public byte[][] Th(object p0) { throw Bundled.Missing(); }
	}

	internal class Nf {
	}

	internal class NOA {
		public byte[] t(object p0, byte[] p1, int p2, int p3) { throw Bundled.Missing(); }
		public object a(object p0, byte[] p1, int p2, int p3) { throw Bundled.Missing(); }
	}

	internal class NOi : GNUC_fcz {
		public NOi(NAg p0, object p1) { }
	}

	internal class NOJ {
		public void F(string p0, int p1) { }
		public void L(string p0) { }
		public void V(string p0) { }
	}

	internal class NOl {
		public void a(int p0) { }
		public NOW iW(object p0, object p1, byte[] p2, byte[] p3) { throw Bundled.Missing(); }
	}

	internal class NOM {
		public string y() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public void L(string p0) { }
	}

	internal class NOQ {
		public string a() { throw Bundled.Missing(); }
		public string k() { throw Bundled.Missing(); }
		public int aD() { throw Bundled.Missing(); }
		public long aP() { throw Bundled.Missing(); }
		public void JE(string p0) { }
		public TextList u() { throw Bundled.Missing(); }
		public TextList @as() { return default(TextList); }
		public string at() { throw Bundled.Missing(); }
		public string w() { throw Bundled.Missing(); }
		public string s() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public IOperationFactory r() { throw Bundled.Missing(); }
		public bool L() { throw Bundled.Missing(); }
		public void t(int p0) { }
		public void E(string p0) { }
		public void o(string p0) { }
		public void m(string p0) { }
		public void q(string p0) { }
		public void H(bool p0) { }
		public void s(string p0) { }
		public void G(string p0) { }
		public void b(string p0) { }
		public void X(string p0) { }
		public void z(string p0) { }
		public void Jt(string p0) { }
		public void Jo(string p0) { }
		public void Jq(string p0) { }
		public void Jm(object p0) { }
		public string ak() { throw Bundled.Missing(); }
		public void JH(string p0) { }
		public void Js(string p0) { }
		public void JG(long p0) { }
		public void Jb(int p0) { }
		public void Jr(string p0) { }
		public void r(int p0) { }
		public object c() { throw Bundled.Missing(); }
		public string aa() { throw Bundled.Missing(); }
	}

	internal class NOW {
		public byte[] TransformFinalBlock(object p0, int p1, object p2) { throw Bundled.Missing(); }
	}

	internal interface NRf {
		void U(string p0, string p1, string p2, string p3, string p4, long p5);
		void iP(string p0, string p1, string p2, long p3);
		void J(string p0, string p1, string p2, long p3, string p4, long p5, long p6, string p7, string p8);
		void NC(int p0, int p1, bool[] p2);
		void iY(string p0, string p1, string p2, string p3);
		void Mg(int p0, string p1, long p2, long p3, string p4);
	}

	internal class NRM {
		public NRM(object p0) { }
		public string E() { throw Bundled.Missing(); }
		public static void s(string p0, TextBuffer p1) { }
		public void j(long p0) { }
		public void y(string p0, string p1) { }
		public void j(int p0) { }
		public void t() { }
		public void r(string p0, string p1, System.Collections.ArrayList p2, System.Collections.ArrayList p3, TextBuffer p4) { }
	}

	internal class NRx {
		public NRx(Nxe p0) { }
		public void s(object p0) { }
	}

	internal interface NRY {
		void NC(int p0, int p1, bool[] p2);
		void R(string p0, string p1, int p2, string p3, string p4, string p5);
		void J(string p0, string p1, string p2, int p3, string p4, string p5, long p6, string p7, string p8, string p9, bool p10, string p11);
	}

	internal static class NTW {
		public static System.Security.Cryptography.HashAlgorithm d(object p0) { throw Bundled.Missing(); }
		public static NOl o(string p0) { throw Bundled.Missing(); }
		public static void Jb(ref System.Security.Cryptography.RSAParameters p0) { }
		public static NBO p(string p0) { throw Bundled.Missing(); }
		public static int V(System.Security.Cryptography.ICryptoTransform p0) { throw Bundled.Missing(); }
		public static int w(System.Security.Cryptography.ICryptoTransform p0) { throw Bundled.Missing(); }
		public static void JV(ref System.Security.Cryptography.DSAParameters p0) { }
		public static System.Security.Cryptography.HashAlgorithm d(string p0) { throw Bundled.Missing(); }
		public static byte[] s(System.Security.Cryptography.HashAlgorithm p0) { throw Bundled.Missing(); }
	}

	internal class NUC : ComponentBase {
		protected internal virtual string Ax(hBR p0) { throw Bundled.Missing(); }
		public virtual void RB() { }
		public NUC(object p0) : base(p0) { }
		protected internal GNUC_W W;
		protected internal GNUC_fct fct;
		protected internal GNUC_fcw fcw;
		protected internal GNUC_J J;
		protected internal GNUC_fcy fcy;
		protected internal GNUC_fcz fcz;
		public object x;
		public object RO() { throw Bundled.Missing(); }
		public void ApplyFirewall(NAU p0) { }
		public void ApplyLocalHost(NAU p0) { }
		public void ApplyFirewall(NAR p0) { }
		public void ApplyLocalHost(NAR p0) { }
		public void ApplyFirewall(NAA p0) { }
		public void ApplyLocalHost(NAA p0) { }
		public void ApplyFirewall(NAx p0) { }
		public void ApplyLocalHost(NAx p0) { }
		public void ApplyLocalHost(NAT p0) { }
		public void ApplyFirewall(NAZ p0) { }
		public void ApplyLocalHost(NAZ p0) { }
		public void ApplyFirewall(Nxi p0) { }
		public void ApplyLocalHost(Nxi p0) { }
		public void ApplyFirewall(NxP p0) { }
		public void ApplyLocalHost(NxP p0) { }
		public void ApplyFirewall(object p0) { }
		public void ApplyLocalHost(object p0) { }
	}

	internal class NUe : NUY {
		protected internal System.Collections.ArrayList eou = new System.Collections.ArrayList();
		protected internal System.Collections.ArrayList eot = new System.Collections.ArrayList();
		protected internal TextBuffer eok = new TextBuffer();
		public virtual void AJ() { }
		protected internal virtual string Ax(hBR p0) { throw Bundled.Missing(); }
		protected internal virtual void Ov(TextBuffer p0) { }
		protected internal virtual void eU(hZQ p0, long p1) { }
		protected internal virtual void MK(string p0, int p1, byte[] p2, int p3, bool p4) { }
		protected internal virtual void xl() { }
		protected internal virtual void xv() { }
		protected internal virtual void Ol(TextBuffer p0) { }
		public virtual void NC(int p0, int p1, bool[] p2) { }
		public virtual void OP(string p0) { }
		public virtual string xf() { throw Bundled.Missing(); }
		public virtual void eg(string p0, bool[] p1) { }
		public virtual string xi() { throw Bundled.Missing(); }
		public virtual void xZ(string p0) { }
		protected internal virtual void OD(hZi p0) { }
		public virtual int xD() { throw Bundled.Missing(); }
		public virtual void Oe(int p0) { }
		public virtual int AZ() { throw Bundled.Missing(); }
		public NUe(object p0, object p1) : base(p0) { }
		protected internal int P;
		protected internal bool eoy;
		protected internal void vH(string p0, string p1) { }
		public void j(string p0, string p1) { }
		protected internal TextBuffer B = new TextBuffer();
		protected internal void n(string p0, string p1) { }
		public bool C;
		protected internal void YX() { }
		protected internal long Jt(hZQ p0) { throw Bundled.Missing(); }
		protected internal long eom;
		public void vP(string p0, string p1) { }
		public static void j(string p0, TextBuffer p1, TextBuffer p2, bool p3) { }
		public void vK(string p0, string p1) { }
		protected internal void Js(TextBuffer p0) { }
		protected internal void Jo(bool p0) { }
		protected internal void Jd(bool p0) { }
		protected internal void Yb() { }
		protected internal void w(hZQ p0, bool p1) { }
		protected internal string Fg(string p0) { throw Bundled.Missing(); }
		protected internal void n(bool p0, string p1, int p2) { }
		public void vK(string p0, object p1) { }
		public bool D;
		protected internal bool eov;
		protected internal void YG() { }
		public int L(string p0, string p1, int p2) { throw Bundled.Missing(); }
		protected internal SfU Dy() { throw Bundled.Missing(); }
		protected internal NOQ eos;
		protected internal bool Yw() { throw Bundled.Missing(); }
		protected internal void JV(TextBuffer p0) { }
		protected internal long Jb(string p0) { throw Bundled.Missing(); }
		protected internal bool JX(string p0) { throw Bundled.Missing(); }
		protected internal void Jp(long p0) { }
		protected internal void Yn() { }
		protected internal void Jw(string p0) { }
		protected internal void Fa(TextBuffer p0) { }
		public bool vg(System.Collections.ArrayList p0, object p1) { throw Bundled.Missing(); }
		public void vP(object p0, object p1) { }
		public bool G() { throw Bundled.Missing(); }
		public void OP(object p0) { }
		protected internal void d(int p0, TextBuffer p1) { }
		public void Oh(string p0) { }
		public void FQ(int p0) { }
		public object oauth;
		/// <summary>Would send a request (url, verb, body) to the storage service; no part holds this client's HTTP transport.</summary>
		public void G(string url, int verb, string body) { throw new ComponentException(118, "Requests to cloud storage services are not available in this provider."); }
		public void y(string p0, string p1, bool p2) { }
		public void q(string p0, string p1, TextList p2) { }
		public void RB() { }
		public void OY(string p0) { }
		public static void Jp(string p0) { }
		protected internal void YE() { }
		protected internal string Jt(object p0) { throw Bundled.Missing(); }
		protected internal object yt() { throw Bundled.Missing(); }
		public GNUe_x x;
		public void OD(object p0) { }
		public string xe() { throw Bundled.Missing(); }
		public void X(bool p0, long p1) { }
		/// <summary>Would send a request (url, verb, body) and read its answer; no part holds this client's HTTP transport.</summary>
		public void s(string url, int verb, string body, bool read) { throw new ComponentException(118, "Requests to cloud storage services are not available in this provider."); }
		public void vP(string p0, object p1) { }
		protected internal object eor;
		protected internal void YH() { }
		protected internal void FJ(hZQ p0) { }
		public void H(TextList p0, string p1, TextBuffer p2) { }
		public int y(string p0, string p1) { throw Bundled.Missing(); }
		protected internal bool eop;
		public void vd(string p0, int p1) { }
		protected internal void Ft(int p0) { }
		public void OC(string p0) { }
		public void Of(string p0) { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void F(int p0) { }
		public void w(string p0) { }
		public void L(string p0) { }
		public void a(string p0) { }
		public void s(bool p0) { }
		public void t(hZi p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void E(bool p0, string p1, string p2) { }
		protected internal int X(string p0, string p1) { throw Bundled.Missing(); }
		public void p(SfZ p0) { }
		protected internal int yX() { throw Bundled.Missing(); }
		public string xC() { throw Bundled.Missing(); }
		public void u(long p0, hZQ p1, string p2) { }
		public void q(object p0, string p1, TextList p2) { }
		protected internal void o(byte[] p0, int p1, int p2) { }
		protected internal void I(int p0, bool p1) { }
		public GNUe_I I() { throw Bundled.Missing(); }
		protected internal void Js(object p0) { }
		public static void n(string p0, object p1) { }
		public void s(string p0, int p1) { }
		public object requestState;
		public void y(SfZ p0) { }
		public void DF() { }
		public bool vg(System.Collections.ArrayList p0, string p1) { throw Bundled.Missing(); }
		public void vv(string p0, object p1) { }
		public void vv(string p0, long p1) { }
		protected internal int va(SfU p0, string p1) { throw Bundled.Missing(); }
		public long z() { throw Bundled.Missing(); }
		protected internal bool AC() { throw Bundled.Missing(); }
		protected internal void Co(bool p0) { }
		public object b() { throw Bundled.Missing(); }
		protected internal void Jp(object p0) { }
		protected internal void Jp(int p0) { }
		public virtual void Q(byte[] p0, string p1, string p2, string p3, bool[] p4) { }
		public virtual void Q(string p0) { }
		public NUe() : base(null) { }
		public void BlobTypeName(int p0, object p1) { }
		public void y(string p0, long p1) { }
		public void LeaseActionName(int p0, object p1) { }
		protected internal int b(object p0) { throw Bundled.Missing(); }
		public void H(TextList p0, string p1, object p2) { }
		public void PutBlock(string p0, string p1, object p2, object p3) { }
		public int ParseLeaseState(object p0) { throw Bundled.Missing(); }
		public string FormatDate(object p0, string p1, TextBuffer p2) { throw Bundled.Missing(); }
		public int ParseBlobType(object p0) { throw Bundled.Missing(); }
		public void PutBlock(string p0, string p1, object p2, hZQ p3) { }
		public bool vg(object p0, object p1) { throw Bundled.Missing(); }
		public void V(object p0) { }
		public void r(object p0) { }
		public void L(object p0) { }
		public void G(object p0) { }
		public void I(object p0) { }
		public void d(object p0) { }
		public void m(object p0) { }
		public void F(object p0) { }
		public void u(object p0) { }
		public void c(object p0) { }
		public void s(object p0) { }
		public void G(string p0, int p1, object p2) { }
		public void G(string p0, object p1, int p2) { }
		public void DownloadFileContent(string p0, System.Collections.ICollection p1) { }
		public void y(object p0) { }
		public void X(bool p0, object p1) { }
		public int y(string p0, TextList p1) { throw Bundled.Missing(); }
		public void i(string p0, int p1, string p2, object p3, int p4, string p5, object p6, object p7, System.Collections.ICollection p8, object p9) { }
		public void w(object p0) { }
		public void s(string p0, int p1, object p2, bool p3) { }
		public void S(TextList p0, string p1, TextList p2, string p3, int p4, string p5, string p6, long p7, IOperationFactory p8, object p9) { }
		public void Oe(object p0) { }
		public void SetMaxAppKeyResults(object p0) { }
		public void SetMaxPartResults(object p0) { }
		public void SetMaxResults(object p0) { }
		public void WriteFileMetadata(int p0, string p1, NxR p2, bool p3) { }
		public void BuildItemUrl(string p0, string p1, TextList p2, TextBuffer p3) { }
		public void E(string p0, bool p1, hZQ p2, object p3) { }
		public void ListParts(string p0, int p1, bool p2, SfU p3, object p4) { }
		public void J(TextList p0, string p1, object p2, int p3, int p4, long p5, int p6, TextList p7, string p8, bool p9) { }
		public void BuildItemUrl(string p0, TextList p1, TextList p2, TextBuffer p3) { }
		public void ComputeSha1(string p0, object p1, object p2) { }
		public void GetHomeDirectory(object p0) { }
		public void NormalizePath(string p0, object p1) { }
		public void N(int p0, object p1, int p2, long p3, long p4, long p5, IOperationFactory p6, string p7, string p8, int p9) { }
		public void j(object p0) { }
		public void p(object p0) { }
		public void k(object p0) { }
		public void q(object p0) { }
		public void BuildUrl(string p0, string p1, object p2) { }
		public bool vg(object p0, string p1) { throw Bundled.Missing(); }
		public void c(hex p0, SfU p1) { }
		public void X(SfU p0, byte[] p1, int p2) { }
		public void X(SfU p0, object p1, System.Collections.ICollection p2) { }
		public void a(SfU p0, TextBuffer p1) { }
		public int d() { throw Bundled.Missing(); }
		protected internal void c(string p0, string p1, TextList p2, bool p3, bool p4, bool p5) { }
		protected internal void q(SfU p0, string p1, string p2, bool p3) { }
		protected internal void q(System.Collections.ArrayList p0, string p1, string p2, bool p3) { }
		protected internal void y(string p0, string p1, hZQ p2, hZQ p3, bool p4, bool p5, TextBuffer p6) { }
		protected internal void z(long p0) { }
	}

	internal class NUg : GNUC_W {
		public NUg(NRx p0, object p1) { }
	}

	internal partial class ComponentBase {
		public virtual void N(int p0, string p1) { }
		public string Ax(object p0) { throw Bundled.Missing(); }
		public static bool eha;
		public static bool p() { throw Bundled.Missing(); }
		protected internal NAU hle;
		protected internal GNUh_hDv hDv;
		protected internal virtual string Ax(hBR p0) { throw Bundled.Missing(); }
		public int X(string p0) { throw Bundled.Missing(); }
		public int X(string p0, string p1) { throw Bundled.Missing(); }
		public int y(string p0, string p1) { throw Bundled.Missing(); }
		public int X(object p0) { throw Bundled.Missing(); }
		public int y(object p0, string p1) { throw Bundled.Missing(); }
		public long E(object p0) { throw Bundled.Missing(); }
		public int X(string p0, object p1) { throw Bundled.Missing(); }
		public int X(IOperationFactory p0) { throw Bundled.Missing(); }
		public void VerifyDetachedSignature(object p0, int p1) { }
		public void LogPacket(hli p0) { }
		public object E() { throw Bundled.Missing(); }
		public void y(object p0) { }
		public void VerifyWithHashes(hlU p0, object p1, object p2) { }
		public void FR(object p0) { }
		public void c(string p0, object p1) { }
		public static byte[] I;
	}

	internal class NUP : ComponentBase {
		public NUP(object owner) : base(owner) { }
		public void L(string p0) { }
	}

	internal class NUY : NUP {
		public NUY(object owner) : base(owner) { }
		public string AS() { throw Bundled.Missing(); }
		public object RO() { throw Bundled.Missing(); }
		public object AK() { throw Bundled.Missing(); }
		public object hr() { throw Bundled.Missing(); }
		public string yj() { throw Bundled.Missing(); }
		public object ys() { throw Bundled.Missing(); }
		public string H(string p0, bool p1) { throw Bundled.Missing(); }
		public void r(string p0, string p1) { }
		public int RA() { throw Bundled.Missing(); }
		public void t(string p0, string p1) { }
		public void y(int p0, object p1) { }
		public SYO mU() { return firewall; }
		private readonly SYO firewall = new SYO();
		public void yn(SYO p0) { }
		public void Al() { }
		public object W;
		public void xf(string p0) { }
		public long Dc() { throw Bundled.Missing(); }
		public void Nh(int p0, string p1, string p2) { }
		public void AA(System.Exception p0) { }
		public void JV(string p0) { }
		public void c(byte[] p0, string p1, string p2, string p3, bool[] p4) { }
		public void el(int p0, string p1) { }
		public void iC(string p0, int p1, string p2, string p3) { }
		public void eK(int p0, string p1) { }
		public void N(int p0, string p1) { }
		public string Jb(object p0) { throw Bundled.Missing(); }
	}

	internal class Nx {
		public Nx(object p0) { }
		public void y(iRv p0) { }
		public void F(string p0, string p1) { }
	}

	internal class NxA {
		public void d() { }
	}

	internal class NxC : GNUC_fcy {
		public NxC(NAl p0, object p1, Nxe p2) { }
	}

	internal class NxD {
		public void j() { }
		public string y() { throw Bundled.Missing(); }
		public object lj() { throw Bundled.Missing(); }
		public string w() { throw Bundled.Missing(); }
		public string G() { throw Bundled.Missing(); }
		public string k() { throw Bundled.Missing(); }
		public object z() { throw Bundled.Missing(); }
		public string X() { throw Bundled.Missing(); }
		public string n() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public string ly() { throw Bundled.Missing(); }
	}

	internal class Nxg {
		public int tc() { throw Bundled.Missing(); }
		public string L() { throw Bundled.Missing(); }
		public TextList s() { throw Bundled.Missing(); }
		public string E() { throw Bundled.Missing(); }
		public TextList V() { throw Bundled.Missing(); }
		public void z(Nxg p0) { }
		public void a(bool p0) { }
		public string q() { throw Bundled.Missing(); }
		public int d() { throw Bundled.Missing(); }
		public long z() { throw Bundled.Missing(); }
		public int t() { throw Bundled.Missing(); }
		public string b() { throw Bundled.Missing(); }
		public bool m() { throw Bundled.Missing(); }
		public void y(int p0) { }
		public void s(string p0) { }
		public void d(string p0) { }
		public void b(string p0) { }
		public void F(int p0) { }
		public void E(string p0) { }
		public void o(string p0) { }
		public void L(string p0) { }
		public void w(string p0) { }
		public void V(string p0) { }
		public void t(string p0) { }
		public void X(string p0) { }
		public void p(long p0) { }
	}

	internal class NxK {
		public void c() { }
		public string d() { throw Bundled.Missing(); }
		public string s() { throw Bundled.Missing(); }
		public string I() { throw Bundled.Missing(); }
	}

	internal class NxM : GNUC_fcw {
		public NxM(NAC p0, object p1, Nxe p2) { }
	}

	internal static class NxO {
		public static string J;
		public static byte[] R;
		public static object N;
		public static object Y;
	}

	internal class NxP : NUe {
		public NxP(NAW p0, object p1, Nxe p2) { }
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public void RB() { }
		public void FF(SvT p0) { }
		public void yR(SPi p0) { }
		public void xi(SPi p0) { }
		public void yX(int p0) { }
		public SPi mq() { throw Bundled.Missing(); }
		public void OP(string p0) { }
		public void F(int p0) { }
		public void L(string p0) { }
		public void t(hZi p0) { }
		public void s(bool p0) { }
		public void d(long p0) { }
		public void AB(object p0) { }
		public void I(string p0) { }
		public void p(SfZ p0) { }
		public void F(string p0) { }
		public void q(string p0) { }
		public void I(string p0, string p1) { }
		public void p(string p0) { }
		public GNxP_I I() { throw Bundled.Missing(); }
		public void c(string p0, string p1) { }
		public bool s(string p0) { throw Bundled.Missing(); }
		public void y(SfZ p0) { }
		public void H(string p0, string p1) { }
		public void V(string p0, string p1) { }
		public void DF() { }
	}

	internal class NxR {
		public string t() { throw Bundled.Missing(); }
		public int d() { throw Bundled.Missing(); }
		public void a(string p0) { }
		public void Kr(string p0) { }
		public string b() { throw Bundled.Missing(); }
		public string E() { throw Bundled.Missing(); }
		public string a() { throw Bundled.Missing(); }
		public string w() { throw Bundled.Missing(); }
		public string o() { throw Bundled.Missing(); }
		public bool y() { throw Bundled.Missing(); }
		public int JL() { throw Bundled.Missing(); }
		public string s() { throw Bundled.Missing(); }
		public System.Collections.ICollection p() { throw Bundled.Missing(); }
		public void y(string p0) { }
		public bool L() { throw Bundled.Missing(); }
		public object X() { throw Bundled.Missing(); }
		public bool JF() { throw Bundled.Missing(); }
		public void Ka(int p0) { }
		public void q(string p0) { }
		public void c(string p0) { }
		public void Kb(string p0) { }
		public void X(string p0) { }
		public void Ky(long p0) { }
		public string V() { throw Bundled.Missing(); }
		public string z() { throw Bundled.Missing(); }
		public void b(bool p0) { }
		public void w(string p0) { }
		public void F(string p0) { }
		public void r(string p0) { }
		public void V(string p0) { }
		public void Kw(string p0) { }
		public void KF(string p0) { }
		public void Kq(string p0) { }
		public void KV(string p0) { }
		public void KX(bool p0) { }
		public void Kc(bool p0) { }
		public void Mb(bool p0) { }
		public void Mw(string p0) { }
	}

	internal class NxS : GNUC_J {
		public NxS(NAe p0, object p1, Nxe p2) { }
	}

	internal class NxT {
		public virtual object Clone() { throw Bundled.Missing(); }
		public void WriteOutput(object p0, int p1, int p2) { }
		public void y(object p0, int p1) { }
		public static int UpdateCrc(object p0, int p1, int p2) { throw Bundled.Missing(); }
		public void ParseKey(object p0, int p1, int p2) { }
		public void c(int p0, int p1, string p2, hWQ p3, object p4, int p5, TextBuffer p6) { }
		protected internal PgpPublicSubkeyPacket Sgf;
		protected internal PgpPublicSubkeyPacket hNY;
		public void Ui(object p0, int p1) { }
		public void s(object p0, int p1) { }
		public void c(object p0) { }
	}

	internal class Nxv {
		public Nxv(object p0, object p1, BlobRestClient p2) { }
		public void j(string p0, string p1, string p2) { }
		public bool H(hBR p0) { throw Bundled.Missing(); }
		public string F(hBR p0) { throw Bundled.Missing(); }
		public Nxv(object p0, object p1, DropboxClient p2) { }
		public Nxv(object p0, object p1, GraphDriveClient p2) { }
		public string c() { throw Bundled.Missing(); }
		public Nxv(object p0, object p1, GoogleDriveClient p2) { }
		public bool r() { throw Bundled.Missing(); }
		public bool L() { throw Bundled.Missing(); }
		public void j(bool p0) { }
		public Nxv(object p0, object p1, BoxClient p2) { }
	}

	internal class NxW : GNUC_fct {
		public NxW(NAM p0, object p1) { }
	}

	internal class Nxx {
		public int Jc() { throw Bundled.Missing(); }
		public string L() { throw Bundled.Missing(); }
		public void BM(Nxx p0) { }
		public void n(string p0) { }
		public void V(string p0) { }
		public void y(string p0) { }
		public int d() { throw Bundled.Missing(); }
		public long w() { throw Bundled.Missing(); }
		public long k() { throw Bundled.Missing(); }
		public long JF() { throw Bundled.Missing(); }
		public IOperationFactory r() { throw Bundled.Missing(); }
		public string u() { throw Bundled.Missing(); }
		public string I() { throw Bundled.Missing(); }
		public int z() { throw Bundled.Missing(); }
		public void k(long p0) { }
		public void L(long p0) { }
		public void X(long p0) { }
		public void E(string p0) { }
		public void u(long p0) { }
		public void w(string p0) { }
		public void j(string p0) { }
		public void H(int p0) { }
		public void z(long p0) { }
		public void Bf(string p0) { }
		public void BB(int p0) { }
	}

	internal interface NxY {
		void ie(string p0, bool p1, long p2, string p3);
		void OW(int p0);
		void N(int p0, string p1);
		void SY(int p0, string p1, string p2);
		void iD(int p0, long p1, long p2, int p3);
		void OK(int p0);
		void il(int p0, long p1, int p2, byte[] p3);
	}

	internal class NxZ {
	}

	internal class PC {
		public PC(string p0, string p1) { }
	}

	internal partial class TextBuffer {
		public void k(string p0, string p1) { }
		public void q() { }
		public void y(string p0, int p1) { }
		public void n() { }
		public void Rz(TextBuffer p0) { }
		/// <summary>The text read as a long whole number (0 when it is none).</summary>
		public long a() {
			long value;
			return long.TryParse(m().Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}
		public void qk(string p0) { }
		/// <summary>The text as bytes, one a character (the buffer keeps binary data that way).</summary>
		public byte[] u() {
			string value = m();
			byte[] bytes = new byte[value.Length];
			for(int index = 0; index < value.Length; index++) {
				bytes[index] = (byte)value[index];
			}
			return bytes;
		}
		/// <summary>Appends a number.</summary>
		public void H(long value) {
			y(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		public void H(byte[] p0, int p1) { }
		/// <summary>Appends a character.</summary>
		public void V(char c) {
			y(c.ToString());
		}
		public bool qy(string p0) { throw Bundled.Missing(); }
		public void w(long p0) { }
		public void o(int p0) { }
		public void w(object p0) { }
		public void k(long p0) { }
		public void Km() { }
		public void qH(int p0) { }
		public int L(string p0, int p1) { throw Bundled.Missing(); }
		public string qf(int p0) { throw Bundled.Missing(); }
		public void I(object p0, int p1) { }
		public void Ey(object p0, int p1) { }
		/// <summary>The character at index.</summary>
		public char qT(int index) {
			return m()[index];
		}
		public void Ku() { }
		public void qk(object p0) { }
		public byte[] qd(int p0) { throw Bundled.Missing(); }
		public void H(object p0, int p1) { }
		public void X(byte[] p0) { }
		public void F(string p0, object[] p1) { }
		public void z(byte p0) { }
		public bool Ro(string p0) { throw Bundled.Missing(); }
		public void I(string p0, int p1) { }
		public void q(byte[] p0) { }
		public void q(object p0) { }
		public void E(byte[] p0, int p1) { }
		public void X(object p0) { }
		public void H() { }
		public void qJ(int p0) { }
		public void s(int p0, object p1) { }
		public void k(string p0, object p1) { }
		public void G(string p0, object[] p1) { }
		public void H(object p0, object p1) { }
		public void z(int p0) { }
		public void o(byte p0) { }
		public void qJ(object p0) { }
		public static int EE(string p0, string p1) { throw Bundled.Missing(); }
		public bool r(byte[] p0, int p1) { throw Bundled.Missing(); }
		public void H(byte[] p0, object p1) { }
		public bool Rk(byte[] p0) { throw Bundled.Missing(); }
		public int RG(char p0) { throw Bundled.Missing(); }
		public void z(object p0) { }
		public void E(object p0, int p1) { }
		public void p(object p0) { }
		public void G(object p0) { }
		public bool r(object p0, int p1) { throw Bundled.Missing(); }
		public void y(int p0) { }
		public void y(object p0) { }
	}

	internal class SDA {
		public void o(bool p0, long p1, long p2) { }
		public void w(object p0, SYQ p1, SYQ p2) { }
		public SDA(i p0) { }
		public void Ni(byte[] p0, SfU p1, long p2, SWP p3) { }
		public void w(SWP p0, SYQ p1) { }
		public void E(SWP p0) { }
	}

	internal class SDY {
		public SWY B;
	}

	internal class SeY {
		public string I() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public SeY(string p0, string p1) { }
	}

	internal class Sfl {
		public void G(object p0) { }
		public object Pr() { throw Bundled.Missing(); }
		public void p(object p0) { }
	}

	internal class SfO {
		public SfO(string p0, string p1) { }
		public string V(string p0) { throw Bundled.Missing(); }
		public string b(string p0) { throw Bundled.Missing(); }
		public static object F(string p0, string[] p1, bool p2) { throw Bundled.Missing(); }
		public SfO(object p0) { }
		public int r() { throw Bundled.Missing(); }
		public void t(int p0) { }
	}

	internal class SfQ {
		public virtual void Tx(Sfl p0) { }
		protected internal virtual int DQ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public int c;
		public int a(byte[] p0, int p1) { throw Bundled.Missing(); }
	}

	internal partial class SfU {
		public void DM(object p0, int p1) { }
	}

	internal class SfZ : System.IO.Stream {
		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { return TR(); } }
		public override long Position { get { return 0; } set { } }
		public override void Flush() { }
		public override int Read(byte[] buffer, int offset, int count) { return Sg(buffer, offset, count); }
		public override long Seek(long offset, System.IO.SeekOrigin origin) { throw new System.NotSupportedException(); }
		public override void SetLength(long value) { throw new System.NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { SU(buffer, offset, count); }
		public virtual void BQ(int p0) { }
		public virtual void SU(byte[] p0, int p1, int p2) { }
		public virtual void Tx() { }
		public virtual int TA() { throw Bundled.Missing(); }
		public virtual int TZ(byte[] p0) { throw Bundled.Missing(); }
		public virtual int Sg(byte[] p0, int p1, int p2) { throw Bundled.Missing(); }
		public virtual void BQ(byte[] p0) { }
		public virtual void BQ(string p0) { }
		public virtual void BQ(long p0) { }
		public virtual void BQ(char p0) { }
		public virtual void TO() { }
		public int Sg(byte[] p0, int p1, object p2) { throw Bundled.Missing(); }
		public void TB(long p0) { }
		public bool TU() { throw Bundled.Missing(); }
		public GSfZ_U U;
		public void BQ(object p0) { }
		public long TR() { throw Bundled.Missing(); }
		public void SU(object p0, int p1, System.Collections.ICollection p2) { }
		public void SU(object p0, int p1, int p2) { }
	}

	internal class SgD {
		public virtual object Clone() { throw Bundled.Missing(); }
		public virtual void Zv(hZx p0) { }
		public SgD(string p0, string p1) { }
		public bool gto;
		public void m(hZx p0) { }
		public void a(string p0, string p1) { }
		public int I() { throw Bundled.Missing(); }
		public System.ICloneable BM(int p0) { throw Bundled.Missing(); }
		public void Add(object p0) { }
	}

	internal class Sgh {
		public void hC(byte[] p0, int p1, int p2) { }
		public long ZC() { throw Bundled.Missing(); }
	}

	internal class Sii {
		public Sii(int p0, object p1) { }
		public int jy(Sii p0) { throw Bundled.Missing(); }
		public byte[] lw(Sii p0) { throw Bundled.Missing(); }
	}

	internal class SKx {
		public long n() { throw Bundled.Missing(); }
		public bool cJ() { throw Bundled.Missing(); }
		public int r() { throw Bundled.Missing(); }
	}

	internal class SlD {
		public string G() { throw Bundled.Missing(); }
		public string r() { throw Bundled.Missing(); }
	}

	internal class SlP {
		public SlP(object p0, object p1) { }
		public SfU a() { throw Bundled.Missing(); }
		public int w() { throw Bundled.Missing(); }
		public string V() { throw Bundled.Missing(); }
		public string s() { throw Bundled.Missing(); }
		public string o() { throw Bundled.Missing(); }
		public void s(string p0) { }
		public string d() { throw Bundled.Missing(); }
		public string X() { throw Bundled.Missing(); }
		public void k(string p0) { }
		public void z() { }
		public void y() { }
		public void L(bool p0) { }
		public void kk(int p0) { }
		public void kO(string p0) { }
		public void Ja() { }
		public void k(string p0, int p1) { }
		public void Jw() { }
		public void L(string p0, string p1, int p2) { }
		public bool p() { throw Bundled.Missing(); }
		public void kC(bool p0) { }
		public bool kD(string p0) { throw Bundled.Missing(); }
		public bool kn(string p0) { throw Bundled.Missing(); }
		public void JF() { }
		public void JL() { }
		public string L() { throw Bundled.Missing(); }
		public void kq(string p0) { }
	}

	internal class SOP {
		public void Tx(Sfl p0) { }
		public int eZ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public bool P;
	}

	internal class SPi {
		public System.IntPtr yl() { throw Bundled.Missing(); }
		public object lk() { throw Bundled.Missing(); }
		public SPi(int p0, string p1, string p2, string p3) { }
		public object jR() { throw Bundled.Missing(); }
		public int jh() { throw Bundled.Missing(); }
	}

	internal static class SPN {
		public static System.Security.Cryptography.RSAParameters c(SPi p0, bool p1) { throw Bundled.Missing(); }
		public static void E(object p0, string p1, SfU p2) { }
	}

	internal class SQS {
		public object j(object p0, bool p1, object p2, string p3, string p4) { throw Bundled.Missing(); }
		public void Ot() { }
		public void V(object p0) { }
		public void y(System.Security.Cryptography.RSAParameters p0) { }
		public void E(string p0) { }
		public void k(byte[] p0, int p1, int p2, bool p3) { }
		public byte[] OB() { throw Bundled.Missing(); }
		public byte[] X(object p0, string p1, bool p2, string p3, int p4) { throw Bundled.Missing(); }
		public bool L(object p0, object p1, string p2, bool p3, string p4, int p5, bool p6) { throw Bundled.Missing(); }
		public static object Ea(int p0) { throw Bundled.Missing(); }
		public byte[] u(byte[] p0, int p1, int p2, bool p3) { throw Bundled.Missing(); }
		public byte[] E(object p0, int p1, object p2, bool p3) { throw Bundled.Missing(); }
		public byte[] E(byte[] p0, int p1, int p2, bool p3) { throw Bundled.Missing(); }
		public byte[] u(object p0, int p1, object p2, bool p3) { throw Bundled.Missing(); }
		public byte[] n(byte[] p0) { throw Bundled.Missing(); }
		public static bool EW(int p0) { throw Bundled.Missing(); }
		public byte[] G(object p0) { throw Bundled.Missing(); }
		public static NBJ Ek(object p0) { throw Bundled.Missing(); }
		public void EU(NBJ p0) { }
		public byte[] k(NBJ p0, string p1, object p2, byte[] p3, object p4, byte[] p5, object p6) { throw Bundled.Missing(); }
		public byte[] E(object p0, int p1, int p2, bool p3) { throw Bundled.Missing(); }
		public byte[] u(object p0, int p1, int p2, bool p3) { throw Bundled.Missing(); }
	}

	internal class SRv {
		public void j(string p0, string p1) { }
		public void Jk() { }
		public void JF() { }
		public string F() { throw Bundled.Missing(); }
		public void L(string p0) { }
		public void z() { }
		public SRv(object p0, object p1) { }
		public SfU c() { throw Bundled.Missing(); }
		public int k() { throw Bundled.Missing(); }
		public string m() { throw Bundled.Missing(); }
		public string I() { throw Bundled.Missing(); }
		public string w() { throw Bundled.Missing(); }
		public void o(string p0) { }
		public string d() { throw Bundled.Missing(); }
		public string u() { throw Bundled.Missing(); }
		public void r() { }
		public void F(bool p0) { }
		public void L(string p0, string p1, string p2) { }
		public void Ax(string p0) { }
		public bool z(string p0) { throw Bundled.Missing(); }
		public string JL(string p0) { throw Bundled.Missing(); }
		public bool JF(string p0) { throw Bundled.Missing(); }
	}

	internal class STQ {
		public void Tx(Sfl p0) { }
		public int eZ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public bool P;
	}

	internal class SvC {
		public SvC(object p0, object p1) { }
		public void o(bool p0) { }
		public void w(object p0) { }
		public byte[] a() { throw Bundled.Missing(); }
	}

	internal class SvP {
		public SvP(object p0, object p1) { }
		public void Jd(bool p0) { }
		public void FU(bool p0) { }
		public void s(byte[] p0, int p1, int p2) { }
		public void X(int p0) { }
		public void Js(int p0) { }
		public byte[] F() { throw Bundled.Missing(); }
		public void X(byte[] p0, int p1, int p2) { }
		public byte[] E() { throw Bundled.Missing(); }
		public void V(byte[] p0) { }
		public void s() { }
		public void s(SfZ p0) { }
		public void o(SfZ p0) { }
		public void I() { }
	}

	internal class SvS {
		protected internal virtual SYA BZ() { throw Bundled.Missing(); }
		public SvS(object p0, object p1) { }
		public void F() { }
		public System.Collections.ArrayList pK() { return new System.Collections.ArrayList(); }
		public void b() { }
		public void E(string p0) { }
		public void r() { }
		public object X() { throw Bundled.Missing(); }
		public byte[] G() { throw Bundled.Missing(); }
	}

	internal class SvT {
	}

	internal class SWN {
		public bool gqz;
		public long gqx;
		public long J;
		public long U;
	}

	internal class SWY {
		public SWY(i p0, object p1) { }
		public SfU d() { return new SfU(); }
		public string eX() { throw Bundled.Missing(); }
		public bool V() { throw Bundled.Missing(); }
		public void Ax(string p0) { }
		public object ehh;
		/// <summary>Would connect to the server (host, port) over QUIC; no part holds a QUIC transport.</summary>
		public void E(object host, object port) { throw new ComponentException(118, "QUIC connections are not available in this provider."); }
		public long F() { throw Bundled.Missing(); }
		public void m(long p0, byte[] p1, int p2, int p3) { }
		public void L() { }
		public void AM() { }
		public string Ax(hBR p0) { throw Bundled.Missing(); }
		public long H() { throw Bundled.Missing(); }
		public void m(long p0, byte[] p1, int p2, long p3) { }
		public void H(long p0, byte[] p1, int p2, long p3, bool p4) { }
		public void y(long p0, long p1) { }
		public void j(string p0) { }
		public void AT(int p0) { }
		public void a(long p0, byte[] p1, int p2, long p3, bool p4) { }
	}

	internal class Sxx {
		public int c;
		public void Tx(Sfl p0) { }
		public int eZ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public bool P;
	}

	internal class SxZ {
		public void Tx(Sfl p0) { }
		public int eZ(byte[] p0, int p1) { throw Bundled.Missing(); }
		public bool P;
	}

	internal class SYA {
		public string c() { throw Bundled.Missing(); }
		public string k() { throw Bundled.Missing(); }
		public string H() { throw Bundled.Missing(); }
		public SfU o() { return new SfU(); }
		public string L() { throw Bundled.Missing(); }
		public int I() { throw Bundled.Missing(); }
		public string F() { throw Bundled.Missing(); }
		public string BD() { throw Bundled.Missing(); }
		public void a(int p0) { }
		public void Kd(string p0) { }
		public void KE(byte[] p0) { }
		public object t;
		public void Kn(object p0) { }
		public void Kq(object p0) { }
		public void Kn(string p0) { }
	}

	internal class SYO {
		public object k() { throw Bundled.Missing(); }
		public void r(object p0) { }
	}

	internal partial class SYQ {
		public void F(int p0, int p1) { }
		public void p() { }
		public void X(byte[] p0, int p1, int p2) { }
		public void p(string p0) { }
	}

	internal class SZB {
		public virtual void ZZ() { }
		public virtual void MQK(string p0) { }
		public virtual void ZT() { }
		public void ZB() { }
		protected internal StorageEntries E() { throw Bundled.Missing(); }
		protected internal object z(string p0, int p1) { throw Bundled.Missing(); }
		public static bool F(object p0, string p1) { throw Bundled.Missing(); }
		public static bool F(string p0, string p1) { throw Bundled.Missing(); }
		public SZB(object p0, object p1) { }
		public void u(object p0) { }
		public void G(string p0) { }
		public object n(string p0, string p1) { throw Bundled.Missing(); }
		public void G(object p0) { }
		public bool V(string p0, string p1) { throw Bundled.Missing(); }
		public object x;
		public void cc(hZQ p0, int p1) { }
		public SZB() { }
		public void d(object p0) { }
	}

	internal class SZN {
		public SZN(hZP p0, string p1) { }
	}

	internal partial class ComponentException {
		public ComponentException(System.Security.Cryptography.CryptographicException p0, int p1, string p2) { }
		public ComponentException(System.IO.IOException p0, int p1, string p2) { }
		public ComponentException(System.Exception p0, int p1, object p2) { }
		public ComponentException(System.Security.Cryptography.CryptographicException p0, int p1, object p2) { }
		public static string F(object p0) { throw Bundled.Missing(); }
		public ComponentException(System.Exception p0, int p1, string p2) { }
		public ComponentException(int p0, object p1) { }
	}

	internal class SZZ : ComponentBase {
		public SZZ(object owner) : base(owner) { }
		public void L(bool p0) { }
		public void MJJ() { }
		public object MJQ() { throw Bundled.Missing(); }
	}

	internal class U {
		public string K(string p0) { throw Bundled.Missing(); }
		public static void y(string p0) { }
		public static void o(int p0) { }
		public static void y(object p0) { }
		public static string m() { throw Bundled.Missing(); }
	}

	internal class YJ {
		public YJ(YS p0, int p1) { }
	}

	internal class YN {
	}

	/// <summary>The refusal of the bundled components' members that are not here.</summary>
	internal static class Bundled {
		public static System.Exception Missing() {
			return new System.NotSupportedException("The bundled cloud-storage, PGP, zip and QUIC/TLS components are not part of this build.");
		}
	}
}
