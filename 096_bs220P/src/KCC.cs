/*
 * Declares an empty internal class with no members.
 */
namespace bs220P
{
	internal class KCC
	{
	}
}
