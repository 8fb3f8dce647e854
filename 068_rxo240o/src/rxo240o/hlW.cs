using sxD267i;

namespace rxo240o
{
	/// <summary>
	/// The Public-Subkey Packet (Tag 14)
	/// 
	/// Reference: RFC 4880, section 5.5.1.2.
	/// </summary>
	internal sealed class hlW : hlv
	{
        /// <summary>
        /// Identical to the public-key packet except for tag 14.
        /// </summary>
        public hlW()
        {
            ((hDv)this).F(14);
        }
	}
}
