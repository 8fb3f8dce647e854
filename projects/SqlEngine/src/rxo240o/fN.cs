namespace rxo240o {
	/// <summary>
	/// A retry setting of part 068 (carried by fg and ErrorBehavior.Retry.matchedRetryConfig); no member of it is read.
	/// </summary>
	public class fN {
	}
}
