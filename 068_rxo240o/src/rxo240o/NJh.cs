/*
 * Declares an internal class that has no members.
 */
namespace rxo240o
{
	internal class NJh
	{
	}
}
