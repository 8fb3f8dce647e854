namespace rxo240o
{
	/// <summary>
	/// Secret-subkey packet: identical to the secret-key packet except for tag 7.
	/// </summary>
	internal sealed class PgpSecretSubkeyPacket : PgpSecretKeyPacket
	{
		//-----------------------------------------------------------------
		//	---- constructor --------------

		public PgpSecretSubkeyPacket()
		{
			((hDv)this).F(TagSecretSubkey);
		}
	}
}
