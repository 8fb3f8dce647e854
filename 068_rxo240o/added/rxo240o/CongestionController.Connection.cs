namespace rxo240o {
	/// <summary>
	/// The congestion controller's link to its connection (CongestionController.cs reads and sets it).
	/// </summary>
	internal sealed partial class CongestionController {
		private SvB grp;
	}
}
