/*
 * Builds an hfg with the constant 8 and then calls MhJ with 192.
 */
namespace rxo240o
{
	internal sealed class hPP : hfg
	{
		public hPP(object source, object owner)
			: base(source, owner, 8)
		{
			MhJ(192);
		}
	}
}
