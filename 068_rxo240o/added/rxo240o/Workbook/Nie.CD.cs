namespace rxo240o {
	internal sealed partial class Nie {
		/// <summary>
		/// How Nie collects the values of a row: not chosen yet, a growing list, or a fixed array as
		/// wide as the range.
		/// </summary>
		private enum CD {
			Unset,
			List,
			Fixed
		}
	}
}
