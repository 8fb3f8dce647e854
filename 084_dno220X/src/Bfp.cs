/*
 * Declares an empty internal class with only a default constructor.
 */
namespace dno220X
{
	internal class Bfp
	{
		public Bfp()
		{
		}
	}
}
