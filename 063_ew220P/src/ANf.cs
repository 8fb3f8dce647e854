/*
 * Turns a response row into an output row holding its id as _id.
 */
namespace ew220P
{
	internal sealed class ANf : tN
	{
		internal Nkl d;

		public ANf(Nkl metaData) {
			d = metaData;
		}
		
		public void FK(Nwf row) {
			string docId = row.Rj("id");
			NZG.d(d, 1);
			d.hK("_id", docId);
			d.RW();
		}
	}}
