namespace rxo240o {
	internal sealed partial class StreamingWorkbookReader {
		/// <summary>
		/// How StreamingWorkbookReader collects the values of a row: not chosen yet, a growing list, or a fixed array as
		/// wide as the range.
		/// </summary>
		private enum RowMode {
			Unset,
			List,
			Fixed
		}
	}
}
