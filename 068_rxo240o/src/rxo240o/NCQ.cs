/*
 * Holds two string fields, both set to empty on construction.
 */
namespace rxo240o
{
	class NCQ
	{
		string primary = null;
		string secondary = null;
		public NCQ()
		{
			primary = "";
			secondary = "";
		}
	}
}
