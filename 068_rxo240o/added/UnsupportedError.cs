namespace rxo240o {
	/// <summary>
	/// The error made for an operation the provider does not support (ErrorBehaviorHelper.CreateUnsupported); it carries no code.
	/// </summary>
	internal class UnsupportedError : hU {
		public UnsupportedError(string message) : base(null, message) { }
	}
}
