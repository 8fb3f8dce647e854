/*
 * Runs CREATE TABLE as a PUT to the table's URL, then a POST whose JSON body holds one /json/ path
 * per defined column.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class ANO : ANU, hN
	{
		public void FB(Nkl metaData) {
			t(metaData, StatementType.CREATE);

			T.pR("url", ANr.r(ckw, new string[] { H.GetStatement().GetTableName() }));
			T.pR("requesttype", "put");
			T.pR("repeatelementxpath", "/json");
			metaData.hW((hN) new Afd(), T);

			NZ json = new NZ();
			foreach (SqlColumnDefinition cd in D.O()) {
				json.C("/json/" + vm.Mw(cd.ColumnName, string.Concat(L), "."));
			}

			// T is reused, so url and repeatelementxpath carry over from the PUT; only the request
			// type and body change.
			T.pR("requesttype", "post");
			T.pR("postdata", json.ToString());

			metaData.hW((hN) new Afd(), T);
		}

		public string Fj() {
			return null;
		}
	}}
