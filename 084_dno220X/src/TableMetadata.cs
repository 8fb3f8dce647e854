/*
 * Plain holder of per-table values that ListTablesProcedure fills and writes out. Every string
 * starts empty and every flag false.
 */
namespace dno220X
{
	internal sealed class TableMetadata
	{
		public string X = "";

		public string M = "";

		public string q = "";

		public string k = "";

		public string H = "";

		public string A = "";

		public string U = "";

		public string e = "";

		public string c = "";

		public string F = "";

		public string I = "";

		public string p = "";

		public string o = "";

		public string y = "";

		public string v = "";

		public bool K = false;

		public bool S = false;

		public bool G = false;
	}
}
