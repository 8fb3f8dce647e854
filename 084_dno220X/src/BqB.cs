/*
 * Holds three public string fields, each null until assigned.
 */
namespace dno220X
{
	internal sealed class BqB
	{
		public string J = null;

		public string t = null;

		public string c = null;
	}
}
