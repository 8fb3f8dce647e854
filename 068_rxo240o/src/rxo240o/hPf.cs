/*
 * Builds an hfg with the constant 7; F passes its value on to MhD.
 */
namespace rxo240o
{
	internal sealed class hPf : hfg
	{
		public hPf(object source, object owner)
			: base(source, owner, 7)
		{
		}
		public void F(int value)
		{
			MhD(value);
		}
	}
}
