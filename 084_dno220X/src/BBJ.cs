/*
 * Holds one public fzv, keyed by string, of qTd collections of qKl.
 */
namespace dno220X
{
	internal sealed class BBJ
	{
		public fzv<string, qTd<qKl>> c = new fzv<string, qTd<qKl>>();
	}
}
