/*
 * Loads and checks the connection settings through E, then sends them with an
 * ExecuteRequestBuilder.
 */
namespace ew220P
{
	internal class ExecuteOperation : OperationBase, IOperation
	{
		public string Fj() {
			return null;
		}

		public void FB(OperationContext metaData) {
			E(metaData);
			metaData.hW(new ExecuteRequestBuilder(), T);
		}
	}}
