/*
 * Registered as LISTSCHEMAS in NKh: for each entry b.s(null) yields, it pairs x's catalog name
 * with the entry's U as base catalog and schema, then calls B.vU.
 */
using rxo240o;

namespace rxo240o {
	internal class NKJ : NWv, xf {
		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(JAv info) {
			y(info);
			string catalogName = x.GetCatalogName();
			MJO<NMv> files = b.s(null);
			using (JZl<NMv> enumerator = files.E()) {
				while (enumerator.MoveNext()) {
					NMv file = enumerator.get_Current();
					B.Cx("BaseCatalogName", catalogName);
					B.Cx("BaseSchemaName", file.U);
					B.vU();
				}
			}
		}
	}
}
