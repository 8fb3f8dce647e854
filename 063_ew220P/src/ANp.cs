/*
 * Runs DROP TABLE as one DELETE request to the base URL with the table name appended as an escaped
 * path segment.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class ANp : ANU, hN
	{
		public void FB(Nkl metaData) {

			t(metaData, StatementType.DROP);

			T.pR("url", ANr.r(ckw, new string[] { H.GetStatement().GetTableName() }));
			T.pR("requesttype", "delete");
			T.pR("repeatelementxpath", "/json");
			metaData.hW((hN) new Afd(), T);
		}

		public string Fj() {
			return null;
		}
	}}
