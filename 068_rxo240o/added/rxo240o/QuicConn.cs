namespace rxo240o {
	/// <summary>
	/// A QUIC connection as its flow control (FlowController) sees it: dF() its round-trip estimator, I() whether flow control is
	/// logged, G(line) writes a line to its log. No part holds the connection itself. For its congestion control (CongestionController):
	/// dI() whether it is out of slow start, dU() tells it the window changed, dO() the peer's transport parameters,
	/// c() whether congestion control is logged.
	/// </summary>
	internal abstract class SvB {
		public abstract RttEstimator dF();
		public abstract bool I();
		public abstract void G(string line);
		public abstract bool dI();
		public abstract void dU();
		public abstract SvBParameters dO();
		public abstract bool c();
	}

	/// <summary>The peer's transport parameters as congestion control reads them: y its maximum ACK delay (ms).</summary>
	internal sealed class SvBParameters {
		public long y;
	}

	/// <summary>The flow control of a QUIC connection (FlowController.cs): y is the connection it controls.</summary>
	internal partial class FlowController {
		protected internal SvB y;
	}
}
