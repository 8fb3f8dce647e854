/*
 * Declares part of a sealed class derived from jhV, adding one private string array field.
 */
namespace djo250e
{
	internal sealed partial class xyQ : jhV
	{
		private string[] o;
	}
}
