/*
 * Creates a table with two requests over the same property set. First a PUT goes to the table URL,
 * then a POST sends a JSON body with one /json path per column definition, reusing that URL.
 */
using EvdeFen.Sql;

namespace ew220P
{
	internal class CreateTableOperation : OperationBase, IOperation
	{
		public void FB(OperationContext metaData) {
			t(metaData, StatementType.CREATE);

			T.pR("url", CloudantHelpers.r(ckw, new string[] { H.GetStatement().GetTableName() }));
			T.pR("requesttype", "put");
			T.pR("repeatelementxpath", "/json");
			metaData.hW((IOperation) new RequestBuilder(), T);

			JsonPathBuilder json = new JsonPathBuilder();
			foreach (SqlColumnDefinition cd in D.O()) {
				json.C("/json/" + vm.Mw(cd.ColumnName, string.Concat(L), "."));
			}

			T.pR("requesttype", "post");
			T.pR("postdata", json.ToString());

			metaData.hW((IOperation) new RequestBuilder(), T);
		}

		public string Fj() {
			return null;
		}
	}}
