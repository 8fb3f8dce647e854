/*
 * Handles each row a write request returns: it counts one affected row through RowsAffectedCounter
 * and passes the row's id to the context under _id.
 */
namespace ew220P
{
	internal sealed class DocumentIdReporter : IRowHandler
	{
		internal OperationContext d;

		public DocumentIdReporter(OperationContext metaData) {
			d = metaData;
		}
		
		public void FK(NamedValues row) {
			string docId = row.Rj("id");
			RowsAffectedCounter.d(d, 1);
			d.hK("_id", docId);
			d.RW();
		}
	}}
