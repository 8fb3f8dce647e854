using EvdeFen.Sql;

namespace ew220P
{
	internal class ANv : ANU, hN
	{
		public void FB(Nkl metaData) {
			t(metaData, StatementType.DELETE);

			// DELETE needs an _id equality in WHERE. _rev is taken from WHERE when present, or
			// else fetched.
			Afi uh = (Afi) D.l().l("_id");

			if (uh == null) {
				throw AfS.b("500", "Column '{0}' is required", "_id");				
			}

			Afi pn = this.GetRevision(metaData, uh.C);

			T.pR("url", (ckw + "/" + this.e) + "/" + uh.C + "?rev=" + pn.C);
			T.pR("requesttype", "delete");
			T.pR("repeatelementxpath", "/json");
			T.pR("FlattenObjects", "false");

			metaData.xp((hN) new Afd(), T, (tN) new ANf(metaData));
		}

		private Afi GetRevision(Nkl metaData, string documentId) {
			Afi revision = (Afi) D.l().l("_rev");
			if (revision != null){
				return revision;
			}

			Nwf r = metaData.RA();
			vm.MH(T, r, false);
			r.pR("FlattenObjects", "false");

			r.pR("url", ckw + "/" + this.e + "/" + documentId);
			r.pR("requesttype", "get");
			r.pR("repeatelementxpath", "/json");
			Nwf[] rows = metaData.hn((hN) new Afd(), r);
			// Anything other than exactly one row means the document could not be identified.
			if (rows.Length != 1) {
				throw AfS.b("500", "Driver was not able to get revision of specified document.");
			}
			
			return new Afi("_rev", null, rows[0].Rj("_rev"));
		}

		public string Fj() {
			return null;
		}
	}}
