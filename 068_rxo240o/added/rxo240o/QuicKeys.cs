namespace rxo240o {
	/// <summary>
	/// The packet protection keys of a QUIC connection's packet spaces, as its packets (QuicPacket) read and write with them:
	/// G()/d() the Initial write and read keys, m()/u() the 0-RTT ones, n()/E() the Handshake ones (Kq() derives them),
	/// H()/q() the 1-RTT ones (Ky() derives them); y() the key phase, a() whether a key update is under way, Ka() and
	/// t(packet, phase) start one, Ku() the key before it, Km() the first packet of the new phase, KG() when the old key
	/// goes, xm() ends the update. The keys come from the connection's TLS 1.3 handshake; no part holds that connection,
	/// so no key set is made here.
	/// </summary>
	internal abstract class SKB {
		public abstract SKZ G();
		public abstract SKZ d();
		public abstract SKZ m();
		public abstract SKZ u();
		public abstract SKZ n();
		public abstract SKZ E();
		public abstract SKZ H();
		public abstract SKZ q();
		public abstract void Kq();
		public abstract void Ky();
		public abstract int y();
		public abstract bool a();
		public abstract void Ka();
		public abstract void t(long packetNumber, int keyPhase);
		public abstract SKZ Ku();
		public abstract long Km();
		public abstract long KG();
		public abstract void xm();
	}

	/// <summary>
	/// One packet protection key (RFC 9001, section 5): M the IV the nonces are made from, s the largest packet number
	/// of its space (-1 before any), c(plain, header, nonce) encrypts (ciphertext and tag), w(cipher, header, nonce, tag)
	/// decrypts, j(sample) gives the header protection mask.
	/// </summary>
	internal abstract class SKZ {
		public byte[] M;
		public long s = -1;

		public abstract byte[] c(byte[] plain, byte[] header, byte[] nonce);
		public abstract byte[] w(byte[] cipher, byte[] header, byte[] nonce, byte[] tag);
		public abstract byte[] j(byte[] sample);
	}
}
