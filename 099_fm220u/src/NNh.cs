/*
 * Hg passes d.OP()'s access_url to c.FM as AccessURL before base.Hg; Hw removes state from d.OP().
 */
namespace fm220u {
	internal class NNh: NRT {
		public override void Hg(UVi c, NUo d) {
			c.FM("AccessURL", (string)d.OP().f("access_url"));
			base.Hg(c, d);
		}
		public override void Hw(UVi c, NUo d) {
			d.OP().Remove("state");
		}
	}
}
