/*
 * Loads and validates the connection properties, then runs an Afw request with them.
 */
namespace ew220P
{
	internal class ANk : ANU, hN
	{
		public string Fj() {
			return null;
		}

		public void FB(Nkl metaData) {
			E(metaData);
			metaData.hW(new Afw(), T);
		}
	}}
