namespace rxo240o {
	/// <summary>
	/// The congestion controller's link to its connection (SKg.cs reads and sets it).
	/// </summary>
	internal sealed partial class SKg {
		private SvB grp;
	}
}
