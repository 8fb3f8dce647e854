using EvdeFen.Sql;

namespace ew220P
{
	internal class DeleteOperation : OperationBase, IOperation
	{
		public void FB(OperationContext metaData) {
			t(metaData, StatementType.DELETE);

			// DELETE needs an _id equality in WHERE that every row must meet. The document is read
			// first: its _rev is taken, and the whole WHERE checked on it.
			FieldValue uh = new FieldValue("_id", null, MetadataLookups.hC(H.GetStatement().GetCriteria(), "_id"));

			if (uh.C == null) {
				throw AfS.b("500", "Column '{0}' is required as an equality that every row meets", "_id");				
			}

			FieldValue pn = this.GetRevision(metaData, uh.C);
			if (pn == null) {
				return;
			}

			T.pR("url", (ckw + "/" + this.e) + "/" + vm.ew(uh.C) + "?rev=" + vm.ew(pn.C));
			T.pR("requesttype", "delete");
			T.pR("repeatelementxpath", "/json");
			T.pR("FlattenObjects", "false");

			metaData.xp((IOperation) new RequestBuilder(), T, (IRowHandler) new DocumentIdReporter(metaData));
		}

		private FieldValue GetRevision(OperationContext metaData, string documentId) {
			NamedValues r = metaData.RA();
			vm.MH(T, r, false);
			r.pR("FlattenObjects", "true");

			r.pR("url", ckw + "/" + this.e + "/" + vm.ew(documentId));
			r.pR("requesttype", "get");
			r.pR("repeatelementxpath", "/json");
			NamedValues[] rows = metaData.hn((IOperation) new RequestBuilder(), r);
			// Anything other than exactly one row means the document could not be identified.
			if (rows.Length != 1) {
				throw AfS.b("500", "Driver was not able to get revision of specified document.");
			}
			
			// A document that does not meet the WHERE is left as it is.
			FieldValue revision = RowFilter.Matches(H.GetStatement().GetCriteria(), v.Of(rows[0])) ? new FieldValue("_rev", null, rows[0].Rj("_rev")) : null;
			return revision;
		}

		public string Fj() {
			return null;
		}
	}}
