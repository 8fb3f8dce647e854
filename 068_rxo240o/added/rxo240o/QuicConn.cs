namespace rxo240o {
	/// <summary>
	/// A QUIC connection as its flow control (SKv) sees it: dF() its round-trip estimator, I() whether flow control is
	/// logged, G(line) writes a line to its log. No part holds the connection itself.
	/// </summary>
	internal abstract class SvB {
		public abstract SKU dF();
		public abstract bool I();
		public abstract void G(string line);
	}

	/// <summary>The flow control of a QUIC connection (SKv.cs): y is the connection it controls.</summary>
	internal partial class SKv {
		protected internal SvB y;
	}
}
