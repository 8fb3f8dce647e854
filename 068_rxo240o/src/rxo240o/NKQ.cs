/*
 * Registered as FREEZE in NKh; hands a new NMO and B.vv() to B.CT.
 */
using rxo240o;

namespace rxo240o {
	internal class NKQ : NWv, xf {
		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(JAv info) {
			y(info);
			B.CT(new NMO(), B.vv());
		}
	}
}
