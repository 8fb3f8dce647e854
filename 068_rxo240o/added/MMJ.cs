namespace rxo240o {
	/// <summary>
	/// The error made for an operation the provider does not support (ErrorBehaviorHelper.CreateUnsupported); it carries no code.
	/// </summary>
	internal class MMJ : hU {
		public MMJ(string message) : base(null, message) { }
	}
}
