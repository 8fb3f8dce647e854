namespace MongoSqlBridge {
	#region Class ShellCommandBase
	/// <summary>
	/// This class contains the implementation for a query.
	/// </summary>
	internal abstract class ShellCommandBase {
		/// <summary>
		/// The dotted names that come before find, used as the collection path.
		/// </summary>
		protected internal ItemList<string> Segments;

		protected internal ShellCommandBase(ItemList<string> segments) {
			this.Segments = segments;
		}

		/// <summary>
		/// Get the name of the tables, if available.
		/// </summary>
		/// <returns>The tables</returns>
		public ItemList<string> GetSegments() {
			ItemList<string> segments = Segments;
			return segments;
		}
	}
	#endregion
}
