/*
 * Secret-subkey packet: all secret-key logic, with tag 7 set.
 */
namespace rxo240o
{
	internal sealed class hlg : hlK
	{
		//-----------------------------------------------------------------
		//	---- constructor --------------

		public hlg()
		{
			((hDv)this).F(TagSecretSubkey);
		}
	}
}
