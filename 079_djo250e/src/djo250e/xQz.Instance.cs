/*
 * Exposes a shared xQz object through a public static field.
 */
namespace djo250e
{
	internal sealed partial class xQz : jhV
	{
		public xQz()
		{
		}

		/// <summary>
		/// Built once during static initialization with the empty constructor.
		/// </summary>
		public static xQz j = new xQz();
	}
}
