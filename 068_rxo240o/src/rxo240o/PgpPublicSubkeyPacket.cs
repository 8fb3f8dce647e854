using sxD267i;

namespace rxo240o
{
	/// <summary>
	/// The Public-Subkey Packet (Tag 14)
	/// 
	/// Reference: RFC 4880, section 5.5.1.2.
	/// </summary>
	internal sealed class PgpPublicSubkeyPacket : PgpPublicKeyPacket
	{
        /// <summary>
        /// Identical to the public-key packet except for tag 14.
        /// </summary>
        public PgpPublicSubkeyPacket()
        {
            ((hDv)this).F(14);
        }
	}
}
