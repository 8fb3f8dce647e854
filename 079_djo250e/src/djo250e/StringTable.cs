/*
 * Declares part of a sealed internal class keeping strings in a private array.
 */
namespace djo250e
{
	internal sealed partial class StringTable : jhV
	{
		private string[] entries;
	}
}
