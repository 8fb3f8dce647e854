/*
 * Posts the statement's column values as one JSON document to the table URL, and hands every
 * returned row to DocumentIdReporter for counting and id reporting.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class InsertOperation : OperationBase, IOperation
	{
		public void FB(OperationContext metaData) {
			t(metaData, StatementType.INSERT);

			T.pR("url", ckw + "/" + this.e);
			T.pR("requesttype", "post");
			T.pR("repeatelementxpath", "/json");

			T.pR("postdata", CloudantHelpers.t(D.l()));

			T.pR("FlattenObjects", "FALSE");
			metaData.xp((IOperation) new RequestBuilder(), T, (IRowHandler) new DocumentIdReporter(ckx));
		}

		public string Fj() {
			return null;
		}
	}}
