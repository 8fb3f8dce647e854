using EvdeFen.Sql;

namespace ew220P
{
	internal class DropTableOperation : OperationBase, IOperation
	{
		public void FB(OperationContext metaData) {

			t(metaData, StatementType.DROP);

			// Sends DELETE to the database URL.
			T.pR("url", CloudantHelpers.r(ckw, new string[] { H.GetStatement().GetTableName() }));
			T.pR("requesttype", "delete");
			T.pR("repeatelementxpath", "/json");
			metaData.hW((IOperation) new RequestBuilder(), T);
		}

		public string Fj() {
			return null;
		}
	}}
