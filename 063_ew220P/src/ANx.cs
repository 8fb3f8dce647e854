/*
 * Runs INSERT as a POST to the table's URL. The JSON body is built from the parsed column values,
 * and the response rows are handed to ANf.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class ANx : ANU, hN
	{
		public void FB(Nkl metaData) {
			t(metaData, StatementType.INSERT);

			T.pR("url", ckw + "/" + this.e);
			T.pR("requesttype", "post");
			T.pR("repeatelementxpath", "/json");

			T.pR("postdata", ANr.t(D.l()));

			T.pR("FlattenObjects", "FALSE");
			metaData.xp((hN) new Afd(), T, (tN) new ANf(ckx));
		}

		public string Fj() {
			return null;
		}
	}}
